/*
 * Describes a shop level parsed from a JSONLevel: its unlocks, the objectives it starts, and
 * amount and stock modifier lists. Setting unlocks links each unlocked furniture registry entry to
 * this level. DoUnlock applies the level, and the setters return this so calls chain.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class ShopLevel : Level
{
    public int requiredcustomers;
    public Dictionary<string, List<string>> furniture = new Dictionary<string, List<string>>();
    public List<string> items = new List<string>();
    public List<string> objectives = new List<string>();
    public List<Unlock> unlocks = new List<Unlock>();
    public List<int> amountmodifier;
    public List<int> stockmodifier;

    public ShopLevel() { }
    public ShopLevel(int i) {
        level = i;
    }

    public ShopLevel(JSONLevel i)
    {
        level = i.level;
        requiredcustomers = i.requiredcustomers;
        SetUnlocks(i.unlocks);
        SetObjectives(i.objectives);
        SetAmountModifier(i.amountmodifier);
        SetStockModifier(i.stockmodifier);
    }

    public ShopLevel DoUnlock()
    {
        // Level 1 applies its unlocks but starts none of its objectives.
        if (level != 1) UnlockObjectives();
        foreach (var u in unlocks) u.DoUnlock();
        return this;
    }

    public void UnlockItems()
    {
        foreach (var u in unlocks) u.DoUnlock();
    }

    public void UnlockObjectives() {
        foreach (var o in objectives) ObjectiveManager.StartObjective(o);
    }

    public ShopLevel SetRequiredCustomers(int required)
    {
        requiredcustomers = required;
        return this;
    }

    public ShopLevel SetUnlocks(string unlockstring)
    {
        unlocks = ProjectUtility.StringToUnlocks(unlockstring);
        // Each furniture unlock is tied to this level and its objective link cleared, so this and
        // Objective.Init overwrite each other's link depending on which runs last.
        foreach (var u in unlocks)
        {
            if (u.type == Unlock.Type.Furniture)
            {
                GameManager.Game.Furniture[u.category][u.id].unlockobjective = null;
                GameManager.Game.Furniture[u.category][u.id].unlockshoplevel = this;
            }
        }

        return this;
    }

    public ShopLevel SetObjectives(string objectives)
    {
        // If the stripped string is empty, Split gives one empty entry, which UnlockObjectives
        // still passes to StartObjective.
        var split = ProjectUtility.StripWhitespace(objectives).Split(',');
        this.objectives = split.OfType<string>().ToList();

        return this;
    }

    public ShopLevel SetAmountModifier(string mod)
    {
        amountmodifier = ProjectUtility.StringToIntList(mod);
        return this;
    }

    public ShopLevel SetStockModifier(string mod)
    {
        stockmodifier = ProjectUtility.StringToIntList(mod);
        return this;
    }
}
