// Stand-in for the GameAnalytics plug-in (GameAnalyticsSDK.GameAnalytics): calls are accepted, nothing is sent.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue) { }
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) { }
    }
}
