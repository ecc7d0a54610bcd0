// Stand-in for the Google Analytics v3 plug-in (GoogleAnalyticsV3, EventHitBuilder): calls are accepted, nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession() { }
    public void LogScreen(string title) { }
    public void LogEvent(EventHitBuilder builder) { }
    public void LogTiming(string category, long interval, string name, string label) { }
    public void LogException(string description, bool isFatal) { }
    public void LogItem(string transactionId, string name, string sku, string category, double price, long quantity) { }
}

public class EventHitBuilder
{
    /// <summary>
    /// Each setter drops its value, whereas the library's builder keeps it for the hit.
    /// </summary>
    public EventHitBuilder SetEventCategory(string category) { return this; }
    public EventHitBuilder SetEventAction(string action) { return this; }
    public EventHitBuilder SetEventLabel(string label) { return this; }
    public EventHitBuilder SetEventValue(long value) { return this; }
}
