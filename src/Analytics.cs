/*
 * Keeps three counters keyed by name: totals and today's values, both fed by TrackStat, and a
 * count of each analytics event, which is also logged. Totals can be replaced as a whole, daily
 * values are cleared with ResetDailyStats.
 */
using System.Collections.Generic;
using UnityEngine;

// Play statistics: totals (saved with the shop), today's stats and a count per analytics event
public static class Analytics
{
    static Dictionary<string, int> _totalstats = new Dictionary<string, int>();
    public static Dictionary<string, int> dailystats = new Dictionary<string, int>();
    public static Dictionary<string, int> events = new Dictionary<string, int>();

    public static Dictionary<string, int> totalstats
    {
        get { return _totalstats; }
        // Assigning null, such as from a save without totals, gives an empty dictionary instead.
        set { _totalstats = value ?? new Dictionary<string, int>(); }
    }

    public static void TrackStat(string key, int value)
    {
        // The same amount goes to the total and to today, so the daily value is the part of the
        // total gained since the last reset.
        Add(totalstats, key, value);
        Add(dailystats, key, value);
    }

    public static void ResetDailyStats()
    {
        dailystats.Clear();
    }

    public static void ScreenVisit(string screen) { Event("screen_" + screen); }
    public static void LevelUp(string level) { Event("levelup", level); }
    public static void DayStart() { Event("daystart", GameManager.Game.day.ToString()); }
    public static void DayEnd() { Event("dayend", GameManager.Game.day.ToString()); }
    public static void ShopLoaded() { Event("shoploaded"); }
    public static void SkipTutorial() { Event("skiptutorial"); }
    public static void ObjectiveStarted(string id) { Event("objectivestarted", id); }
    public static void ObjectiveEnded(string id) { Event("objectiveended", id); }
    public static void UnlockedItem(string id) { Event("unlockeditem", id); }

    static void Event(string name, string detail = null)
    {
        // Each call counts once under its name; the detail only reaches the log line.
        Add(events, name, 1);
        Debug.Log("[Analytics] " + name + (detail != null ? " " + detail : string.Empty));
    }

    static void Add(Dictionary<string, int> stats, string key, int value)
    {
        // A key not seen yet starts at value, so 5 then 3 gives 8.
        stats[key] = stats.TryGetValue(key, out int had) ? had + value : value;
    }
}
