// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics). Sends nothing: each event is
// recorded in Events.
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
    public class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void NewDesignEvent(string eventName) => Events.Add("design:" + eventName);

        public static void NewDesignEvent(string eventName, float eventValue) =>
            Events.Add("design:" + eventName + ":" + eventValue.ToString(CultureInfo.InvariantCulture));

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) =>
            Events.Add("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType);
    }
}
