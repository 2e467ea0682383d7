/*
 * Sends the game's analytics events through the Spil SDK.
 */
public static class AnalyticsManager
{
    public static void LogEvent(EventCategory category, EventAction action, string label)
    {
        SpilGames.Unity.Spil.Instance.SendCustomEvent(category + "_" + action, label);
    }
}
