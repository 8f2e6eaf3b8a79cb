/*
 * Recomputes the shop's net value on every event, shows it as a fraction of the amount, and
 * completes once it reaches the amount.
 */
using UnityEngine;

//One time goal upon initialization
[System.Serializable]
public class NetValueObjective : Objective
{
    public override void ShouldStart() { }
    public override void Start(bool showgui = true)
    {
        base.Start(showgui);
    }

    public override void CheckProgress(string e, int value)
    {
        int netValue = GameManager.Shop.CalculateNetValue();
        
        UpdateProgress((float)netValue / (float)amount);
        
        if (netValue >= amount)
            Done();
    }

    public override void Done()
    {
        base.Done();
    }
}
