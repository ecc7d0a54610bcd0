/*
 * Sends screens and events to GameAnalytics as design events. Each event id is the colon-joined
 * parts plus any extra values, and the numeric value is the current level, or -1 when no
 * LevelController exists. No LaunchController flag is checked; only notGameAnalytics on raised
 * events holds one back. Labelled events, exceptions and sales are not sent.
 */
using System;
using UnityEngine;
using GameAnalyticsSDK;

public class IGameAnalytics : IBaseAnalytics
{
    /// <summary>
    /// Puts a colon before each value, so ["a", "b"] gives ":a:b", and null or empty gives an empty
    /// string.
    /// </summary>
    string ConcatEventValues(string[] eventValues)
    {
        string output = string.Empty;
        if (eventValues == null)
        {
            return output;
        }

        foreach (var val in eventValues)
        {
            output += ":" + val;
        }

        return output;
    }

    protected override void OnScreenChanged(string screenTitle, string[] eventValues, bool isStartScreen)
    {
        int level = -1;
        if (LevelController.Instance)
        {
            level = LevelController.Instance.GetCurrentLevel();
        }

        GameAnalytics.NewDesignEvent(screenTitle + ConcatEventValues(eventValues), level);
    }

    /// <summary>
    /// This overload leaves eventName out of the id, giving category:action followed by the values.
    /// </summary>
    protected override void OnEventRaised(string eventCategory, string eventName, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
        if (!notGameAnalytics)
        {
            int level = -1;
            if (LevelController.Instance)
            {
                level = LevelController.Instance.GetCurrentLevel();
            }
            GameAnalytics.NewDesignEvent(eventCategory + ":" + eventAction + ConcatEventValues(eventValues), level);
        }
    }

    protected override void OnEventRaised(string eventCategory, string eventActions, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTag = null)
    {
        if (!notGameAnalytics)
        {
            int level = -1;
            if (LevelController.Instance)
            {
                level = LevelController.Instance.GetCurrentLevel();
            }
            GameAnalytics.NewDesignEvent(eventCategory + ":" + eventActions + ConcatEventValues(eventValues), level);
        }
    }

    protected override void OnEventStarted(string eventCategory, string eventName, string eventAction, string[] eventValues)
    {
        int level = -1;
        if (LevelController.Instance)
        {
            level = LevelController.Instance.GetCurrentLevel();
        }
        // Start and stop send the same id shape, so only eventAction and the values tell them
        // apart.
        GameAnalytics.NewDesignEvent(eventCategory + ":" + eventName + ":" + eventAction + ConcatEventValues(eventValues), level);
    }

    protected override void OnEventStopped(string eventCategory, string eventName, string eventAction, DateTime started, string[] eventValues)
    {
        int level = -1;
        if (LevelController.Instance)
        {
            level = LevelController.Instance.GetCurrentLevel();
        }
        GameAnalytics.NewDesignEvent(eventCategory + ":" + eventName + ":" + eventAction + ConcatEventValues(eventValues), level);
    }

    protected override void OnSaleRaised(string transactionOriginID, string saleCategory, string itemName, int itemPrice, string itemCurrency, bool wasPromotion, string iabCategory)
    {
    }
}
