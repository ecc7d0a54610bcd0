/*
 * Base component that attaches one handler per Analytics event while enabled and removes them all
 * when disabled. Its virtual handlers are empty, so subclasses override only what their service
 * needs. The three OnEventRaised overloads share a name, so each event subscription picks the
 * overload whose parameters match its delegate.
 */
using System;
using UnityEngine;

public class IBaseAnalytics : MonoBehaviour
{
    /// <summary>
    /// Pairs with the removals in OnDisable. A disabled component stops receiving events, and
    /// enabling it again subscribes once more without stacking handlers.
    /// </summary>
    void OnEnable()
    {
        Analytics.OnScreenChanged += OnScreenChanged;
        Analytics.OnEventRaised += OnEventRaised;
        Analytics.OnSimpleEventRaised += OnEventRaised;
        Analytics.OnAdvancedEventRaised += OnEventRaised;
        Analytics.OnEventStarted += OnEventStarted;
        Analytics.OnEventStopped += OnEventStopped;
        Analytics.OnExceptionRaised += OnExceptionRaised;
        Analytics.OnSaleRaised += OnSaleRaised;
    }

    void OnDisable()
    {
        Analytics.OnScreenChanged -= OnScreenChanged;
        Analytics.OnEventRaised -= OnEventRaised;
        Analytics.OnSimpleEventRaised -= OnEventRaised;
        Analytics.OnAdvancedEventRaised -= OnEventRaised;
        Analytics.OnEventStarted -= OnEventStarted;
        Analytics.OnEventStopped -= OnEventStopped;
        Analytics.OnExceptionRaised -= OnExceptionRaised;
        Analytics.OnSaleRaised -= OnSaleRaised;
    }

    protected virtual void OnScreenChanged(string screenTitle, string[] eventValues, bool isStartScreen)
    {
    }

    /// <summary>
    /// Handler for OnSimpleEventRaised, the two-part event with no name.
    /// </summary>
    protected virtual void OnEventRaised(string eventCategory, string eventActions, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTag = null)
    {
    }

    protected virtual void OnEventRaised(string eventCategory, string eventName, string eventAction, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
    }

    /// <summary>
    /// Handler for OnAdvancedEventRaised. Subclasses that do not override it ignore labelled
    /// events.
    /// </summary>
    protected virtual void OnEventRaised(string eventCategory, string eventName, string eventAction, string eventValueLabel, int eventValue, string[] eventValues = null, bool notGameAnalytics = false, string[] eventTags = null)
    {
    }

    protected virtual void OnEventStarted(string eventCategory, string eventName, string eventAction, string[] eventValues)
    {
    }

    protected virtual void OnEventStopped(string eventCategory, string eventName, string eventAction, DateTime started, string[] eventValues)
    {
    }

    protected virtual void OnExceptionRaised(string exceptionType, string exceptionDescription, bool isFatal)
    {
    }

    protected virtual void OnSaleRaised(string transactionOriginID, string saleCategory, string itemName, int itemPrice, string itemCurrency, bool wasPromotion, string iabCategory)
    {
    }
}
