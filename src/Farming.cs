/*
 * Models a crop in two roles: a template built from a JSONFarming row, holding the loaded prefabs,
 * day counts, results and seasons, and a planted instance that keeps only an id and a day counter
 * and reads the rest from the template at GameManager.Game.Farming[id]. A planted crop moves
 * through Seed, Mid, Final and Withered as currentday passes cumulative thresholds, and it
 * replaces its spawned prefab under the slot transform at each step. The station calls ProcessDay
 * once a day with its water level, and calls Harvest when CanHarvest is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Farming
{
    public string id;

    /// <summary>
    /// Filled only on templates, by the JSONFarming constructor; planted crops read them through
    /// the properties below.
    /// </summary>
    public GameObject _seedstate;
    public GameObject _midstate;
    public int _midstatedays;
    public GameObject _endstate;
    public int _endstatedays;
    private GameObject _witherstate;
    public int _witherdays;
    public List<string> _result;
    public List<int> _season;

    public enum State
    {
        Seed,
        Mid,
        Final,
        Withered
    }
    public State state;
    public int currentday;

    public GameObject seedstate { get { return GameManager.Game.Farming[id]._seedstate; } }
    public GameObject midstate { get { return GameManager.Game.Farming[id]._midstate; } }
    public int midstatedays { get { return GameManager.Game.Farming[id]._midstatedays; } }
    public GameObject endstate { get { return GameManager.Game.Farming[id]._endstate; } }
    public int endstatedays { get { return GameManager.Game.Farming[id]._endstatedays; } }
    public GameObject witherstate { get { return GameManager.Game.Farming[id]._witherstate; } }
    public int witherdays { get { return GameManager.Game.Farming[id]._witherdays; } }
    public List<string> result { get { return GameManager.Game.Farming[id]._result; } }
    public List<int> season { get { return GameManager.Game.Farming[id]._season; } }

    public GameObject instantiated;
    private Vector3 position;
    private Transform parentobject;

    public Farming(SaveFarming saveFarming, Transform transform)
    {
        id = saveFarming.id;

        currentday = saveFarming.currentday;

        position = transform.position;
        parentobject = transform;

        // The thresholds are cumulative: with midstatedays 2, endstatedays 3 and witherdays 4,
        // days 0-1 are Seed, 2-4 Mid, 5-8 Final and 9 onward Withered. The branches check from the
        // latest stage down, so a saved day lands directly in its stage.
        if (currentday >= midstatedays + endstatedays + witherdays)
        {
            state = State.Withered;
            SetGameObject(witherstate);
        }
        else if (currentday >= endstatedays + midstatedays)
        {
            state = State.Final;
            SetGameObject(endstate);
        }
        else if (currentday >= midstatedays)
        {
            state = State.Mid;
            SetGameObject(midstate);
        }
        else
        {
            SetGameObject(seedstate);
        }
    }

    /// <summary>
    /// Without a transform no graphic is spawned and parentobject stays unset, which is how
    /// DeepCopy builds its copy.
    /// </summary>
    public Farming(string id, Transform transform = null)
    {
        this.id = id;
        if (transform != null)
        {
            position = transform.position;
            parentobject = transform;
            SetGameObject(seedstate);
        }
    }

    public Farming(JSONFarming i)
    {
        id = i.id;

        _seedstate = LoadResource(i.seedstate);
        _midstate = LoadResource(i.midstate);
        _midstatedays = i.midstatedays;
        _endstate = LoadResource(i.endstate);
        _endstatedays = i.endstatedays;
        _witherdays = i.witherdays;
        _witherstate = LoadResource(i.witherstate);
        _result = ProjectUtility.StringToList(i.result);
        _season = ProjectUtility.StringToIntList(i.season);
    }

    /// <summary>
    /// Replaces the shown graphic with the given object
    /// </summary>
    /// <param name="obj"></param>
    private void SetGameObject(GameObject obj)
    {
        if (instantiated != null)
        {
            UnityEngine.Object.Destroy(instantiated);
        }
        // Needs parentobject, so only the constructors that are given a transform can reach this.
        // Setting the parent after spawning keeps the world position, and the local scale is then
        // forced to 1 so the prefab takes the slot's scale.
        instantiated = UnityEngine.Object.Instantiate(obj, parentobject.position, Quaternion.identity);
        instantiated.transform.parent = parentobject;
        instantiated.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private GameObject LoadResource(string obj)
    {
        return Resources.Load("Prefabs/SpreadsheetObjects/Farming/" + obj) as GameObject;
    }

    /// <summary>
    /// Called each day this is planted
    /// </summary>
    /// <param name="waterlevel">How watered the station is. The plant will wither on a negative water level</param>
    public void ProcessDay(int waterlevel)
    {
        if(state == State.Withered)
        {
            return;
        }

        currentday++;

        // Drought withers only Seed and Mid plants; a Final plant ignores water and withers only
        // after witherdays more days, through UpdateObjectGraphic.
        if (waterlevel < 0 && state != State.Final)
        {
            state = State.Withered;
            SetGameObject(witherstate);
            GameManager.GameUI.notification.Generic(Translator.Translate("plantWithered"), Translator.Translate("plantWitheredDescription"));
        }

        UpdateObjectGraphic();
    }

    private void UpdateObjectGraphic()
    {
        // Moves at most one stage per call; with positive day counts the thresholds are at least a
        // day apart, so one step per day keeps up.
        switch(state)
        {
            case State.Seed:
                if (currentday >= midstatedays)
                {
                    state = State.Mid;
                    SetGameObject(midstate);
                }
                break;
            case State.Mid:
                if (currentday >= endstatedays + midstatedays)
                {
                    state = State.Final;
                    SetGameObject(endstate);
                }
                break;
            case State.Final:
                if (currentday >= midstatedays + endstatedays + witherdays)
                {
                    state = State.Withered;
                    SetGameObject(witherstate);
                }
                break;
            case State.Withered:
                break;
        }
    }
    
    public void Harvest()
    {
        if (state == State.Final)
        {
            foreach (string r in result)
            {
                GameManager.Shop.AddItem(r);
            }
            // A harvest in one of the crop's listed seasons adds a second copy of the first
            // result.
            if (season.Contains((int)GameManager.Game.season))
            {
                GameManager.Shop.AddItem(result[0]);
            }
            // Range over ints excludes 100, so the roll is 0 to 99 and the seed comes back half
            // the time.
            int roll = UnityEngine.Random.Range(0, 100);
            if (roll < 50)
            {
                GameManager.Shop.AddItem(id);
            }

            ObjectiveManager.HandleTrigger("harvest", 1);
            UnityEngine.Object.Destroy(instantiated);
            GameManager.Game.Items[id].AddCraftingExperience();
        }
        else if (state == State.Withered)
        {
            // A withered crop yields nothing; only its graphic is removed. The station clears the
            // slot in both cases.
            UnityEngine.Object.Destroy(instantiated);
        }
    }

    public bool CanHarvest()
    {
        return state == State.Final || state == State.Withered;
    }
    
    /// <summary>
    /// Gives a new seed of the same id at day 0 with no graphic.
    /// </summary>
    public Farming DeepCopy()
    {
        return new Farming(id);
    }
}

/// <summary>
/// Only the id and the day are saved; the stage is rebuilt from the day count by the Farming save
/// constructor.
/// </summary>
[Serializable]
public class SaveFarming
{
    public string id;
    public int currentday;

    public SaveFarming(Farming f)
    {
        id = f.id;
        currentday = f.currentday;
    }
}
