/*
 * This game event scales the resource, tool, clothing and food categories by 0.8. It refuses to
 * start while any active event has the id "economicBoom"; otherwise the base start check decides.
 */
using UnityEngine;

[System.Serializable]
public class RecessionEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        AddCategoryModifier("resource", 0.8f);
        AddCategoryModifier("tool", 0.8f);
        AddCategoryModifier("clothing", 0.8f);
        AddCategoryModifier("food", 0.8f);
    }

    public override void Start(bool showgui = false)
    {
        base.Start(showgui);
    }

    public override bool ShouldStart()
    {
        bool result = true;
        // Together with the boom event's matching check, this keeps the two events from starting
        // while the other is active.
        for (int i = GameManager.Game.activeevents.Count - 1; i >= 0; i--)
        {
            if (GameManager.Game.activeevents[i].id == "economicBoom")
            {
                result = false;
                break;
            }
        }
        return result == true ? base.ShouldStart() : false;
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
