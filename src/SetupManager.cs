/*
 * Loads game setups from the Setup table and resolves the scenario script for the chosen setup.
 * SetupManager loads on construction and hands its list to GameManager.Game.__setups.
 * LoadScenarioScript later looks up the setup whose id equals GameManager.scenario and builds its
 * Scenario by reflection through GetScenarioFromString. Each JSONSetup row becomes a Setup, which
 * derives an odd-sized grid and a starting item array from the row.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using GG.Infrastructure.Utils.Swipe;

public class JSONSetup
{
    public string id { get; set; }
    public int grid_width { get; set; }
    public int grid_height { get; set; }
    public int starting_gold { get; set; }
    public int starting_width { get; set; }
    public int starting_height { get; set; }
    public int starting_capacity { get; set; }
    public string starting_set { get; set; }
    public string starting_items { get; set; }
    public string script { get; set; }
    public string disable { get; set; }
}
[System.Serializable]
public class Setup
{
    public string id;

    public int width;
    public int height;
    public int actualwidth;
    public int actualheight;

    public int gold; 

    public int startingwidth;
    public int startingheight;

    public string startingset;
    public string startingitems;
    public string[] items;

    public int capacity;

    public string script = null;

    public Setup(string id, int width, int height, int gold, int startingwidth, int startingheight, string startingset, int capacity)
    {
        this.id = id;
        this.width = width;
        this.height = height;
        // A grid of width 4 gives actualwidth 9 (4*2+1); this constructor leaves startingitems and
        // items null and script at its null default.
        actualwidth = this.width * 2 + 1;
        actualheight = this.height * 2 + 1;
        this.gold = gold;
        this.startingwidth = startingwidth;
        this.startingheight = startingheight;
        this.startingset = startingset;
        this.capacity = capacity;
    }

    public Setup(JSONSetup i)
    {
        id = i.id;
        width = i.grid_width;
        height = i.grid_height;
        actualwidth = width * 2 + 1;
        actualheight = height * 2 + 1;
        gold = i.starting_gold;
        startingheight = i.starting_height;
        startingwidth = i.starting_width;
        startingset = i.starting_set;
        capacity = i.starting_capacity;
        startingitems = i.starting_items;
        // The string is split on commas after passing through StripWhitespace; an empty result
        // gives an array with one empty entry.
        items = ProjectUtility.StripWhitespace(startingitems).Split(',');
        script = i.script;
    }

    public Scenario GetScenarioFromString()
    {
        // A type name that does not resolve throws and is logged here. A type that is not a
        // Scenario is cast to null by as. Either way the method ends with null.
        if (script != string.Empty)
        {
            try
            {
                return System.Activator.CreateInstance(System.Type.GetType(script)) as Scenario;
            }
            catch (System.Exception e)
            {
                Debug.LogError("Could not load scenario script <b>" + script + "</b>");
                Debug.LogError(e);
            }
        }
        return null;
    }
}
public class SetupManager : LoadManagerRuntime, ILoadManager
{  
    public List<Setup> setups { get; set; }

    public SetupManager()
    {
        LoadData();
        GameManager.Game.__setups = setups;
    }

    public void LoadData(Scenario scenario = null)
    {
        setups = new List<Setup>();
        tables = new string[1] { "Setup" };
        propertyname = "setups";
        string file = LoadFile(tables[0]);
        List<JSONSetup> jsonArray = JsonConvert.DeserializeObject<List<JSONSetup>>(file);
        foreach (JSONSetup json in jsonArray)
        {
            if (json.id == "-" || json.disable == "x")
            {
                continue;
            }
            setups.Add(new Setup(json));
        }
    }

    public Scenario LoadScenarioScript()
    {
        // Returns null in test scenes, when no setup matches, when the match has a null or empty
        // script, or when instantiation fails; only the first matching setup is considered.
        if (!GameManager.testScene)//Scenarios are never done in tests
        {
            foreach (Setup setup in GameManager.Game.setups)
            {
                if (setup.id == GameManager.scenario)
                {
                    if (setup.script != string.Empty && setup.script != null)
                    {
                        return setup.GetScenarioFromString();
                    }
                    break;
                }
            }
        }
        return null; //No script, or script failed to load
    }
}
