// Stand-in for the Etcetera plug-in's iOS push notification state, written for this project's scripts.
public class PushNotificationsIOS
{
    static PushNotificationsIOS instance;

    public static PushNotificationsIOS Instance
    {
        get { return instance ?? (instance = new PushNotificationsIOS()); }
    }

    public bool OpenedFromPushNotification { get; set; }
}
