/*
 * Wraps the FlurryAnalytics plugin behind static methods that each do nothing while EnableFlurry
 * is false. Non-timed events logged without sendInstantly are kept in a static list and flushed,
 * along with any entries in the error list, by Update every FlurrySendIntervall seconds. Timed
 * events, EndTimedEvent, LogError and user data go straight to the plugin. Because the buffers are
 * static, events are queued even without an instance, but they are flushed only by an active
 * instance's Update or an explicit SendAllCollectedFlurryLogEvents call.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlurryController : MonoBehaviour
{
    // Log Event to Flurry
    public static void LogEvent(string eventId, string[] keyValues, bool timedEvent, bool sendInstantly = false)
    {
        if (!EnableFlurry)
        {
            return;
        }

        if (consoleDebug)
        {
            GuiTextDebug.Debug(Time.time + " | Log the flurry event " + eventId);
        }

        // if the flurry event is a timedEvent
        if (timedEvent)
        {
            // log the flurry event directly
            FlurryAnalytics.Instance().LogTimedEvent(eventId, keyValues);
        }
        else
        {
            // if the event should not be sendInstantly
            if (!sendInstantly)
            {
                // Queued for the next periodic flush. The keyValues array is stored by reference,
                // so a caller changing it before the flush alters what is sent.
                flurryEvents.Add(new FlurryEventData(eventId, keyValues));
            }
            else
            {
                // log the flurry event directly
                FlurryAnalytics.Instance().LogEvent(eventId, keyValues);
            }
        }
    }

    public static void SendAllCollectedFlurryLogEvents()
    {
        if (!EnableFlurry)
        {
            return;
        }

        // The count is taken before sending so it can be compared with the list size afterwards.
        int count = flurryEvents.Count;
        if (count > 0)
        {
            foreach (FlurryEventData fed in flurryEvents)
            {
                FlurryAnalytics.Instance().LogEvent(fed.EventId, fed.KeyValues);
            }
            if (consoleDebug)
            {
                GuiTextDebug.Debug("Send " + count + " collected LogEvents to Flurry!");
            }

            if (flurryEvents.Count != count)
            {
                if (consoleDebug)
                {
                    GuiTextDebug.Debug((flurryEvents.Count - count) + " new LogEvents found after sending!");
                }
                flurryEvents.RemoveRange(0, count - 1);
            }
            else
            {
                if (consoleDebug)
                {
                    GuiTextDebug.Debug("no new LogEvents found after sending!");
                }
                // Every buffered entry was sent, so the whole buffer is emptied.
                flurryEvents.Clear();
            }
        }

        count = flurryErrorLogs.Count;
        if (count > 0)
        {
            foreach (FlurryErrorData fed in flurryErrorLogs)
            {
                FlurryAnalytics.Instance().LogError(fed.ErrorId, fed.Message, fed.errorClass);
            }

            if (flurryErrorLogs.Count != count)
            {
                if (consoleDebug)
                {
                    GuiTextDebug.Debug((flurryErrorLogs.Count - count) + " new LogErrors found after sending!");
                }
                flurryErrorLogs.RemoveRange(0, count - 1);
            }
            else
            {
                if (consoleDebug)
                {
                    GuiTextDebug.Debug("no new LogErrors found after sending!");
                }
                flurryErrorLogs.Clear();
            }
        }
    }

    private void Update()
    {
        // send all collected flurry logs
        timeSinceLastFlurrySend += Time.deltaTime;
        // Time.deltaTime is scaled frame time, so with the 60 second interval a flush happens
        // about once per minute of game time, and a time scale of 0 stops flushing.
        if (timeSinceLastFlurrySend >= FlurrySendIntervall)
        {
            timeSinceLastFlurrySend = 0;
            SendAllCollectedFlurryLogEvents();
        }
    }

    public static void EndTimedEvent(string eventName, string[] keyValues)
    {
        if (!EnableFlurry)
        {
            return;
        }

        FlurryAnalytics.Instance().EndTimedEvent(eventName, keyValues);
    }

    // Sets the user location to Flurry
    public static void SetUserLocation(float latitude, float longitude)
    {
        if (!EnableFlurry)
        {
            return;
        }

        if (consoleDebug)
        {
            GuiTextDebug.Debug("Flurry.SetUserLocation(" + latitude + "," + longitude);
        }

        FlurryAnalytics.Instance().SetUserLocation(latitude, longitude);
    }

    // Sets the user id to Flurry
    public static void SetUserId(string uniqueID)
    {
        if (!EnableFlurry)
        {
            return;
        }

        FlurryAnalytics.Instance().SetUserId(uniqueID);
    }

    public static void LogError(string errorId, string message, string errorClass)
    {
        if (!EnableFlurry)
        {
            return;
        }

        FlurryAnalytics.Instance().LogError(errorId, message, errorClass);
    }

    public static void SetUserGender(bool isFemale)
    {
        if (!EnableFlurry)
        {
            return;
        }

        FlurryAnalytics.Instance().SetUserGender(isFemale);
    }

    public static void SetUserAge(int userAge)
    {
        if (!EnableFlurry)
        {
            return;
        }

        FlurryAnalytics.Instance().SetUserAge(userAge);
    }

    /// <summary>
    /// Holds one buffered non-timed event until the next flush.
    /// </summary>
    private class FlurryEventData
    {
        public string EventId;
        public string[] KeyValues;

        public FlurryEventData(string eventId, string[] keyValues)
        {
            EventId = eventId;
            KeyValues = keyValues;
        }
    }

    private class FlurryErrorData
    {
        public string ErrorId = string.Empty;

        public string Message = string.Empty;

        public string errorClass = string.Empty;
    }

    /// <summary>
    /// Static state shared by every instance; FlurrySendIntervall is in seconds and is compared
    /// against the accumulated timeSinceLastFlurrySend.
    /// </summary>
    private static float timeSinceLastFlurrySend = 0;
    private static bool EnableFlurry = true;
    private static bool consoleDebug = false;
    private static float FlurrySendIntervall = 60;

    /// <summary>
    /// Pending events and error logs, in the order they were added; the flush sends them in that
    /// order.
    /// </summary>
    private static List<FlurryEventData> flurryEvents = new List<FlurryEventData>();
    private static List<FlurryErrorData> flurryErrorLogs = new List<FlurryErrorData>();
}
