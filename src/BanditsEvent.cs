/*
 * On initialization this game event registers category modifiers of 5 for resource, clothing and
 * food, and a category weight modifier of 1.2 for tool. Its remaining lifecycle overrides only
 * call the base event.
 */
using UnityEngine;

[System.Serializable]
public class BanditsEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        AddCategoryModifier("resource", 5);
        AddCategoryWeightModifier("tool", 1.2f);
        AddCategoryModifier("clothing", 5);
        AddCategoryModifier("food", 5);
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
