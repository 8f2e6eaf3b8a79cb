/*
 * Counts a run of events that the first listed update event resets. Each match on any later listed
 * event adds one, and the objective completes once the run reaches the amount.
 */
using UnityEngine;

//One time goal upon initialization
[System.Serializable]
public class CountResetObjective : Objective
{
    int progress = 0;
    public override void ShouldStart()
    {
        Start(true);
    }

    public override void Start(bool showgui = true)
    {
        base.Start(showgui);
        // Clears the run on every start, so a restarted objective begins again from zero.
        progress = 0;
    }

    public override void CheckProgress(string e, int value)
    {
        // An empty event name counts nothing and only refreshes the shown progress.
        if (e != string.Empty)
        {
            // Only the entry at index 0 of updateevent resets the count, because first becomes
            // false after the first pass of the loop. For example, with ["fail","sell"] and amount
            // 3, the events sell, sell, fail, sell leave progress at 1.
            bool first = true;
            for (int i = 0; i < updateevent.Count; i++)
            {
                if (updateevent[i] == e)
                {
                    if (first)
                        progress = 0;
                    else
                        progress++;
                    break;
                }
                first = false;
            }
            if (progress >= amount)
                Done();
            else
            {
                float percentage = (float)progress / (float)amount;
                UpdateProgress(percentage);
            }
        }
        else
        {
            float percentage = (float)progress / (float)amount;
            UpdateProgress(percentage);
        }
    }

    public override void Done()
    {
        base.Done();
    }
}
