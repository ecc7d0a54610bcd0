/*
 * Sends each Analytics event to Flurry while the Flurry tool flag is on, joining category, name
 * and action with colons into one event name. Extra values go as a string array that is never
 * empty: a missing list becomes the single entry " : ". The last two LogEvent arguments are false,
 * true for plain events and true, true for started events. Started events pair with EndTimedEvent
 * under the same category:name key.
 */
using System;
using System.Collections.Generic;

public class IFlurryAnalytics : IBaseAnalytics
{
    protected override void OnScreenChanged(string screenTitle, string[] eventValues, bool isStartScreen)
    {
        if (LaunchController.Instance.AnalyticTools.Flurry)
        {
            // Puts in a placeholder entry so Flurry always gets a non-empty array.
            if (eventValues == null)
            {
                eventValues = new string[] { " : " };
            }
            FlurryController.LogEvent(screenTitle, eventValues, false, true);
        }
    }

    /// <summary>
    /// For the two-part event the name is category:action, for example "Shop:Open".
    /// </summary>
    protected override void OnEventRaised(string eventCategory, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (LaunchController.Instance.AnalyticTools.Flurry)
        {
            var mergedValues = BuildExtraData(eventValues, eventTags);

            FlurryController.LogEvent(eventCategory + ":" + eventAction, mergedValues, false, true);
        }
    }

    protected override void OnEventRaised(string eventCategory, string eventName, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (LaunchController.Instance.AnalyticTools.Flurry)
        {
            var mergedValues = BuildExtraData(eventValues, eventTags);

            FlurryController.LogEvent(eventCategory + ":" + eventName + ":" + eventAction, mergedValues, false, true);
        }
    }

    protected override void OnEventRaised(string eventCategory, string eventName, string eventAction, string eventValueLabel, int eventValue, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (LaunchController.Instance.AnalyticTools.Flurry)
        {
            var mergedValues = BuildExtraData(eventValues, eventTags, eventValueLabel, eventValue);

            FlurryController.LogEvent(eventCategory + ":" + eventName + ":" + eventAction, mergedValues, false, true);
        }
    }

    protected override void OnEventStarted(string eventCategory, string eventName, string eventAction, string[] eventValues)
    {
        if (LaunchController.Instance.AnalyticTools.Flurry)
        {
            if (eventValues == null)
            {
                eventValues = new string[] { " : " };
            }
            // The action is left out of the key, so EndTimedEvent in OnEventStopped, which also
            // uses category:name, matches it whatever the action.
            FlurryController.LogEvent(eventCategory + ":" + eventName, eventValues, true, true);
        }
    }

    protected override void OnEventStopped(string eventCategory, string eventName, string eventAction, DateTime started, string[] eventValues)
    {
        if (LaunchController.Instance.AnalyticTools.Flurry)
        {
            if (eventValues == null)
            {
                eventValues = new string[] { " : " };
            }
            FlurryController.EndTimedEvent(eventCategory + ":" + eventName, eventValues);
        }
    }

    protected override void OnExceptionRaised(string exceptionType, string exceptionDescription, bool isFatal)
    {
        if (LaunchController.Instance.AnalyticTools.Flurry)
        {
            // isFatal becomes the text Fatal or NonFatal for the third argument.
            FlurryController.LogError(exceptionType, exceptionDescription, (isFatal ? "Fatal" : "NonFatal"));
        }
    }

    protected override void OnSaleRaised(string transactionOriginID, string saleCategory, string itemName, int itemPrice, string itemCurrency, bool wasPromotion, string iabCategory)
    {
        if (LaunchController.Instance.AnalyticTools.Flurry)
        {
            // Each field is sent as a label:value string, for example ItemPrice:100, under the
            // event name saleCategory:purchased.
            string[] extraData = {
                "TransactionID:" + transactionOriginID,
                "ItemName:" + itemName,
                "ItemPrice:" + itemPrice,
                "ItemCurrency:" + itemCurrency,
                "Promotion:" + wasPromotion
            };

            FlurryController.LogEvent(saleCategory + ":purchased", extraData, false, true);
        }
    }

    /// <summary>
    /// Merges values, then tags, into one array, adding label:value to the values when a label is
    /// given. For values ["a:1"], tags ["t"], label Coins and value 5 it returns ["a:1", "Coins:5",
    /// "t"]. With no values, tags or label it returns [" : "].
    /// </summary>
    string[] BuildExtraData(string[] eventValues, string[] eventTags, string eventValueLabel = "", int eventValue = 0)
    {
        if (eventValues == null)
        {
            eventValues = new string[0];
        }
        if (eventTags == null)
        {
            eventTags = new string[0];
        }

        if (!string.IsNullOrEmpty(eventValueLabel))
        {
            eventValues = new List<string>(eventValues) { (eventValueLabel + ":" + eventValue) }.ToArray();
        }

        var mergedValues = new string[eventValues.Length + eventTags.Length];
        eventValues.CopyTo(mergedValues, 0);
        eventTags.CopyTo(mergedValues, eventValues.Length);

        if (mergedValues.Length < 1)
        {
            mergedValues = new string[] { " : " };
        }

        return mergedValues;
    }
}
