/*
 * On initialization this game event registers a category modifier of 1.25 for clothing and 0.75
 * for resource, and it passes every other lifecycle step straight to the base event.
 */
using UnityEngine;

[System.Serializable]
public class AutumnEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        AddCategoryModifier("clothing", 1.25f);
        AddCategoryModifier("resource", 0.75f);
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
