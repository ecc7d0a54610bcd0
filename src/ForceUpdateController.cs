using UnityEngine;

/// <summary>
/// Tracks whether the server flagged the running bundle version for a forced or soft update and
/// reopens that prompt until the version changes.
/// </summary>
public class ForceUpdateController : MonoBehaviour
{
    public static ForceUpdateController Instance;

    private bool isInitialized = false;

    private bool showUpdate = false;

    private bool showForceUpdate = false;

    private int testedVersion = 0;

    // Check if the current bundle version is the latest
    public void CheckIfVersionIsCurrent()
    {
        if (showUpdate)
        {
            ShowUpdateNotification(false);
        }

        if (showForceUpdate)
        {
            ShowUpdateNotification(true);
        }

        ServerCommunicationController.Instance.AskForForceUpdate();
    }

    // Parse the forceUpdate attribute from the server
    public void ParseUpdateNotification(JSONObject json)
    {
        // Both flags are reset before parsing, so a version missing from both lists clears any
        // earlier prompt state.
        showUpdate = false;
        showForceUpdate = false;

        JSONObject forceUpdateJson = json.GetField("showForceUpdate");
        // Force-update versions are checked before soft-update ones; a version listed in both gets
        // only the forced prompt.
        if (forceUpdateJson.IsArray)
        {
            for (int i = 0; i < forceUpdateJson.Count; i++)
            {
                // Server numbers are truncated to int before comparing, e.g. 12.0 matches version
                // 12.
                if (CurrentBundleVersion.Version == (int)forceUpdateJson[i].n)
                {
                    ShowUpdateNotification(true);
                    return;
                }
            }
        }

        JSONObject softUpdateJson = json.GetField("showSoftUpdate");
        if (softUpdateJson.IsArray)
        {
            for (int i = 0; i < softUpdateJson.Count; i++)
            {
                if (CurrentBundleVersion.Version == (int)softUpdateJson[i].n)
                {
                    ShowUpdateNotification(false);
                    return;
                }
            }
        }
    }

    private void Awake()
    {
        LaunchController.InitAwake += InitAwake;

        Instance = this;
    }

    /// <summary>
    /// on init, set isInitialized to true
    /// </summary>
    private void InitAwake()
    {
        isInitialized = true;
    }

    // Shows the force update or the soft update notification
    // based on @param forceUpdate
    private void ShowUpdateNotification(bool forceUpdate = false)
    {
        if (!GUIController.Instance.CanShowFullScreenPanel())
        {
            // Retries once a second until a full-screen panel may open; Invoke by name calls a
            // parameterless wrapper that keeps the forced or soft choice.
            Invoke(forceUpdate ? "RetryForceUpdateNotification" : "RetrySoftUpdateNotification", 1f);
            return;
        }

        if (forceUpdate)
        {
            showForceUpdate = true;
            GUIController.Instance.OpenForceUpdate();
        }
        else
        {
            showUpdate = true;
            GUIController.Instance.OpenShowUpdate();
        }
    }

    private void RetryForceUpdateNotification()
    {
        ShowUpdateNotification(true);
    }

    private void RetrySoftUpdateNotification()
    {
        ShowUpdateNotification(false);
    }

    #region Saving

    // Load all saved attributes from PlayerPrefs
    public void LoadValues(bool afterPause = false)
    {
        string forceUpdateString = PlayerPrefs.GetString("Update", string.Empty);
        if (!string.IsNullOrEmpty(forceUpdateString))
        {
            // Restores the flags and the version they were recorded for.
            JSONObject json = new JSONObject(forceUpdateString, -2, false, false);
            json.GetField(ref showUpdate, "showUpdate", false);
            json.GetField(ref showForceUpdate, "showForceUpdate", false);
            json.GetField(ref testedVersion, "testedVersion", 0);
        }

        // if the game was not tested with this version, the notification should be displayed again.
        if (testedVersion == 0 || testedVersion != CurrentBundleVersion.Version)
        {
            showUpdate = false;
            showForceUpdate = false;
        }

        CheckIfVersionIsCurrent();
    }

    // Save all values into PlayerPrefs
    public void SaveValues()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("showUpdate", showUpdate);
        json.AddField("showForceUpdate", showForceUpdate);
        // The current bundle version is stored, not the loaded testedVersion, so the saved flags
        // always belong to the running version.
        json.AddField("testedVersion", CurrentBundleVersion.Version);

        PlayerPrefs.SetString("Update", json.ToString());
    }
    #endregion

    #region XML

    public void SerializeValues(ref JSONObject json)
    {
        // The saved JSON is URL-escaped so it can be nested as a plain string field in the outer
        // JSON; DeserializeValues reverses this.
        json.AddField("Update", WWW.EscapeURL(PlayerPrefs.GetString("Update", string.Empty)));
    }

    public void DeserializeValues(JSONObject json)
    {
        if (json.HasField("Update"))
            PlayerPrefs.SetString("Update", WWW.UnEscapeURL(json.GetField("Update").str));
    }
    #endregion
}
