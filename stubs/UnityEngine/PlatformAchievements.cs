// Stand-in for the platform's achievement service (e.g. a store's stats/achievements API): records only.
using System.Collections.Generic;

public static class PlatformAchievements
{
    public static readonly Dictionary<string, int> reported = new Dictionary<string, int>();

    public static void Report(string key, int value)
    {
        reported[key] = value;
    }
}
