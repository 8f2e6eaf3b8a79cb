/*
 * Builds the objective table from the Objectives data, filtered by an optional scenario, and
 * routes game triggers to objectives stored on GameManager.Game. Each kept row becomes an object
 * created by reflection from its script type name and initialized from that row. HandleTrigger
 * lets objectives listed under the trigger in sortedobjectives check whether to start, then passes
 * the value to the progress delegates subscribed to that trigger in objectiveevents.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class ObjectiveManager : LoadManagerRuntime, ILoadManager
{
    public static bool loadingfromsave = false;
    public static bool IsTesting = false;
    public ObjectiveManager()
    {}

    public Dictionary<string, IObjective> objectives { get; set; }

    public void LoadData(Scenario scenario = null)
    {
        objectives = new Dictionary<string, IObjective>();
        tables = new string[] { "Objectives" };
        propertyname = "objectives";
        string file = LoadFile(tables[0]);
        List<JSONObjective> jsonArray = JsonConvert.DeserializeObject<List<JSONObjective>>(file);
        foreach (JSONObjective json in jsonArray)
        {
            if (json.disable == "x")
            {
                continue;
            }
            // A scenario-only row is kept only if a scenario is given and lists its id as enabled;
            // the scenario's disabled list drops any row, scenario-only or not.
            if (json.scenario == "x" && (scenario == null || !scenario.objectives_enabled.Contains(json.id)))
            {
                continue; //Skip object creation if we're that is only used by the scenario, and we don't have the corresponding scenario
            }
            if (scenario != null && scenario.objectives_disabled.Contains(json.id))
            {
                continue;
            }
            if (objectives.ContainsKey(json.id))
            {
                Debug.LogError("<color=red>DUPLICATE KEY FOUND:</color> " + json.id);
                continue;
            }
            try
            {
                // An unresolved type name, or a type that is not an IObjective, makes this throw,
                // so the row is logged and left out.
                IObjective obj = System.Activator.CreateInstance(System.Type.GetType(json.script)) as IObjective;
                obj.Init(json);
                objectives[json.id] = obj;
            }
            catch (System.Exception e)
            {
                Debug.LogError("Could not load objective <b>" + json.id + "</b>");
                Debug.LogError(e);
            }
        }
    }

    public static void StartObjective(IObjective o)
    {
        o.Start(true);
    }
    public static void StartObjective(string o)
    {
        if (GameManager.Game.objectives.ContainsKey(o))
        {
            // Unknown ids are ignored; when the tutorial is skipped, every objective except
            // payment starts with false.
            if (!Game.skiptutorial || o.Equals("payment"))
            {
                GameManager.Game.objectives[o].Start(true);
            }
            else
            {
                GameManager.Game.objectives[o].Start(false);
            }
        }
    }

    public static void HandleTrigger(string trigger, int value = 1)
    {
        if (IsTesting)
        {
            return;
        }
        CheckObjectiveTriggers(trigger);
        CheckObjectiveProgress(trigger, value);
    }

    private static void CheckObjectiveTriggers(string trigger)
    {
        if (GameManager.Game.sortedobjectives.ContainsKey(trigger))
        {
            foreach (KeyValuePair<string, IObjective> o in GameManager.Game.sortedobjectives[trigger])
            {
                o.Value.ShouldStart();
            }
        }
    }

    private static void CheckObjectiveProgress(string trigger, int value)
    {
        // A trigger with no entry or with a null delegate is skipped.
        if (GameManager.Game.objectiveevents.ContainsKey(trigger) && GameManager.Game.objectiveevents[trigger] != null)
        {
            GameManager.Game.objectiveevents[trigger](trigger, value);
        }
    }

    public static void SubscribeFunction(string e, Game.ProgressDelegate del)
    {
        // The delegate is combined with any already stored under e, so every subscriber runs when
        // that trigger fires.
        GameManager.Game.objectiveevents[e] += del;
    }

    public static void StartTutorial()
    {
        StartObjective("tutorialcontrols");
    }
}
