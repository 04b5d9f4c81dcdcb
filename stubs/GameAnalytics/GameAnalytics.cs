// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics). No analytics service: events
// are sent nowhere.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName) { }
        public static void NewDesignEvent(string eventName, float eventValue) { }
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) { }
    }
}
