/*
 * Unity component whose single public method takes a notification text.
 */
using UnityEngine;

public class NotificationMessage : MonoBehaviour {


    public void createLocalNotification(string text)
    {
    }




}
