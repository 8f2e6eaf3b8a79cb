/*
 * Represents an item. One instance per items row is built from JSONItem and held in
 * GameManager.Game.Items; other instances read that entry by id and keep their own quality,
 * amount, prestige and reserved agent. Setters write this instance's fields, which matters while
 * the JSON constructor fills the entry being built, except experience, which writes the registry.
 * Prices pass through active event modifiers and are clamped to 1..99999.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Item : Base
{
    public const string path = "Prefabs/SpreadsheetObjects/Items/";
    int _demand;
    int _orderprice;
    string _craftingstation;

    public int prestige;
    int _stacksize;
    string _craftingcost;
    /// <summary>
    /// Parsed crafting requirements returned by craftingcost.
    /// </summary>
    Dictionary<string, int> __craftingcost;
    float _craftingtime;
    int _firstlevelamount;
    float _difficultymodifier;
    /// <summary>
    /// Agent holding this item, or null; SaveItem stores only whether it is set.
    /// </summary>
    public Agent reserved;
    string _placement;
    string _category;
    int _experience;
    bool _unlocked;

    public Shopkeeper.Quality quality = Shopkeeper.Quality.Normal;
    public int amount = 1;

    List<string> _tags = new List<string>();

    /// <summary>
    /// Needs no JSON, since definition data comes from the registry entry with this id.
    /// </summary>
    public Item(string id, Shopkeeper.Quality quality, int amount = 0, int prestige = 0)
    {
        this.id = id;
        this.quality = quality;
        this.amount = amount;
        this.prestige = prestige;
    }

    public Item(string id)
    {
        this.id = id;
        this.quality = Shopkeeper.Quality.Normal;
        this.amount = 0;
        this.prestige = 0;
    }

    public Item(JSONItem i)
    {
        id = i.id;
        // Prefab and icon are both resolved from the same prefab string under the runtime type
        // name.
        StorePrefabFromString(GetType().ToString(), i.prefab, i.id);
        StoreIconFromString(GetType().ToString(), i.prefab, i.id);
        buyprice = i.buyprice;
        craftingcost = ProjectUtility.StringToCraftingRequirements(i.craftingcost);

        sellprice = i.sellprice;
        orderprice = i.orderprice;


        craftingstation = i.craftingstation;
        craftingtime = i.craftingtime;

        firstlevelamount = i.firstlevelamount;
        difficultymodifier = i.difficultymodifier;
        // A stacksize of 0 is stored as 1, and amount starts as a full stack read from _stacksize,
        // because the stacksize getter looks in the registry, which may not yet hold this item.
        stacksize = i.stacksize == 0 ? 1 : i.stacksize;
        amount = _stacksize;

        placement = i.placement;
        category = i.category;

        _tags = new List<string>();
        _tags.Add(i.category);

        // Unlike Furniture, tags are split with no whitespace stripping or null check, so i.tags
        // must be non-null; the list ends up as category, each entry, then everyitem.
        var taglist = i.tags.Split(',');
        foreach (var t in taglist)
        {
            _tags.Add(t);
        }
        _tags.Add("everyitem");
    }

    public override Sprite icon
    {
        get { return GameManager.Game.Items[id]._icon; }
        set { _icon = value; }
    }

    public override GameObject prefab
    {
        get { return GameManager.Game.Items[id]._prefab; }
        set { _prefab = value; }
    }

    public override int buyprice
    {
        get
        {
            var p = GameManager.Game.Items[id]._buyprice;
            // Clamping keeps the price at least 1 even when event modifiers push it to zero or
            // below.
            return Mathf.Clamp(GetPriceAfterEvents(p), 1, 99999);
        }
        set { _buyprice = value; }
    }

    public override int sellprice
    {
        get
        {
            var p = GameManager.Game.Items[id]._sellprice;
            // Terrible quality takes 80%, truncated; otherwise the multiplier is 1 +
            // bonus*((int)quality-1)/100, so a bonus of 10 with a quality value of 3 turns 50 into
            // 60, and a quality value of 1 leaves it unchanged.
            if (quality == Shopkeeper.Quality.Terrible)
            {
                p = (int)(p * 0.8f);
            }
            else
            {
                var percent = (GameManager.Game.PERCENTAGE_BONUS_PER_QUALITY * ((int)quality - 1) / 100f);
                var mult = 1f + percent;
                p = Mathf.RoundToInt(p * mult);
            }
            return Mathf.Clamp(GetPriceAfterEvents(p), 1, 99999);
        }
        set { _sellprice = value; }
    }

    /// <summary>
    /// Applies every flat item modifier, then flat category modifiers, then item percentages, then
    /// category percentages, truncating after each multiplication: 100 with +10 and -5 is 105,
    /// times 1.5 is 157, times 0.5 is 78.
    /// </summary>
    int GetPriceAfterEvents(int basevalue)
    {
        foreach (var e in GameManager.Game.activeevents)
            basevalue += e.GetItemPriceModifier(id);
        foreach (var e in GameManager.Game.activeevents)
            basevalue += e.GetCategoryPriceModifier(category);
        foreach (var e in GameManager.Game.activeevents)
            basevalue = (int)(basevalue * e.GetItemPriceModifierPercentage(id));
        foreach (var e in GameManager.Game.activeevents)
            basevalue = (int)(basevalue * e.GetCategoryPriceModifierPercentage(category));
        return basevalue;
    }

    public int demand
    {
        get { return GameManager.Game.Items[id]._demand; }
        set { _demand = value; }
    }

    public int orderprice
    {
        get
        {
            var p = GameManager.Game.Items[id]._orderprice;
            return Mathf.Clamp(GetPriceAfterEvents(p), 1, 99999);
        }
        set { _orderprice = value; }
    }

    public string craftingstation
    {
        get { return GameManager.Game.Items[id]._craftingstation; }
        set { _craftingstation = value; }
    }

    public int stacksize
    {
        get { return GameManager.Game.Items[id]._stacksize; }
        set { _stacksize = value; }
    }

    public Dictionary<string, int> craftingcost
    {
        get { return GameManager.Game.Items[id].__craftingcost; }
        set { __craftingcost = value; }
    }

    public float craftingtime
    {
        get { return GameManager.Game.Items[id]._craftingtime; }
        set { _craftingtime = value; }
    }

    public int firstlevelamount
    {
        get { return GameManager.Game.Items[id]._firstlevelamount; }
        set { _firstlevelamount = value; }
    }

    public float difficultymodifier
    {
        get { return GameManager.Game.Items[id]._difficultymodifier; }
        set { _difficultymodifier = value; }
    }

    public List<String> tags
    {
        get { return GameManager.Game.Items[id]._tags; }
        set { _tags = value; }
    }

    public string placement
    {
        get { return GameManager.Game.Items[id]._placement; }
        set { _placement = value; }
    }

    public string category
    {
        get { return GameManager.Game.Items[id]._category; }
        set { _category = value; }
    }

    public int experience
    {
        // Reads and writes the registry entry, so crafting experience is shared by every instance
        // with this id.
        get { return GameManager.Game.Items[id]._experience; }
        set { GameManager.Game.Items[id]._experience = value; }
    }

    public bool unlocked
    {
        get { return GameManager.Game.Items[id]._unlocked; }
        set { _unlocked = value; }
    }

    public bool IsSeed
    {
        get { return category == "seed"; }
    }

    /// <summary>
    /// Only id and quality carry over; amount and prestige are 0 and no agent is reserved.
    /// </summary>
    public Item DeepCopy(Shopkeeper.Quality quality = Shopkeeper.Quality.Normal) {
        return new Item(id, quality);
    }
    public void AddCraftingExperience()
    {
        experience++;
    }

    /// <summary>
    /// Raw registry buy price, without the events and clamping buyprice applies.
    /// </summary>
    public int GetBasePrice()
    {
        return GameManager.Game.Items[id]._buyprice;
    }
}
