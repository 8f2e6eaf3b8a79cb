/*
 * On initialization this game event registers a category modifier of 1.25 for food and 0.75 for
 * clothing and sets a customer modifier of 0.9, deferring its lifecycle to the base event.
 */
using UnityEngine;

[System.Serializable]
public class WinterEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        AddCategoryModifier("food", 1.25f);
        AddCategoryModifier("clothing", 0.75f);
        SetCustomerModifier(0.9f);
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
