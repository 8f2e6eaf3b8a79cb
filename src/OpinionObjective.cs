/*
 * Counts the agents across all identity groups whose opinion is at least 10. Completes once that
 * count reaches the amount and otherwise shows the fraction.
 */
using UnityEngine;

//One time goal upon initialization
[System.Serializable]
public class OpinionObjective : Objective
{
    public override void ShouldStart() { }
    public override void Start(bool showgui = true)
    {
        base.Start(showgui);
    }

    public override void CheckProgress(string e, int value)
    {
        int fanCount = 0;
        // Counting stops as soon as the amount is reached. For example, with amount 3, the third
        // fan triggers Done and the rest are not checked.
        foreach (string key in GameManager.AgentManager.identities.Keys)
        {
            foreach (var p in GameManager.AgentManager.identities[key])
            {
                if (p.opinion >= 10)
                {
                    fanCount++;

                    if (fanCount >= amount)
                    {
                        Done();
                        return;
                    }
                }
            }
        }
        UpdateProgress((float)fanCount / (float)amount);
    }

    public override void Done()
    {
        base.Done();
    }
}
