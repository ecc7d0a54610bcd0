using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

[System.Runtime.InteropServices.Guid("0300AE1A-1E90-4F49-91C4-043D419EA1D5")]
public class RecoverGameDataController : MonoBehaviour
{
    private string url = "https://api.savegames.example/save_games/";
    private const string key = "key=YOUR_API_KEY";
    public static RecoverGameDataController Instance;
    public bool IsInSyncWithServer;
    private string jsonData;
    private FacebookController facebookController;

    void Awake()
    {
        Instance = this;

        //if the user already pressed on "keep it synced" button we will activate the cloud store
        if (PlayerPrefs.GetInt("IsInSyncWithServer",0) == 1)
            IsInSyncWithServer = true;

        // facebookController is assigned only in InitAwake. Recover, backup and reset calls made
        // before that point throw a NullReferenceException.
        LaunchController.InitAwake += InitAwake;
    }

    void InitAwake()
    {
        facebookController = GameObject.FindGameObjectWithTag("FacebookController").GetComponent<FacebookController>();
    }

    public void AskUserToActivateCloudStore()
    {
    }

    public void ActivateCloudStore()
    {
        IsInSyncWithServer = true;
        PlayerPrefs.SetInt("IsInSyncWithServer",1);
    }

    public void DeactivateCloudStore()
    {
        IsInSyncWithServer = false;
        PlayerPrefs.SetInt("IsInSyncWithServer",0);
    }

    public void SaveGameDataForBugreport() {
            string userID = Helpers.GetUniqueID();

            JSONObject jsonData = CreateSaveGameJSONObject();
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] data = encoding.GetBytes(jsonData.ToString());

