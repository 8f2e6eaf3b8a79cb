using System.Collections.Generic;

// Keeps the best value reached per achievement key and reports progress to the platform
public class AchievementManager
{
    static Dictionary<string, int> best = new Dictionary<string, int>();

    public AchievementManager()
    {
    }

    public static void CheckAchievement(string key, int value)
    {
        if (best.TryGetValue(key, out int had) && had >= value) return;
        best[key] = value;
        PlatformAchievements.Report(key, value);
    }
}
