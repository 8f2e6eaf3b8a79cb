/*
 * On initialization this game event sets a customer budget modifier of 1.5, a clothing category
 * modifier of 10 and a clothing weight modifier of 1.5. All other lifecycle steps defer to the
 * base event.
 */
using UnityEngine;

[System.Serializable]
public class KingsDayEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        SetCustomerBudgetModifier(1.5f);
        AddCategoryModifier("clothing", 10);
        AddCategoryWeightModifier("clothing", 1.5f);
    }

    public override void Start(bool showgui = false)
    {
        base.Start(showgui);
    }

    public override bool ShouldStart()
    {
        return base.ShouldStart();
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
