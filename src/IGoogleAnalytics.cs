/*
 * Reports Analytics events to Google Analytics through the assigned GoogleAnalyticsV3 component
 * while the GoogleAnalytics tool flag is on. Extra values are joined with semicolons and added to
 * the event action after a colon; tags are not passed on. Timed events are reported only when they
 * stop, as a timing in whole seconds. Each sale is logged as one item with quantity 1.
 */
using System;
using UnityEngine;

public class IGoogleAnalytics : IBaseAnalytics
{
    /// <summary>
    /// Must be assigned before the component receives events, since every handler calls through it.
    /// </summary>
    public GoogleAnalyticsV3 GoogleAnalytics;

    protected override void OnScreenChanged(string screenTitle, string[] eventValues, bool isStartScreen)
    {
        if (LaunchController.Instance.AnalyticTools.GoogleAnalytics)
        {
            // A start screen opens a session before the screen is logged.
            if (isStartScreen)
            {
                GoogleAnalytics.StartSession();
            }
            var mergedValues = BuildExtraData(eventValues);

            // When values exist they replace the title as the screen name; for example ["Shop"]
            // logs "Shop;".
            if (!string.IsNullOrEmpty(mergedValues))
            {
                GoogleAnalytics.LogScreen(mergedValues);
            }
            else
            {
                GoogleAnalytics.LogScreen(screenTitle);
            }
        }
    }

    protected override void OnEventRaised(string eventCategory, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (LaunchController.Instance.AnalyticTools.GoogleAnalytics)
        {
            var mergedValues = BuildExtraData(eventValues);

            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(eventCategory).SetEventAction(eventAction + ":" + mergedValues));
        }
    }

    protected override void OnEventRaised(string eventCategory, string eventName, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (LaunchController.Instance.AnalyticTools.GoogleAnalytics)
        {
            var mergedValues = BuildExtraData(eventValues);

            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(eventCategory).SetEventAction(eventAction + ":" + mergedValues));
        }
    }

    protected override void OnEventRaised(string eventCategory, string eventName, string eventAction, string eventValueLabel, int eventValue, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (LaunchController.Instance.AnalyticTools.GoogleAnalytics)
        {
            var mergedValues = BuildExtraData(eventValues);

            // Only this overload sends eventName, joined into the category, along with the label
            // and the value.
            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(eventCategory + ":" + eventName).SetEventAction(eventAction + ":" + mergedValues).SetEventLabel(eventValueLabel).SetEventValue(eventValue));
        }
    }

    protected override void OnEventStopped(string eventCategory, string eventName, string eventAction, DateTime started, string[] eventValues)
    {
        if (LaunchController.Instance.AnalyticTools.GoogleAnalytics)
        {
            // The cast truncates toward zero, so 12.9 seconds is reported as 12.
            int seconds = (int)DateTime.Now.Subtract(started).TotalSeconds;

            GoogleAnalytics.LogTiming(eventCategory, (long)seconds, eventName, eventAction);
        }
    }

    protected override void OnExceptionRaised(string exceptionType, string exceptionDescription, bool isFatal)
    {
        if (LaunchController.Instance.AnalyticTools.GoogleAnalytics)
        {
            GoogleAnalytics.LogException(exceptionDescription, isFatal);
        }
    }

    protected override void OnSaleRaised(string transactionOriginID, string saleCategory, string itemName, int itemPrice, string itemCurrency, bool wasPromotion, string iabCategory)
    {
        if (LaunchController.Instance.AnalyticTools.GoogleAnalytics)
        {
            GoogleAnalytics.LogItem(transactionOriginID, saleCategory, itemName, iabCategory, (double)itemPrice, 1);
        }
    }

    /// <summary>
    /// Adds each value and tag followed by a semicolon, and removes the final semicolon only when a
    /// tags array is given. So ["a", "b"] alone gives "a;b;", and null gives an empty string, which
    /// makes an action such as "Open:".
    /// </summary>
    string BuildExtraData(string[] eventValues, string[] eventTags = null)
    {
        string mergedValues = string.Empty;
        if (eventValues != null)
        {
            foreach (var val in eventValues)
            {
                mergedValues += val + ";";
            }
        }
        if (eventTags != null)
        {
            foreach (var tag in eventTags)
            {
                mergedValues += tag + ";";
            }
            mergedValues = mergedValues.Substring(0, mergedValues.Length - 1);
        }
        return mergedValues;
    }
}
