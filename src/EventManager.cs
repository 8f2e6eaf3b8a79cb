/*
 * Loads game events from the Events data table and runs the daily event roll. LoadData
 * deserializes JSON rows, filters them by disable flag and scenario lists, and creates each row's
 * script type by name as an IEvent. CheckEvents advances the active events, checks the annual
 * ones, and then, with a growing percent chance, picks a weighted event to try to start.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class EventManager : LoadManagerRuntime, ILoadManager
{
    /// <summary>
    /// Reset to 1 after an event starts, and increased by 3 after each day without a roll hit.
    /// </summary>
    public int currentchance = 1; // starts off at 1% chance.

    #region Getter/Setter
    public List<IEvent> events { get; set; }
    #endregion

    public void LoadData(Scenario scenario = null)
    {
        events = new List<IEvent>();

        // tables and propertyname are inherited fields set before LoadFile, which also records the
        // file name for the download callback.
        tables = new string[]
        {
            "Events",
        };

        propertyname = "events";

        string jsonevents = LoadFile(tables[0]);
        List<JSONEvent> devents = JsonConvert.DeserializeObject<List<JSONEvent>>(jsonevents);

        foreach (JSONEvent e in devents)
        {
            // if the tooling column is equal to x don't load it.
			
			if (e.disable == "x") continue;

			// event is not enabled in the default game.
			if (scenario == null && e.scenario == "x") continue;

			// event is not enabled
			if (e.scenario == "x" && scenario != null && !scenario.events_enabled.Contains(e.id)) continue;

			// event is disabled
			if (scenario != null && scenario.events_disabled.Contains(e.id)) continue;

            try
            {
                // Rows with an empty script are skipped silently. A script name that Type.GetType
                // cannot resolve throws inside the try, is logged, and loading continues with the
                // next row.
                if (e.script != "")
                {
                    var eventScriptObject = System.Activator.CreateInstance(System.Type.GetType(e.script)) as IEvent;
                    eventScriptObject.Init(e);
                    events.Add(eventScriptObject);
                }
            }
            catch (System.Exception err)
            {
                Debug.LogError("Could not load event <b>" + e.id + "</b>");
                Debug.LogError(err);
            }
        }
    }

    public void CheckEvents()
    {
        // Iterating backwards keeps unvisited indices valid if an event leaves activeevents during
        // its ProcessDayEnd.
        for (int i = GameManager.Game.activeevents.Count - 1; i >= 0; i--)
        {
            GameManager.Game.activeevents[i].ProcessDayEnd();
        }

        // The integer Random.Range excludes its upper bound, so it gives 0 to 99; with
        // currentchance 7, values 0 to 6 hit, which is a 7% chance.
        int chance = Random.Range(0, 100);

        // Annual events are checked every day, whatever the roll gives.
        CheckForAnnualEvents();

        // If we need to check for events
        if (chance < currentchance)
        {
            bool done = false;
            while (!done)
            {
                // Treats computedweight as a running total, so the last entry holds the overall
                // weight and the first event whose total is at least w is chosen. For totals 10,
                // 30 and 60, a w of 25 picks the second event.
                var w = Random.Range(0f, GameManager.Game.weightedevents[GameManager.Game.weightedevents.Count - 1].computedweight);
                foreach (GameEvent gEvent in GameManager.Game.weightedevents)
                {
                    if (w <= gEvent.computedweight)
                    {
                        if (gEvent.ShouldStart())
                        {
                            currentchance = 1;
							done = true;
                            break;
                        }
                        else
                        {
                            // A refusal only leaves the foreach; the while loop then draws again,
                            // and it ends only once some event agrees to start.
                            break;
                        }
                    }
                }
            }
        }
        else // Add to chance for next introspection
        {
            currentchance += 3;
        }
    }

    private static void CheckForAnnualEvents()
    {
        foreach (GameEvent e in GameManager.Game.events)
        {
            if (e.IsAnnual)
            {
                e.ShouldStartAnnual();
            }
        }
    }
}
