/*
 * Completes as soon as it is asked to start, if the "hammer" item already has at least 2
 * experience. Game events never advance it.
 */
using System;
using UnityEngine;

//One time goal upon initialization
[System.Serializable]
public class CraftUnlockAxe : Objective
{
    public override void ShouldStart()
    {
        // Reads the "hammer" entry straight from the Items dictionary.
        if (GameManager.Game.Items["hammer"].experience >= 2)
            Done();
    }

    public override void Start(bool showgui = true)
    {
        base.Start(showgui);
    }

    public override void CheckProgress(string e, int value)
    {
    }

    public override void Done()
    {
        base.Done();
    }
}
