// Stand-in for the Etcetera plug-in's Android part (EtceteraAndroid, EtceteraAndroidManager): dialogs are dismissed at once, notifications are kept in a list.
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

    // The alert is dismissed with its negative button (or its only button).
    public static void showAlert(string title, string message, string positiveButton, string negativeButton = null)
    {
        EtceteraAndroidManager.RaiseAlertButtonClicked(negativeButton ?? positiveButton);
    }

    public static void showProgressDialog(string title, string message) { }
    public static void hideProgressDialog() { }
    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath) { }
    public static void openReviewPageInPlayStore(bool useAmazonAppStore) { }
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
