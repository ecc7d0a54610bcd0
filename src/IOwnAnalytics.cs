/*
 * Forwards analytics hooks to ServerCommunicationController.LogActivity, but only while
 * LaunchController's OwnAnalytics flag is on. Each override maps its arguments onto the same six
 * inputs: category, action, values, tags, value label and numeric value. Screens are logged under
 * "Screen". Overloads that take a name join it to the action with a colon. Sales are logged under
 * "Purchase" with their details packed into strings.
 */
using UnityEngine;
using System;

public class IOwnAnalytics : IBaseAnalytics
{
    protected override void OnScreenChanged(string screenTitle, string[] eventValues, bool isStartScreen)
    {
        if (LaunchController.Instance.AnalyticTools.OwnAnalytics)
        {
            // The screen title becomes the action, with no tags, an empty label and value 0.
            ServerCommunicationController.Instance.LogActivity("Screen", screenTitle, eventValues, null, string.Empty, 0);
        }
    }

    protected override void OnEventRaised (string eventCategory, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (LaunchController.Instance.AnalyticTools.OwnAnalytics)
        {
            ServerCommunicationController.Instance.LogActivity(eventCategory, eventAction, eventValues, eventTags, string.Empty, 0);
        }
    }

    protected override void OnEventRaised(string eventCategory, string eventName, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (LaunchController.Instance.AnalyticTools.OwnAnalytics)
        {
            // Name and action are joined with a colon, e.g. "Level" and "Start" become
            // "Level:Start".
            ServerCommunicationController.Instance.LogActivity(eventCategory, eventName + ":" + eventAction, eventValues, eventTags, string.Empty, 0);
        }
    }

    protected override void OnEventRaised(string eventCategory, string eventName, string eventAction, string eventValueLabel, int eventValue, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (LaunchController.Instance.AnalyticTools.OwnAnalytics)
        {
            // This is the only overload that passes a value label and numeric value through.
            ServerCommunicationController.Instance.LogActivity(eventCategory, eventName + ":" + eventAction, eventValues, eventTags, eventValueLabel, eventValue);
        }
    }

    protected override void OnEventStopped(string eventCategory, string eventName, string eventAction, DateTime started, string[] eventValues)
    {
        if (LaunchController.Instance.AnalyticTools.OwnAnalytics)
        {
            // Logged with eventName as the action and without tags.
            ServerCommunicationController.Instance.LogActivity(eventCategory, eventName, eventValues, null, string.Empty, 0);
        }
    }

    protected override void OnSaleRaised(string transactionOriginID, string saleCategory, string itemName, int itemPrice, string itemCurrency, bool wasPromotion, string iabCategory)
    {
        if (LaunchController.Instance.AnalyticTools.OwnAnalytics)
        {
            // Sale details become "Key:value" strings, e.g. "ItemPrice:100" and "Promotion:True".
            string[] values = new string[4]{
		        "ItemName:" + itemName,
		        "ItemPrice:" + itemPrice,
		        "ItemCurrency:" + itemCurrency,
		        "Promotion:" + wasPromotion };
            // The sale category becomes the action under the "Purchase" category.
            ServerCommunicationController.Instance.LogActivity("Purchase", saleCategory, values, null, string.Empty, 0);
        }
    }
}
