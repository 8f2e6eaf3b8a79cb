/*
 * Holds the loaded game data and the calendar for one shop session. Setter-only properties
 * prefixed with double underscores take raw loaded collections and build lookup indexes: items by
 * id and tag, furniture by category and sort, levels by number, objectives and events by their
 * start event, and random events with running weights. Update drives the in-game day timer and the
 * debug shortcuts. StartNextDay advances day and year, then refreshes the UI, the season look,
 * events and the queue of delayed item unlocks. Several methods reach the data through
 * GameManager.Game, so they act on whichever instance GameManager currently holds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Pending entry that puts an unlocked item into ObtainedItems once its countdown runs out;
/// UnlockItem queues it and ProcessDelayedObtained counts it down.
/// </summary>
[System.Serializable]
public class DelayObtained
{
    public string id;
    /// <summary>
    /// Days still to wait; decremented once per StartNextDay and acted on when it reaches zero or
    /// below.
    /// </summary>
    public int days;

    public DelayObtained(string _id, int _days)
    {
        id = _id;
        days = _days;
    }
}

public class Game
{
    public enum State
    {
        Move,
        Edit
    }

    public State state; // You are either moving around or editing shop in build mode
    public List<Item> items = new List<Item>();
    /// <summary>
    /// Raw tab-to-items data as last assigned through __items; the public indexes below are rebuilt
    /// from it.
    /// </summary>
    private Dictionary<string, List<Item>> _items;
    public Dictionary<string, Item> Items = new Dictionary<string, Item>();
    public Dictionary<string, List<Item>> ItemsByTag = new Dictionary<string, List<Item>>();
    /// <summary>
    /// Tag to ids of items the player has obtained; an id appears at most once per tag list, and an
    /// item with several tags appears under each of them.
    /// </summary>
    public Dictionary<string, List<string>> ObtainedItems = new Dictionary<string, List<string>>();
    public List<DelayObtained> delayobtained = new List<DelayObtained>();

    public List<Furniture> furniture = new List<Furniture>();
    /// <summary>
    /// Category to a map of furniture id to furniture, filled by __furniture.
    /// </summary>
    public Dictionary<string, Dictionary<string, Furniture>> Furniture = new Dictionary<string, Dictionary<string, Furniture>>();
    public Dictionary<string, List<Furniture>> FurnitureByCategory = new Dictionary<string, List<Furniture>>();

    public Dictionary<int, AppealLevel> AppealLevels = new Dictionary<int, AppealLevel>();
    public Dictionary<int, ShopLevel> ShopLevels = new Dictionary<int, ShopLevel>();
    public List<string> unlockableitems = new List<string>();
    public Dictionary<string, List<string>> unlockablefurniture = new Dictionary<string, List<string>>();

    public Dictionary<string, Farming> Farming;

    public Dictionary<string, IObjective> objectives = new Dictionary<string, IObjective>();
    /// <summary>
    /// Start event name to the objectives that name it, keyed inside by objective id; objectives
    /// with an empty startevent are left out.
    /// </summary>
    public Dictionary<string, Dictionary<string, IObjective>> sortedobjectives = new Dictionary<string, Dictionary<string, IObjective>>();
    public List<IObjective> activeobjectives = new List<IObjective>();
    public delegate void ProgressDelegate(string s, int value);
    public Dictionary<string, ProgressDelegate> objectiveevents = new Dictionary<string, ProgressDelegate>();

    public List<GameEvent> events = new List<GameEvent>();
    public List<GameEvent> activeevents = new List<GameEvent>();
    /// <summary>
    /// Start event name to the events whose IsEvent is true.
    /// </summary>
    public Dictionary<string, List<GameEvent>> sortedevents = new Dictionary<string, List<GameEvent>>();

    /// <summary>
    /// Random events sorted by ascending weight, each carrying its running computedweight.
    /// </summary>
    public List<GameEvent> weightedevents = new List<GameEvent>();

    public List<Setup> setups = new List<Setup>();
    public Setup currentsetup;

    public int width, height;
    public List<string> sets = new List<string>();

    public const int DAYSPERSEASON = 25;
    public const int DAYSPERWEEK = 5;
    /// <summary>
    /// Countdown given to each DelayObtained; with the value 2, an item unlocked today joins
    /// ObtainedItems on the third StartNextDay.
    /// </summary>
    public static int DAYS_BEFORE_AUTOMATIC_UNLOCK = 2;
    public int day = 1; // Game starts on day 1
    public int year = 1; // Game starts in year 1
    [Header("Time 1 day takes in seconds")]
    public int basetimeperday = 70;
    /// <summary>
    /// Has no initializer, so it holds 0 unless assigned; StartNextDay copies it into timeleft each
    /// day.
    /// </summary>
    public int timeperday;
    public float timeleft; // In seconds
    public float PERCENTAGE_BONUS_PER_QUALITY = 10;
    public EventManager EventManager;

    /// <summary>
    /// True only while SkipTutorial is running; GameManager.OnDestroy also resets it.
    /// </summary>
    public static bool skiptutorial = false;

    public Game()
    {
        // timeperday has no initializer, so this copies 0; StartNextDay later resets timeleft from
        // timeperday each day.
        timeleft = timeperday;
        EventManager = new EventManager();
    }

    public bool IsEditingLayout
    {
        get { return state == State.Edit; }
    }

    public Dictionary<string, List<Item>> __items
    {
        get { return _items; }
        set
        {
            // Setting replaces every item index with fresh collections, so earlier items, tags and
            // obtained lists are discarded rather than merged.
            _items = value;
            ObtainedItems = new Dictionary<string, List<string>>();
            Items = new Dictionary<string, Item>();
            items = new List<Item>();
            ItemsByTag = new Dictionary<string, List<Item>>();
            //start tabs
            foreach (KeyValuePair<string, List<Item>> pair in value)
            {
                items.AddRange(pair.Value);
                //start items
                foreach (Item item in pair.Value)
                {
                    // Dictionary.Add throws if the same id appears twice, even across different
                    // tabs.
                    Items.Add(item.id, item);
                    // Add to Tags
                    foreach (string tag in item.tags)
                    {
                        if (!ItemsByTag.ContainsKey(tag))
                        {
                            ItemsByTag[tag] = new List<Item>();
                        }
                        ItemsByTag[tag].Add(item);
                    }
                    //start ifTagContainsStarter
                    if (item.tags.Contains("starter"))
                    {
                        //start tagsStarter
                        foreach (string tag in item.tags)
                        {
                            // Items tagged "starter" count as obtained from the start: the id is
                            // recorded under every one of its tags, e.g. tags starter and fruit
                            // put it in both ObtainedItems["starter"] and ObtainedItems["fruit"],
                            // and the item is marked unlocked.
                            if (!ObtainedItems.ContainsKey(tag))
                            {
                                ObtainedItems[tag] = new List<string>();
                            }
                            if (!ObtainedItems[tag].Contains(item.id))
                            {
                                ObtainedItems[tag].Add(item.id);
                                item.unlocked = true;
                            }
                            else
                            {
                                // If the id is already listed under a tag, the loop stops and this
                                // item's later tags are not processed; since duplicate ids already
                                // threw above, this happens when an item lists the same tag twice.
                                break;
                            }
                        }
                        //end tagsStarter
                    }
                    //end ifTagContainsStarter
                }
                //end items
            }
            //end tabs
        }
    }

    public Dictionary<string, List<Furniture>> __furniture
    {
        set
        {
            // Unlike __items, this adds to the existing collections, so repeated assignments
            // accumulate.
            foreach (KeyValuePair<string, List<Furniture>> pair in value)
            {
                // A category that is already present is skipped whole, so its furniture from a
                // later assignment is neither indexed nor added to the furniture list.
                if (!Furniture.ContainsKey(pair.Key))
                {
                    // ToDictionary throws if two pieces in one category share an id.
                    Furniture[pair.Key] = pair.Value.ToDictionary(x => x.id, x => x);
                    foreach (Furniture f in pair.Value)
                    {
                        furniture.Add(f);
                        // Pieces with a null sort go into the furniture list but are left out of
                        // FurnitureByCategory.
                        if (f.sort != null)
                        {
                            if (!FurnitureByCategory.ContainsKey(f.sort))
                            {
                                FurnitureByCategory[f.sort] = new List<Furniture>();
                            }
                            FurnitureByCategory[f.sort].Add(f);
                        }

                    }
                }
            }
        }
    }

    public List<JSONLevel> __levels
    {
        set
        {
            // Index on levels
            foreach (JSONLevel level in value)
            {
                // Both tables are keyed by level number; a repeated number overwrites the earlier
                // entry.
                AppealLevels[level.level] = new AppealLevel(level);
                ShopLevels[level.level] = new ShopLevel(level);
            }
        }
    }

    public Dictionary<string, Farming> __farming
    {
        set
        {
            // Stored as given; no index is built.
            Farming = value;
        }
    }

    public Dictionary<string, IObjective> __objectives
    {
        set
        {
            objectives = value;
            foreach (KeyValuePair<string, IObjective> obj in objectives)
            {
                // Every value must be an Objective, since the cast throws InvalidCastException
                // otherwise.
                Objective o = (Objective)obj.Value;
                if (o.startevent == string.Empty)
                {
                    continue;
                }
                if (!sortedobjectives.ContainsKey(o.startevent))
                {
                    sortedobjectives[o.startevent] = new Dictionary<string, IObjective>();
                }
                // The indexer replaces an entry with the same key instead of throwing, and
                // sortedobjectives is not cleared, so entries pile up across assignments.
                sortedobjectives[o.startevent][obj.Key] = obj.Value;
            }
        }
    }

    public List<IEvent> __events
    {
        set
        {
            int weightsum = 0;
            List<GameEvent> randomevents = new List<GameEvent>();
            foreach (IEvent evt in value)
            {
                // Every entry is converted and kept in events. IsEvent entries are grouped by
                // start event, IsRandom entries go into the weighted pool, and an entry that is
                // neither stays only in events.
                GameEvent gameevt = evt.AsEvent();
                events.Add(gameevt);
                if (gameevt.IsEvent)
                {
                    if (!sortedevents.ContainsKey(gameevt.startevent))
                    {
                        sortedevents[gameevt.startevent] = new List<GameEvent>();
                    }
                    sortedevents[gameevt.startevent].Add(gameevt);
                }
                else if (gameevt.IsRandom)
                {
                    randomevents.Add(gameevt);
                }
            }
            // Sorted ascending, then each event gets the running total as computedweight: weights
            // 5, 1, 3 sort to 1, 3, 5 and get 1, 4, 9, so the last value equals the sum of all
            // weights.
            randomevents = randomevents.OrderBy(x => x.weight).ToList();
            weightsum = randomevents.Sum(x => x.weight);
            int currentweight = 0;
            foreach (GameEvent evt in randomevents)
            {
                currentweight += evt.weight;
                evt.computedweight = currentweight;
            }
            // Replaces any previous pool, while events and sortedevents keep growing with each
            // assignment.
            weightedevents = randomevents;
        }
    }

    public List<Setup> __setups
    {
        set
        {
            setups = value;
            // Takes the first setup whose id matches the current scenario name; if none matches,
            // width, height and currentsetup keep their previous values.
            foreach (Setup setup in value)
            {
                if (setup.id == GameManager.scenario)
                {
                    width = setup.width;
                    height = setup.height;
                    currentsetup = setup;
                    break;
                }
            }
        }
    }


    public int dayinyear
    {
        // day already counts 1 to 100 within a year, because StartNextDay wraps it.
        get { return day; }
    }

    public Shopkeeper.Season season
    {
        get
        {
            // A year has four 25-day seasons: 1–25 Spring, 26–50 Summer, 51–75 Fall, anything else
            // Winter. Day 37 gives Summer; day 100 becomes 0 after the modulo and falls through to
            // Winter.
            int dayinyear = day % 100;
            if (dayinyear % 100 >= 1 && dayinyear % 100 <= DAYSPERSEASON)
            {
                return Shopkeeper.Season.Spring;
            }
            if (dayinyear >= 26 && dayinyear <= 50)
            {
                return Shopkeeper.Season.Summer;
            }
            if (dayinyear >= 51 && dayinyear <= 75)
            {
                return Shopkeeper.Season.Fall;
            }

            return Shopkeeper.Season.Winter;
        }
    }

    public void Update()
    {

        // Debug builds only: F5 autosaves, F6 runs one day change, and P runs DAYSPERSEASON day
        // changes in a row.
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.F5))
            {
                // Forced save
                App.SaveManager.AutoSave();
            }
            if (Input.GetKeyDown(KeyCode.F6))
            {
                // forced next day
                StartNextDay();
                // Same per-day sequence that the P key repeats: store data, farming, then the
                // "dayend" objective trigger with value 1.
                GameManager.Shop.GetStoreData();
                FarmingManager.ProcessDay();
                ObjectiveManager.HandleTrigger("dayend", 1);
            }
            //start forcedNextSeason
            if (Input.GetKeyDown(KeyCode.P))
            {
                // Force a full season of days
                // start forloop
                for (var i = 0; i < DAYSPERSEASON; i++)
                {
                    StartNextDay();
                    GameManager.Shop.GetStoreData();
                    FarmingManager.ProcessDay();
                    ObjectiveManager.HandleTrigger("dayend", 1);
                }
                // end forloop
            }
            //end forcedNextSeason
        }

        // F4 toggles the UI in every build, outside the debug check.
        if (Input.GetKeyDown(KeyCode.F4))
        {
            GameManager.GameUI.ToggleUI();
        }
        //start gameDayTimer
        if (GameManager.Shop.IsOpen)
        {
            // The day clock runs only while the shop is open; once timeleft reaches zero or below,
            // the shop is switched to Closing, and StartNextDay refills timeleft.
            timeleft -= Time.deltaTime;
            if (timeleft <= 0f)
            {
                GameManager.Shop.SwitchState(Shop.State.Closing);
            }
        }
        //end gameDayTimer
    }

    //start UnlockItem
    public void UnlockItem(string id)
    {
        // Throws KeyNotFoundException for an unknown id; the lookup goes through GameManager.Game
        // rather than this instance.
        Item item = GameManager.Game.Items[id];
        // The item is unlocked at once but reaches ObtainedItems only through the delay queue, and
        // only once GameManager.initdone is true. Unlocks during initialization set the flag
        // without queuing anything.
        if (GameManager.initdone)
        {
            delayobtained.Add(new DelayObtained(id, DAYS_BEFORE_AUTOMATIC_UNLOCK));
        }
        item.unlocked = true;
    }
    //end UnlockItem

    //start UnlockFurniture
    public void UnlockFurniture(string category, string id)
    {
        // Both lookups throw for an unknown category or id.
        GameManager.Game.Furniture[category][id].Unlock();
    }
    //end UnlockFurniture

    //start AddItemToObtained
    public void AddItemToObtained(Item item)
    {
        // Adds the id under each tag, creating lists as needed and skipping tags that already list
        // it, so a second call with the same item changes nothing.
        foreach (string tag in item.tags)
        {
            if (!GameManager.Game.ObtainedItems.ContainsKey(tag))
            {
                GameManager.Game.ObtainedItems[tag] = new List<string>();
            }
            if (!GameManager.Game.ObtainedItems[tag].Contains(item.id))
            {
                GameManager.Game.ObtainedItems[tag].Add(item.id);
            }
        }
    }
    //end AddItemToObtained

    //start SwitchState
    public void SwitchState(Shopkeeper.ViewMode viewmode)
    {
        // Any other view mode leaves state as it is.
        switch (viewmode)
        {
            case Shopkeeper.ViewMode.Play:
                state = State.Move;
                break;
            case Shopkeeper.ViewMode.Edit:
                state = State.Edit;
                break;
        }
    }
    //end SwitchState

    //start StartNextDay
    public void StartNextDay()
    {
        Analytics.ResetDailyStats();
        // Day runs 1 to 100; day 100 plus one wraps, e.g. day 100 of year 1 becomes day 1 of year
        // 2.
        day += 1;
        if (day >= 101)
        {
            day = 1;
            year += 1;
        }
        // Day and timer are updated before the label, season look and event check run, so all of
        // those read the new day.
        timeleft = timeperday;
        GameManager.GameUI.date.UpdateLabel();
        GameManager.SeasonManager.UpdateSeasonAppearance();
        GameManager.Game.EventManager.CheckEvents();
        // Delayed unlocks are counted down once per new day.
        ProcessDelayedObtained();
    }
    //end StartNextDay

    //start ProcessDelayedObtained
    public void ProcessDelayedObtained()
    {
        if (delayobtained.Count == 0)
        {
            return;
        }
        // Walks backwards so RemoveAt does not shift entries not yet visited. An entry queued with
        // 2 goes from 2 to 1, then 1 to 0, and is processed on the third call.
        for (int i = delayobtained.Count - 1; i >= 0; i--)
        {
            if (delayobtained[i].days <= 0)
            {
                // An id that is no longer in Items is dropped without being obtained.
                if (GameManager.Game.Items.ContainsKey(delayobtained[i].id))
                {
                    AddItemToObtained(GameManager.Game.Items[delayobtained[i].id]);
                }
                delayobtained.RemoveAt(i);
            }
            else
            {
                delayobtained[i].days--;
            }
        }
    }
    //end ProcessDelayedObtained

    public static int GetDisplayDay(int day)
    {
        // Day within a 25-day season as a remainder: day 26 gives 1, while day 25 and day 50 give
        // 0.
        return day % DAYSPERSEASON;
    }

    public static Shopkeeper.Season SeasonFromDay(int day)
    {
        // Integer division picks a 25-day block, the modulo wraps every four blocks, and the
        // result is cast to the enum by index: day 24 gives 0, day 25 gives 1, day 60 gives 2.
        return (Shopkeeper.Season)((day / DAYSPERSEASON) % 4);
    }

    //start SkipTutorial
    public void SkipTutorial()
    {
        // Notifications stay off while tutorial objectives are completed and are switched back on
        // afterwards; skiptutorial is true for the whole call.
        skiptutorial = true;
        GameManager.GameUI.ShowNotifications(false);
        foreach (KeyValuePair<string, IObjective> obj in objectives)
        {
            // Every objective must be an Objective for the cast; any objective whose id contains
            // "tutorial" is marked done.
            Objective o = (Objective)obj.Value;
            if (o.id.Contains("tutorial"))
            {
                o.Done();
            }
        }
        // Opens all the player abilities listed here at once.
        GameManager.Player.canAccessRadialMenu = true;
        GameManager.Player.canEditShopLayout = true;
        GameManager.Player.canOrderItems = true;
        GameManager.Player.canOpenShop = true;
        GameManager.Player.canOpenOverview = true;
        GameManager.Player.canCancelFurniturePlacement = true;
        GameManager.Player.canOpenUnlockMenu = true;
        GameManager.GameUI.ShowNotifications(true);
        Analytics.SkipTutorial();
        skiptutorial = false;
    }
    //end SkipTutorial

    //start GetItemIcon
    public Sprite GetItemIcon(string key)
    {
        // Known item ids return their own icon. Other keys fall back to shared icons: "vegetable"
        // is the only named key, and anything else gets the cancel icon.
        if (Items.ContainsKey(key))
        {
            return Items[key].icon;
        }
        switch (key)
        {
            case "vegetable":
                return Shopkeeper.Icon.vegetable;
            default:
                return Shopkeeper.Icon.cancel;
        }
    }
    //end GetItemIcon
}
