/*
 * This game event sets a customer modifier of 2.5 and a day length modifier of 2 at
 * initialization, and it defers every lifecycle step to the base event.
 */
using UnityEngine;

 [System.Serializable]
public class ShoppingNightEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        SetCustomerModifier(2.5f);
        SetDayLengthModifier(2f);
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
