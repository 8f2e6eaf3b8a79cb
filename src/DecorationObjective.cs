/*
 * Counts the shop objects whose furniture category is "decoration", and completes at the start of
 * a day once there are at least the target number.
 */
using UnityEngine;

//One time goal upon initialization
[System.Serializable]
public class DecorationObjective : Objective
{
    public override void ShouldStart() { }
    public override void Start(bool showgui = true)
    {
        base.Start(showgui);
    }

    public override void CheckProgress(string e, int value)
    {
        int decorations = 0;

        // The count is rebuilt from the whole shop on every event, so removing decorations lowers
        // the progress again.
        foreach (ShopObject go in GameManager.Shop.shopobjects)
        {
            if (go.furniture.category == "decoration")
                decorations++;
        }

        float progress = ((float)decorations / (float)amount);
        UpdateProgress(progress);

        // Progress is updated first, but completion waits for the "daystart" event.
        if (decorations >= amount && e == "daystart")
            Done();
    }

    public override void Done()
    {
        base.Done();
    }
}
