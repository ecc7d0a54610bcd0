/*
 * Handles clicks by the object's name: the retry button restarts the download procedure, and any
 * other name only logs a warning.
 */
using UnityEngine;

public class LauncherButtons : MonoBehaviour
{
    void OnClick()
    {
        switch (name)
        {
            case "LauncherButtonRetry":
                LaunchController.Instance.StartDownloadProcedure();
                break;
                
            default:
                DebugController.LogWarning("ToDo: " + name + " Insert Buttonfunktion!");
                break;
        }
    }
}
