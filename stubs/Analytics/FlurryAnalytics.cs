// Stand-in for the Flurry analytics plug-in: calls are accepted, nothing is sent.
using System.Collections.Generic;

public class FlurryAnalytics
{
    static FlurryAnalytics instance;

    public static FlurryAnalytics Instance() { return instance ?? (instance = new FlurryAnalytics()); }

    /// <summary>
    /// The timed flag is ignored too, so no event is timed for EndTimedEvent to end.
    /// </summary>
    public void LogEvent(string eventId, Dictionary<string, string> parameters = null, bool timed = false) { }
    public void LogEvent(string eventId, string[] keyValues) { }
    public void LogTimedEvent(string eventId, Dictionary<string, string> parameters = null) { }
    public void LogTimedEvent(string eventId, string[] keyValues) { }
    public void EndTimedEvent(string eventId, Dictionary<string, string> parameters = null) { }
    public void EndTimedEvent(string eventId, string[] keyValues) { }
    public void LogError(string errorId, string message, string errorClass) { }
    public void SetUserLocation(float latitude, float longitude) { }
    public void SetUserId(string userId) { }
    public void SetUserGender(bool isFemale) { }
    public void SetUserAge(int age) { }
}
