/*
 * This game event scales the resource, tool, clothing and food categories by 1.2. It refuses to
 * start while any active event has the id "recession"; otherwise the base start check decides.
 */
using UnityEngine;

[System.Serializable]
public class EconomicBoomEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        AddCategoryModifier("resource", 1.2f);
        AddCategoryModifier("tool", 1.2f);
        AddCategoryModifier("clothing", 1.2f);
        AddCategoryModifier("food", 1.2f);
    }

    public override void Start(bool showgui = false)
    {
        base.Start(showgui);
    }

    public override bool ShouldStart()
    {
        bool result = true;
        // A matching active event ends the scan early, and base.ShouldStart is then not called at
        // all.
        for (int i = GameManager.Game.activeevents.Count - 1; i >= 0; i--)
        {
            if (GameManager.Game.activeevents[i].id == "recession")
            {
                result = false;
                break;
            }
        }
        return result == true ? base.ShouldStart() : false;
    }

    public override void ProcessDayEnd()
    {
        base.ProcessDayEnd();
    }

    public override void Done()
    {
        base.Done();
    }
}
