/*
 * Base class for scenario scripts: the constructor calls PreLoad, which subclasses override to
 * fill the enabled and disabled id lists that loaders such as ObjectiveManager.LoadData read while
 * filtering rows. The protected helpers edit game data held on GameManager.Game. They unlock
 * furniture, reset shop level rewards and objectives, recompute appeal thresholds and daily
 * visitors, and add or remove item tags. PostLoad unlocks the first item of each shop inventory
 * category, and Start does nothing unless overridden.
 */
using System.Collections.Generic;
using UnityEngine;

//This is an instance of a mod that is created at start of scene
//It should disallow objectives that aren't needed there

public class Scenario : IO
{
    public List<string> events_enabled = new List<string>();
    public List<string> events_disabled = new List<string>(); 
    public List<string> objectives_enabled = new List<string>();
    public List<string> objectives_disabled = new List<string>();
    public List<string> items_disabled = new List<string>();
    public List<string> itemcategories_disabled = new List<string>();
    public List<string> furniture_disabled = new List<string>();

    public Scenario()
    {
        PreLoad();
    }

    /// <summary>
    /// Each Enable and Disable helper replaces its list with the parsed string rather than adding
    /// to it, so a second call discards the first.
    /// </summary>
    protected void EnableEvents(string e)
    {
        events_enabled = ProjectUtility.StringToList(e);
    }
    protected void DisableEvents(string e)
    {
        events_disabled = ProjectUtility.StringToList(e);
    }
    protected void EnableObjectives(string e)
    {
        objectives_enabled = ProjectUtility.StringToList(e);
    }
    protected void DisableObjectives(string e)
    {
        objectives_disabled = ProjectUtility.StringToList(e);
    }
    protected void DisableItems(string e)
    {
        items_disabled = ProjectUtility.StringToList(e);
    }
    protected void DisableItemCategories(string e)
    {
        itemcategories_disabled = ProjectUtility.StringToList(e);
    }
    protected void DisableFurniture(string e)
    {
        furniture_disabled = ProjectUtility.StringToList(e);
    }
    /// <summary>
    /// For each id, searches the furniture categories in order and unlocks it in the first category
    /// holding that key. An id found nowhere is skipped silently, and a failed unlock is logged yet
    /// still ends the search.
    /// </summary>
    protected void UnlockFurniture(string tounlock)
    {
        List<string> list = ProjectUtility.StringToList(tounlock);
        foreach (string f in list)
        {
            bool found = false;
            foreach (KeyValuePair<string, Dictionary<string, Furniture>> d in GameManager.Game.Furniture)
            {
                foreach (KeyValuePair<string,Furniture> entry in d.Value)
                {
                    if (entry.Key == f)
                    {
                        try
                        {
                            GameManager.Game.UnlockFurniture(d.Key, f);
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogError(e);
                            Debug.Log("Failed unlocking furniture");
                        }
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;    
                }
            }
        }
    }


    protected void WipeAllShopLevelRewards()
    {
        foreach (KeyValuePair<int, ShopLevel> f in GameManager.Game.ShopLevels)
        {
            f.Value.unlocks = new List<Unlock>();
        }
    }
    protected void WipeAllShopLevelObjectives()
    {
        foreach (KeyValuePair<int,ShopLevel> f in GameManager.Game.ShopLevels)
        {
            f.Value.objectives = new List<string>();
        }
    }
    /// <summary>
    /// Thresholds are cumulative in the dictionary's enumeration order: with basevalue 10 and
    /// levelincrease 5 the levels get 10, then 25 (10+5+10), then 45 (10+10+25).
    /// </summary>
    protected void SetAllAppealLevelThresholds(int basevalue, int levelincrease)
    {
        int i = 0;
        int lastvalue = 0;
        foreach (KeyValuePair<int, AppealLevel> f in GameManager.Game.AppealLevels)
        {
            f.Value.appeal = basevalue + i * (levelincrease) + lastvalue;
            lastvalue = f.Value.appeal;
            i++;
        }
    }
    /// <summary>
    /// Unlike the thresholds this is linear, not cumulative: basevalue 100 and levelincrease 20
    /// give 100, 120, 140.
    /// </summary>
    protected void SetAllAppealLevelDailyVisitors(int basevalue, int levelincrease)
    {
        int i = 0;
        foreach (KeyValuePair<int, AppealLevel> f in GameManager.Game.AppealLevels)
        {
            f.Value.dailyvisitors = basevalue + i * (levelincrease);
            i++;
        }
    }
    /// <summary>
    /// Returns the shop level for i, creating and storing a new ShopLevel(i) when none exists, so
    /// callers always get a level to edit.
    /// </summary>
    protected ShopLevel GetLevel(int i)
    {
        if (GameManager.Game.ShopLevels.ContainsKey(i))
        {
            return GameManager.Game.ShopLevels[i];
        }
        else
        {
            GameManager.Game.ShopLevels[i] = new ShopLevel(i);
            return GameManager.Game.ShopLevels[i];
        }
    }

    protected void RemoveTag(string id, string tag)
    {
        List<string> list = ProjectUtility.StringToList(id);
        foreach (string s in list)
        {
            // Each id must exist in Items; an unknown id throws KeyNotFoundException and stops the
            // remaining ids.
            GameManager.Game.Items[s].tags.Remove(tag);
        }
    }
    protected void AddTag(string id, string tag)
    {
        List<string> list = ProjectUtility.StringToList(id);
        foreach (string s in list)
        {
            GameManager.Game.Items[s].tags.Add(tag);
        }
    }
    protected void RemoveStarterTags()
    {
        foreach (Item i in GameManager.Game.ItemsByTag["starter"])
        {
            RemoveTag(i.id, "starter");
        }
    }

    public virtual void PreLoad() { }
    public virtual void PostLoad() 
    {
        GameManager.Game.__items = GameManager.Game.__items;
        // Only categories with at least one item unlock anything; the loop body runs once and
        // unlocks the category's first item.
        foreach (KeyValuePair<string, List<Item>> list in GameManager.Shop.inventory)
        {
            foreach (Item item in list.Value)
            {
                GameManager.Game.UnlockItem(list.Value[0].id);
                break; //Only unlock first item in each category
            }
        }
    }
    public virtual void Start()
    {
    }

    protected void ReplaceAllWalls(string id)
    {
        GameManager.Shop.Grid.ReplaceAllWalls(id);
    }

}
