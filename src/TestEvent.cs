/*
 * A game event that applies an item modifier of -10 to hammer. When the game UI is valid, starting
 * it shows a HUD entry with a random icon and ending it removes a HUD entry.
 */
using UnityEngine;

[System.Serializable]
public class TestEvent : GameEvent
{
    public override void Init(JSONEvent e)
    {
        base.Init(e);
        AddItemModifier("hammer", -10);
    }

    public override void Start(bool showgui = false)
    {
        base.Start(showgui);
        if (GameManager.gameUIIsValid)
        {

			string[] icons = new string[] { "war", "winter", "spring", "summer", "autumn" };
            // The integer Random.Range excludes its upper bound, so the index is 0 to 4 and each
            // of the five icon names is equally likely.
            GameManager.GameUI.eventsHUD.CreateEvent(icons[UnityEngine.Random.Range(0, icons.Length)]);
        }
        Debug.Log("hammers are now insanely cheap");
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
        if (GameManager.gameUIIsValid)
        {
            // The entry removed is keyed by activeevents[0].id, so that list must hold at least
            // one event when Done runs.
            GameManager.GameUI.eventsHUD.RemoveEvent(GameManager.Game.activeevents[0].id);
        }
    }
}
