/*
 * Completes when the shop's money reaches the target amount at the end of a day. Progress is the
 * money-to-amount ratio and is refreshed on every event.
 */
using UnityEngine;

//One time goal upon initialization
[System.Serializable]
public class CashOnHandObjective : Objective
{
    public override void ShouldStart() { }
    public override void Start(bool showgui = true)
    {
        base.Start(showgui);
    }

    public override void CheckProgress(string e, int value)
    {
        // Completion is only checked on "dayend", so money that passes the target mid-day is not
        // enough until the day closes.
        if (e == "dayend" && GameManager.Shop.money >= amount)
            Done();
        
        float progress = ((float)GameManager.Shop.money / (float)amount);
        UpdateProgress(progress);
    }

    public override void Done()
    {
        base.Done();
    }
}
