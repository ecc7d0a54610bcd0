/*
 * Acts as a static hub that passes game analytics calls to subscribers through static events. Each
 * Log method first writes a debug line when IsDebug is set. It then raises its matching event only
 * if at least one handler is attached and the device reports some network reachability; otherwise
 * the call is dropped, not queued. Subscribers attach when they are enabled, so calls made before
 * that reach nobody. Instance is set in Awake, so the last copy to wake up wins.
 */
using System;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened component; the static Log methods do not read it.
    /// </summary>
    public static Analytics Instance;
    /// <summary>
    /// Controls only the debug log lines; events are raised whether or not it is set.
    /// </summary>
    public static bool IsDebug;

    public int StartCoins, SpentCoins, StartKarma, SpentKarma;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Forwards a screen view. isStartScreen is passed through so a subscriber can open a session,
    /// as IGoogleAnalytics does. A null eventValues stays null here, and each subscriber supplies
    /// its own default.
    /// </summary>
    public static void LogScreen(string screen, string[] eventValues = null, bool isStartScreen = false)
    {
        if (IsDebug)
        {
            DebugController.Log("Analytics: LogScreen " + screen);
        }

        // Checking for subscribers first avoids invoking a null event. The reachability check
        // means screen views made while offline are lost rather than deferred.
        if (OnScreenChanged != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            OnScreenChanged(screen, eventValues, isStartScreen);
        }
    }

    /// <summary>
    /// Three-part event with category, name and action. notGameAnalytics keeps the event out of the
    /// GameAnalytics subscriber, while other subscribers still receive it.
    /// </summary>
    public static void LogEvent(string eventCategory, string eventName, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (IsDebug)
        {
            DebugController.Log("Analytics: LogEvent " + eventCategory + " " + eventName + " " + eventAction);
        }

        if (OnEventRaised != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            OnEventRaised(eventCategory, eventName, eventAction, eventValues, notGameAnalytics, eventTags);
        }
    }

    /// <summary>
    /// Chosen when the call starts with only two strings. For example LogEvent("Shop", "Open")
    /// raises OnSimpleEventRaised, while LogEvent("Shop", "Item", "Open") raises OnEventRaised.
    /// </summary>
    public static void LogEvent(string eventCategory, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (IsDebug)
        {
            DebugController.Log("Analytics: LogEvent " + eventCategory + " " + eventAction);
        }

        if (OnSimpleEventRaised != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            OnSimpleEventRaised(eventCategory, eventAction, eventValues, notGameAnalytics, eventTags);
        }
    }

    /// <summary>
    /// Adds a labelled integer value that each subscriber uses its own way. Flurry appends
    /// "label:value" to its parameter list, and Google Analytics sets the event label and value.
    /// </summary>
    public static void LogEvent(string eventCategory, string eventName, string eventAction, string eventValueLabel, int eventValue, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (IsDebug)
        {
            DebugController.Log("Analytics: LogEvent " + eventCategory + " " + eventName + " " + eventAction);
        }

        if (OnAdvancedEventRaised != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            OnAdvancedEventRaised(eventCategory, eventName, eventAction, eventValueLabel, eventValue, eventValues, notGameAnalytics, eventTags);
        }
    }

    /// <summary>
    /// Marks the start of a timed event. The caller must keep the start time and pass it to
    /// LogStopEvent, since nothing here records it.
    /// </summary>
    public static void LogStartEvent(string eventCategory, string eventName, string eventAction, string[] eventValues = null)
    {
        if (IsDebug)
        {
            DebugController.Log("Analytics: LogStartEvent " + eventCategory + " " + eventName + " " + eventAction);
        }

        if (OnEventStarted != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            OnEventStarted(eventCategory, eventName, eventAction, eventValues);
        }
    }

    /// <summary>
    /// started is forwarded unchanged. IGoogleAnalytics subtracts it from DateTime.Now, so it
    /// should be a local time from the same clock.
    /// </summary>
    public static void LogStopEvent(string eventCategory, string eventName, string eventAction, DateTime started, string[] eventValues = null)
    {
        if (IsDebug)
        {
            DebugController.Log("Analytics: LogStopEvent " + eventCategory + " " + eventName + " " + eventAction);
        }

        if (OnEventStopped != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            OnEventStopped(eventCategory, eventName, eventAction, started, eventValues);
        }
    }

    /// <summary>
    /// Debug output goes through Debug.LogError, so it shows as an error in the console even for
    /// non-fatal reports.
    /// </summary>
    public static void LogError(string exceptionType, string exceptionDescription, bool isFatal)
    {
        if (IsDebug)
        {
            Debug.LogError("Analytics: LogError " + exceptionType + " " + exceptionDescription + " " + isFatal);
        }

        if (OnExceptionRaised != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            OnExceptionRaised(exceptionType, exceptionDescription, isFatal);
        }
    }

    /// <summary>
    /// itemPrice is an integer whose unit is left to subscribers. When omitted, currency defaults
    /// to EUR and iabCategory to an empty string.
    /// </summary>
    public static void LogSale(string transactionOriginID, string saleCategory, string itemName, int itemPrice, string itemCurrency = "EUR", bool wasPromotion = false, string iabCategory = "")
    {
        if (IsDebug)
        {
            Debug.LogError("Analytics: LogSale " + transactionOriginID + " " + saleCategory + " " + itemName + " " + itemPrice + " " + itemCurrency + " " + wasPromotion + " " + iabCategory);
        }

        if (OnSaleRaised != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            OnSaleRaised(transactionOriginID, saleCategory, itemName, itemPrice, itemCurrency, wasPromotion, iabCategory);
        }
    }

    /// <summary>
    /// Screen changed event.
    /// </summary>
    /// <param name="screen">Screen category.</param>
    /// <param name="isStartScreen">Start screen.</param>
    public delegate void ScreenChangedAction(string screen, string[] eventValues, bool isStartScreen);

    /// <summary>
    /// Handlers run synchronously inside LogScreen. An exception thrown by one handler stops the
    /// handlers after it.
    /// </summary>
    public static event ScreenChangedAction OnScreenChanged;

    /// <summary>
    /// Event raised event.
    /// </summary>
    /// <param name="eventCategory">Event category.</param>
    /// <param name="eventName">Event name.</param>
    /// <param name="eventAction">Event action.</param>
    /// <param name="eventValues">Event values.</param>
    public delegate void EventRaisedAction(string eventCategory, string eventName, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null);

    public static event EventRaisedAction OnEventRaised;

    /// <summary>
    /// Simple event raised event.
    /// </summary>
    /// <param name="eventCategory">Event category.</param>
    /// <param name="eventAction">Event action.</param>
    /// <param name="eventValues">Event values.</param>
    public delegate void SimpleEventRaisedAction(string eventCategory, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null);

    /// <summary>
    /// IBaseAnalytics binds this event to its two-string OnEventRaised overload by signature.
    /// </summary>
    public static event SimpleEventRaisedAction OnSimpleEventRaised;

    /// <summary>
    /// Advanced event raised event.
    /// </summary>
    /// <param name="eventCategory">Event category.</param>
    /// <param name="eventName">Event name.</param>
    /// <param name="eventAction">Event action.</param>
    /// <param name="eventValueLabel">Event value label.</param>
    /// <param name="eventValue">Event value.</param>
    public delegate void AdvancedEventRaisedAction(string eventCategory, string eventName, string eventAction, string eventValueLabel, int eventValue, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null);

    /// <summary>
    /// Bound to the OnEventRaised overload that takes a label and an int value.
    /// </summary>
    public static event AdvancedEventRaisedAction OnAdvancedEventRaised;

    /// <summary>
    /// Event started event.
    /// </summary>
    /// <param name="eventCategory">Event category.</param>
    /// <param name="eventName">Event name.</param>
    /// <param name="eventAction">Event action.</param>
    public delegate void EventStartedAction(string eventCategory, string eventName, string eventAction, string[] eventValues);

    public static event EventStartedAction OnEventStarted;

    /// <summary>
    /// Event stopped action.
    /// </summary>
    /// <param name="eventCategory">Event category.</param>
    /// <param name="eventName">Event name.</param>
    /// <param name="eventAction">Event action.</param>
    /// <param name="started">Event started time.</param>
    public delegate void EventStoppedAction(string eventCategory, string eventName, string eventAction, DateTime started, string[] eventValues);

    public static event EventStoppedAction OnEventStopped;

    /// <summary>
    /// Exception raised event.
    /// </summary>
    /// <param name="exceptionType">Exception type.</param>
    /// <param name="exceptionDescription">Exception description.</param>
    /// <param name="isFatal">If set to <c>true</c> is fatal.</param>
    public delegate void ExceptionRaisedAction(string exceptionType, string exceptionDescription, bool isFatal);

    public static event ExceptionRaisedAction OnExceptionRaised;

    /// <summary>
    /// Event sale action.
    /// </summary>
    /// <param name="transactionID">Transaction ID.</param>
    /// <param name="saleCategory">Sale category.</param>
    /// <param name="itemName">Item name.</param>
    /// <param name="itemPrice">Item price.</param>
    /// <param name="itemCurrency">Item currency.</param>
    /// <param name="wasPromotion">Was promotion.</param>
    /// <param name="iabCategory"> Google SKU SubType.</param>
    public delegate void EventSaleAction(string transactionID, string saleCategory, string itemName, int itemPrice, string itemCurrency, bool wasPromotion = false, string iabCategory = "");

    /// <summary>
    /// Received by the IBaseAnalytics subclasses and also by IAdjustIO, which subscribes on its
    /// own.
    /// </summary>
    public static event EventSaleAction OnSaleRaised;
}
