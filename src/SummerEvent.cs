/*
 * On initialization this game event registers a category modifier of 1.25 for resource and 0.75
 * for food and sets a customer modifier of 1.1, deferring its lifecycle to the base event.
 */
using UnityEngine;

[System.Serializable]
public class SummerEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        AddCategoryModifier("resource", 1.25f);
        AddCategoryModifier("food", 0.75f);
        SetCustomerModifier(1.1f);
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
