// Stand-in for the Etcetera plug-in's Android part (EtceteraAndroid, EtceteraAndroidManager): a dialog stays shown (Alert) until one of
// its buttons answers it (AnswerAlert: the host's look shows it, a tap answers it); notifications are kept in a list and logged.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
    public class Notification
    {
        public int Id;
        public long SecondsFromNow;
        public string Title, Subtitle, TickerText, ExtraData;
    }

    // The scheduled local notifications; the id is the request code, so a new one with the same
    // code replaces the old.
    public static readonly List<Notification> ScheduledNotifications = new List<Notification>();

    // The native dialog on the screen: its title, message and buttons; null when none is shown.
    public static string[] Alert { get; private set; }

    public static void showAlert(string title, string message, string positiveButton, string negativeButton = null)
    {
        Alert = negativeButton == null ? new[] { title, message, positiveButton } : new[] { title, message, positiveButton, negativeButton };
    }

    // A tap on one of the shown dialog's buttons closes it and tells the game which one.
    public static bool AnswerAlert(string button)
    {
        if (Alert == null || Array.IndexOf(Alert, button, 2) < 0) return false;
        Alert = null;
        EtceteraAndroidManager.RaiseAlertButtonClicked(button);
        return true;
    }

    public static void showProgressDialog(string title, string message) { }
    public static void hideProgressDialog() { }
    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
    {
        UnityEngine.Debug.Log("Email composer: to " + toAddress + ", subject " + subject + ", attachment " + attachmentFilePath);
    }
    public static void openReviewPageInPlayStore(bool useAmazonAppStore) { UnityEngine.Debug.Log("Store page opened"); }
    public static void shareImageWithNativeShareIntent(string pathToImage, string chooserText) { }
    public static bool saveImageToGallery(string pathToPhoto, string title) { return true; }

    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
    {
        cancelNotification(requestCode);
        ScheduledNotifications.Add(new Notification { Id = requestCode, SecondsFromNow = secondsFromNow, Title = title, Subtitle = subtitle, TickerText = tickerText, ExtraData = extraData });
        UnityEngine.Debug.Log("Notification " + requestCode + " scheduled in " + secondsFromNow + " s (" + DateTime.Now.AddSeconds(secondsFromNow).ToString("yyyy-MM-dd HH:mm") + "): " + title + " | " + subtitle);
        return requestCode;
    }

    public static void cancelNotification(int id) { ScheduledNotifications.RemoveAll(n => n.Id == id); }
    public static void cancelAllNotifications() { ScheduledNotifications.Clear(); }
}

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent, notificationReceivedEvent;

    internal static void RaiseAlertButtonClicked(string button) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(button); }
}
