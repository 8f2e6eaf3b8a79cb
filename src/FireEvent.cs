/*
 * On initialization this game event adds an item modifier of 20 for wood and a category modifier
 * of 10 for tool, and it leaves its lifecycle to the base event.
 */
using UnityEngine;

[System.Serializable]
public class FireEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        AddItemModifier("wood", 20);
        AddCategoryModifier("tool", 10);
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