            // Bug-report snapshots use the device ID with a "_BugReport" suffix, so they never
            // overwrite a per-slot save. They also work without a Facebook login.
            StartCoroutine(SendGameDataToServer(userID + "_BugReport", data));
            DebugController.Log("DeviceID: " + userID + "_BugReport");
    }

    // Create the JSON to be saved 
    public JSONObject CreateSaveGameJSONObject()
    {
        JSONObject result = new JSONObject(JSONObject.Type.OBJECT);

        JSONObject jsonData = new JSONObject(JSONObject.Type.OBJECT);//jsonData is all the save_game info

        // A SaveTime that was never stored is written as "0".
        jsonData.AddField("SaveTime", string.Empty + PlayerPrefs.GetInt("SaveTime", 0));
        FirstThreeMinutesController.Instance.SerializeValues(ref jsonData);                                 // save the tutorial state
        Player.Instance.SerializeValues(ref jsonData);                                                      // save the player based stats
        ItemController.Instance.SerializeValues(ref jsonData);                                              // save the player items
        LevelController.Instance.SerializeValues(ref jsonData);                                             // save what you can farm
        NeedController.Instance.SerializeValues(ref jsonData);                                              // save the needs
        NeedUpgradeController.Instance.SerializeValues(ref jsonData);
        IllnessController.Instance.SerializeValues(ref jsonData);                                           // save how ill you are and on which level
        TaskQuestController.Instance.SerializeValues(ref jsonData);                                         // save the quests and goals
        AchievementController.Instance.SerializeValues(ref jsonData);                                       // save the achievements
        HighScoreController.Instance.SerializeValues(ref jsonData);                                         // save the high scores
        TimebreakerController.Instance.SerializeValues(ref jsonData);                                       // save the timebreaker win state and score
        WeatherSystem.Instance.SerializeValues(ref jsonData);                                               // save the weather state
        DailyBonusController.Instance.SerializeValues(ref jsonData);                                        // save the daily bonus
        OptionsController.Instance.SerializeValues(ref jsonData);
        NotificationController.Instance.SerializeValues(ref jsonData);                                      // save the notifications
        FeedbackAnimationController.Instance.SerializeValues(ref jsonData);                                 // the flags that were seen by the user
        FacebookController.Instance.SerializeValues(ref jsonData);                                          // save the fb id
        AppOfTheDayController.Instance.SerializeValues(ref jsonData);                                       // save when the app of the day was last seen
        SceneRewardsController.Instance.SerializeValues(ref jsonData);                                      // save the already seen rewards like timebreaker
        // FatThinController is the only subsystem allowed to be missing. Every other Instance is
        // dereferenced unchecked, so each must exist before a save is built.
        if(FatThinController.Instance != null)
            FatThinController.Instance.SerializeValues(ref jsonData);                                       // save the flags of FatThin
        RandomEventsController.Instance.SerializeValues(ref jsonData);                                      // save the random events
        TrashController.Instance.SerializeValues(ref jsonData);                                             // save the trash icons that are in the scene atm
        StageController.Instance.SerializeValues(ref jsonData);                                             // save achieved stage

        EnvironmentCustomizationController.Instance.SerializeValues(ref jsonData);                                             // save environment customization

        BonusBoostController.Instance.SerializeValues(ref jsonData);

        // The final shape is {"save_game":{"options":{...all subsystem fields...}}}.
        JSONObject options = new JSONObject (JSONObject.Type.OBJECT);
        options.AddField("options", jsonData);
        result.AddField("save_game", options);

        return result;
    }

    // Recovers the game data from the server for user based on the facebook id
    // if overwriteLocal is true the data coming from the server deletes the local save
    // if not the local system decides which data will be taken.
    public void RecoverGameData(int saveSlot = 0, bool overwriteLocal = false, bool restartGame = false)
    {
        // Without a Facebook connection nothing is downloaded, and the caller gets no signal.
        if (facebookController.IsConnectedToFacebook)
        {
            string userID = facebookController.GetUserId();
            StartCoroutine(DownloadGameDataFromServer(userID, saveSlot, overwriteLocal, restartGame));
        }

    }

    IEnumerator DownloadGameDataFromServer(string userID, int saveSlot = 0, bool overwriteLocal = false, bool restartGame = false)
    {
        // Slot keys have the form userID_slot, e.g. user "123" and slot 2 give "123_2". This must
        // match the key built in SendDataToServer, or downloads miss the uploaded save.
        string request = url + userID + "_" + saveSlot;

        using (WWW www = new WWW(request))
        {
            // Polls the request every 0.1 seconds until it finishes.
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // On a failed download the local save is left untouched.
            if (www.error != null)
            {
                Debug.LogError("Error: " + www.error); // error webrequest
                yield break;
            }
            else
            {
                // Keeps the raw server text in the field; this is separate from the local
                // JSONObject variables named jsonData in other methods.
                jsonData = www.text;

                if (restartGame)
                {
                    // A restart request syncs regardless of the tutorial state or the opt-in flag;
                    // the branch below syncs only after the first tutorial and only when the
                    // player chose to keep the save synced.
                    SaveController.Instance.SynchronizeLocalAndCloudSaveGame(new JSONObject(jsonData, -2, false, false), saveSlot, overwriteLocal, restartGame);
                }
                else if (FirstThreeMinutesController.Instance.IsInTutorial() == false && IsInSyncWithServer)//if we are not in the first tutorial and user already pressed on "Keep synced" (IsInSyncWithServer == true)
                {
                    SaveController.Instance.SynchronizeLocalAndCloudSaveGame(new JSONObject(jsonData, -2, false, false), saveSlot, overwriteLocal, restartGame);
                }

            }

        }
    }

    // Backs up all the game data to the server
    public void BackupGameData(int saveSlot = 0)
    {

        JSONObject jsonData = CreateSaveGameJSONObject();

        SendDataToServer(jsonData, saveSlot);
    }

    // convert the JSON to an byte[] and sends it to the server
    private void SendDataToServer(JSONObject json, int saveSlot)
    {
        // Without a Facebook connection the backup is dropped silently.
        if (facebookController.IsConnectedToFacebook)
        {
            string userID = facebookController.GetUserId();

            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] data = encoding.GetBytes(json.ToString());

            StartCoroutine(SendGameDataToServer(userID + "_" + saveSlot, data));
        }
    }

    [ContextMenu("ResetGameData")]
    // resets the saved game data on the server to default values (used for debuging only)
    public void ResetGameData()
    {
        JSONObject jsonData = new JSONObject(JSONObject.Type.OBJECT);
        jsonData.AddField("SaveTime", 0);

        // Resets slots 0 to 2, the same slot numbers used by BackupGameData.
        SendDataToServer(jsonData, 0);
        SendDataToServer(jsonData, 1);
        SendDataToServer(jsonData, 2);
    }

    // sends the game data to the server and saves it as specific user id
    private IEnumerator SendGameDataToServer(string userID, byte[] data)
    {

        // When the device is offline the upload is skipped, and it is not queued or retried.
        if(Application.internetReachability == NetworkReachability.NotReachable)
            yield break;

        string request = url + userID;

        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("Authorization", key);

        var www = new WWW(request, data, header);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }
        yield return null;
    }
}
