/*
 * At initialization this game event adds category modifiers of 10 for food and 15 for resource and
 * tool, plus item modifiers of 20 for bread and 171 for iron. Its lifecycle defers to the base
 * event.
 */
using UnityEngine;

[System.Serializable]
public class WarEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        AddCategoryModifier("food", 10);
        AddItemModifier("bread", 20);
        AddCategoryModifier("resource", 15);
        AddCategoryModifier("tool", 15);
        AddItemModifier("iron", 171);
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
