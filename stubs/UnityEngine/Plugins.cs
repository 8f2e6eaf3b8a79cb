// Stand-in for small plug-ins: the Discord rich-presence wrapper (DiscordRpc, no native library: it only notes the presence),
// the Google-sheet connector (CloudConnectorCore), and the namespaces UniRx, StOpenNS, GG.Infrastructure.Utils.Swipe
// that the game imports without using a type from them.
using System.Collections.Generic;
using UnityEngine.Events;

public static class DiscordRpc
{
    public struct EventHandlers { }

    public class RichPresence
    {
        public string state;
        public string details;
        public string largeImageKey;
    }

    static string applicationId;

    public static void Initialize(string applicationId, ref EventHandlers handlers, bool autoRegister, string optionalSteamId)
    {
        DiscordRpc.applicationId = applicationId;
    }

    public static void UpdatePresence(RichPresence presence)
    {
        if (applicationId == null) return;
        System.Console.WriteLine($"[Discord] {presence.details} {presence.state}".TrimEnd());
    }

    public static void Shutdown() { applicationId = null; }
}

public static class CloudConnectorCore
{
    public enum QueryType { getObjects, getTable, getAllTables }

    public class CallBackEventProcessed : UnityEvent<QueryType, List<string>, List<string>> { }

    public static CallBackEventProcessed processedResponseCallback = new CallBackEventProcessed();
}

namespace UniRx
{
    internal static class UniRxStandIn { }
}

namespace StOpenNS
{
    internal static class StOpenStandIn { }
}

namespace GG.Infrastructure.Utils.Swipe
{
    internal static class SwipeStandIn { }
}
