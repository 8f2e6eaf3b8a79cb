/*
 * Models furniture and decoration. One instance per spreadsheet row is built from JSONFurniture
 * and held in GameManager.Game.Furniture. Other instances reach that entry by category and id, so
 * nearly every getter, and the capacity, size and slots setters, act on the shared entry. Only
 * upgrade level and the copy-constructor fields belong to each instance. Upgrade charges the shop
 * the cost of going from level to level+1, adds the appeal gained, then raises level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Furniture : Base
{
    /// <summary>
    /// A placement not set by a tag stays Inside, the enum's first and default value.
    /// </summary>
    public enum Placement { Inside, Outside, Anywhere }
    public Placement _placement;
    private bool _unlocked;
    private bool _crafting;
    private string _category;
    private string _sort;
    protected int _appeal;
    private int _capacity;
    private int _size;
    private int _slots;
    private bool _unique;
    protected string _set;
    protected string _type;
    /// <summary>
    /// Per-instance upgrade level, starting at 1; GetCurrentAppeal and GetCurrentCost take their
    /// level from callers but everything else from the registry.
    /// </summary>
    public int level = 1;

    public Objective unlockobjective;
    public ShopLevel unlockshoplevel;

    protected List<string> _tags = new List<string>();

    /// <summary>
    /// Copies only id and category, which is enough because the getters resolve everything else
    /// through the registry; level starts again at 1.
    /// </summary>
    public Furniture(Furniture old)
    {
        id = old.id;
        _category = old.category;
    }

    public Furniture(string id, string category)
    {
        this.id = id;
        _category = category;
    }

    public Furniture(JSONFurniture i, string category)
    {
        id = i.id;
        // Prefab path is the runtime type name, a slash, then the category passed through
        // ProjectUtility.FirstLetterToUpper.
        StorePrefabFromString(this.GetType().ToString() + "/" + ProjectUtility.FirstLetterToUpper(category), i.prefab, i.id);
        _buyprice = i.buyprice;
        _crafting = i.crafting;
        _appeal = i.appeal;
        _category = category;
        _capacity = i.capacity;
        _sort = i.sort;

        // Defaults passed to StringToInt are 0 for unlock price and 1 for size and slots.
        _unlockprice = ProjectUtility.StringToInt(i.unlockprice, 0);
        _size = ProjectUtility.StringToInt(i.size, 1);
        _slots = ProjectUtility.StringToInt(i.slots, 1);

        _set = i.set;
        _type = i.type;

        // Tag order is set when non-empty, then sort, added even when null, then each
        // comma-separated entry of tags after whitespace is stripped.
        _tags = new List<string>();
        if (i.set != string.Empty && i.set != null) _tags.Add(i.set);
        _tags.Add(i.sort);

        if (i.tags != string.Empty && i.tags != null)
        {
            var taglist = ProjectUtility.StripWhitespace(i.tags).Split(',');
            foreach (var t in taglist) _tags.Add(t);
        }

        // anywhere wins over outside when both tags are present.
        if (_tags.Contains("anywhere")) _placement = Placement.Anywhere;
        else if (_tags.Contains("outside")) _placement = Placement.Outside;

        // A unique tag marks the furniture unique, and a starter tag makes it unlocked from the
        // start.
        foreach (var t in _tags)
        {
            if (t == "unique") _unique = true;
            if (t == "starter") _unlocked = true;
        }
    }

    public Placement placement
    {
        get { return GameManager.Game.Furniture[category][id]._placement; }
    }
    public bool unlocked
    {
        get { return GameManager.Game.Furniture[category][id]._unlocked; }
    }
    public bool crafting
    {
        get { return GameManager.Game.Furniture[category][id]._crafting; }
    }
    public string category
    {
        // The one getter that reads this instance; it has to, since category is half of the key
        // every registry lookup uses.
        get { return _category; }
    }
    public string sort
    {
        get { return GameManager.Game.Furniture[category][id]._sort; }
    }

    public int appeal
    {
        get { return GetCurrentAppeal(level); }
    }

    public override int buyprice
    {
        get { return GetCurrentCost(level); }
    }


    public int capacity
    {
        get { return GameManager.Game.Furniture[category][id]._capacity; }
        // Writes the registry entry, so the change applies to every instance with this category
        // and id.
        set { GameManager.Game.Furniture[category][id]._capacity = value; }
    }

    public int size
    {
        get { return GameManager.Game.Furniture[category][id]._size; }
        set { GameManager.Game.Furniture[category][id]._size = value; }
    }

    public int slots
    {
        get { return GameManager.Game.Furniture[category][id]._slots; }
        set { GameManager.Game.Furniture[category][id]._slots = value; }
    }

    public List<string> tags
    {
        get { return GameManager.Game.Furniture[category][id]._tags; }
    }

    public bool unique
    {
        get { return GameManager.Game.Furniture[category][id]._unique; }
    }

    public string set
    {
        get { return GameManager.Game.Furniture[category][id]._set; }
    }

    public string type
    {
        get { return GameManager.Game.Furniture[category][id]._type; }
    }

    public bool IsDisplay
    {
        get
        {
            // A null sort counts as not display.
            var s = GameManager.Game.Furniture[category][id]._sort;
            return s == null ? false : s.Equals("display");
        }
    }

    public void Unlock()
    {
        // Sets this instance's flag, while unlocked reads the registry entry, so the change only
        // shows through unlocked when called on that entry.
        _unlocked = true;
    }

    public bool CanUpgrade()
    {
        // True while this furniture's level is below the shop's maxlevel.
        if (GameManager.Shop.maxlevel > level) return true;
        return false;
    }

    /// <summary>
    /// Sets level directly, without the money and appeal changes Upgrade applies.
    /// </summary>
    public void SetUpgrade(int newupgrade)
    {
        level = newupgrade;
    }

    /// <summary>
    /// Display example: base appeal 10, slots 2, size 2 at level 3 gives n=2 and 10*(4+1)+12-8=54;
    /// level 2 gives 10*2+12-8=24. Other furniture returns base appeal for any level.
    /// </summary>
    int GetCurrentAppeal(int _level)
    {
        if (IsDisplay)
        {
            var n = _level - 1;
            return GameManager.Game.Furniture[category][id]._appeal * (n * n + 1) + slots * 6 - (size * size * size);
        }
        return GameManager.Game.Furniture[category][id]._appeal;
    }

    public int GetAppealDifference(int newlevel, int oldlevel)
    {
        return GetCurrentAppeal(newlevel) - GetCurrentAppeal(oldlevel);
    }

    /// <summary>
    /// Display cost is twice the level's appeal plus 10 per slot plus 2 to the power of slots; with
    /// the values above, level 3 costs 108+20+4=132 and level 2 costs 48+20+4=72. Other furniture
    /// returns the registry buy price for any level.
    /// </summary>
    int GetCurrentCost(int _level)
    {
        if (IsDisplay)
        {
            return GetCurrentAppeal(_level) * 2 + slots * 10 + (int)Mathf.Pow(2, slots);
        }
        return GameManager.Game.Furniture[category][id]._buyprice;
    }
    public int GetCostDifference(int newlevel, int oldlevel)
    {
        return GetCurrentCost(newlevel) - GetCurrentCost(oldlevel);
    }

    /// <summary>
    /// Charges only the difference between the next level's cost and the current one; from level 2
    /// in the example that is 60 money for 30 appeal. For non-display furniture both differences
    /// are 0, so only level and the trigger change.
    /// </summary>
    public void Upgrade()
    {
        var adiff = GetAppealDifference(level + 1, level);
        var bdiff = GetCostDifference(level + 1, level);
        GameManager.Shop.ModMoney(-bdiff);
        GameManager.Shop.ModAppeal(adiff);

        level++;

        ObjectiveManager.HandleTrigger("upgrade",1);
    }

    /// <summary>
    /// Previews the same differences Upgrade would apply, as cost, coin graphic, two spaces, a plus
    /// sign, appeal gain and heart graphic, changing nothing.
    /// </summary>
    public string UpgradeSummary()
    {
        var adiff = GetAppealDifference(level + 1, level);
        var bdiff = GetCostDifference(level + 1, level);

        return bdiff.ToString() + Shopkeeper.InlineGraphic.coin + "  +" + adiff.ToString() +  Shopkeeper.InlineGraphic.heart;
    }

    /// <summary>
    /// The copy constructor carries no level, so the copy starts at level 1.
    /// </summary>
    public virtual Furniture DeepCopy() {
        return new Furniture(this);
    }
}
