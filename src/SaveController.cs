/*
 * Coordinates loading and saving of the game's state across many singleton controllers, each of
 * which keeps its values in PlayerPrefs. LaunchController's InitAwake and LoadSaveGame events
 * drive startup, and LoadGameData refuses to run unless InitAwake has already set isInitialized.
 * Unity's pause and quit callbacks save the game, record session times for analytics and, on later
 * resumes, reload the data. The isLoaded flag gates both directions: Save writes nothing until a
 * load has completed. Cloud backups are built by CreateCloudStoreSave and applied by
 * RestoreCloudSaveGame, and SynchronizeLocalAndCloudSaveGame chooses between the local and cloud
 * copies by SaveTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class SaveController : MonoBehaviour {
    /// <summary>
    /// Signature for OnSaveGameLoaded, which fires at the end of each successful LoadGameData,
    /// including reloads after a pause and after a cloud restore.
    /// </summary>
    public delegate void SaveGameLoadedHandler();

    /// <summary>
    /// Assigned in Awake with no checks, so the most recently awakened instance is the one other
    /// code reaches.
    /// </summary>
    public static SaveController Instance;
    /// <summary>
    /// Set once a resume has reloaded the data and cleared at each pause, so each resume reloads at
    /// most once.
    /// </summary>
    private bool isLoadedAfterPause;
    private bool isInitialized;
    /// <summary>
    /// Stays true until the first OnApplicationPause call finishes, so the first resume callback
    /// after launch does not reload and the initial load is left to LoadSaveGame.
    /// </summary>
    private bool isFirstLoad = true;
    /// <summary>
    /// Gate for Save, set at the end of LoadGameData or through SetValuesLoaded. While it is false,
    /// Save writes nothing, so defaults from a failed load never overwrite stored data.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Set by SetDeleteOnExit. OnApplicationQuit then wipes all PlayerPrefs after the final save.
    /// </summary>
    private bool deleteSaveOnExit;
    private bool IsCloudStoreEnabled;
    private DeviceSettings.ResolutionSettings oldResolutionSettings;
    /// <summary>
    /// Start of the current session, which SessionTimeAnalytics reports together with its end. It
    /// is reset at launch and after a pause of five minutes or more.
    /// </summary>
    private DateTime startTime; 
    private DateTime pauseStartTime;
    /// <summary>
    /// Set at pause and cleared only when a resume follows a gap of five minutes or more. While it
    /// is true, OnApplicationQuit keeps the session times that were written at the pause.
    /// </summary>
    private bool isInPause;
    public string userID;

    private float soundVolume = 1;

    public static event SaveGameLoadedHandler OnSaveGameLoaded;

    private void Awake() {
        Instance = this;
        // LaunchController decides when these handlers run. InitAwake must run before
        // LoadSaveGame, because LoadGameData checks isInitialized.
        LaunchController.InitAwake += InitAwake;
        LaunchController.LoadSavegame += LoadSaveGame;
    }

    private void InitAwake() {
        // Reports the previous session using the DateTime.ToBinary strings stored at the last
        // pause or quit. A missing end time falls back to the current time.
        if (PlayerPrefs.HasKey("LastGameStartTime")) {
            long lastGameStartTimeLong = Convert.ToInt64(PlayerPrefs.GetString("LastGameStartTime", DateTime.Now.ToBinary().ToString()));
            long lastGameEndTimeLong = Convert.ToInt64(PlayerPrefs.GetString("LastGameEndTime", DateTime.Now.ToBinary().ToString()));
            DateTime lastGameStartTime = DateTime.FromBinary(lastGameStartTimeLong);
            DateTime lastGameEndTime = DateTime.FromBinary(lastGameEndTimeLong);
            SessionTimeAnalytics(lastGameStartTime, lastGameEndTime);
        }
        // A new session starts at launch. Volume defaults to 1 when no Sound key is stored and is
        // applied to the global AudioListener.
        startTime = DateTime.Now;
        soundVolume = PlayerPrefs.GetFloat("Sound", 1);
        AudioListener.volume = soundVolume;
        // Must be set before LoadGameData runs, or the load is reported as failed.
        isInitialized = true;
    }

    private void LoadSaveGame() {
        // Local data loads first. Slot 0 is then requested from the cloud store only when
        // RecoverGameDataController reports that it is in sync with the server.
        LoadGameData();
        IsCloudStoreEnabled = RecoverGameDataController.Instance.IsInSyncWithServer;
        if (IsCloudStoreEnabled) {
            RecoverGameDataController.Instance.RecoverGameData(0);
        }
    }

    void OnApplicationPause(bool pause) {
        // Session times are stored at pause, so the next launch's InitAwake can report this
        // session even if the app never resumes.
        if (pause) {
            pauseStartTime = DateTime.Now;
            isInPause = true;
            PlayerPrefs.SetString("LastGameStartTime", startTime.ToBinary().ToString());
            PlayerPrefs.SetString("LastGameEndTime", DateTime.Now.ToBinary().ToString());
            
            // Notification failures are logged and swallowed so that the save below still runs.
            try {
                NotificationController.Instance.SetNotifications();
            } catch (Exception exception) {
                Analytics.LogError("NotificationController", exception.ToString(), true);
            }
            // ApplicationPause is a mode other than None, so this save also sets SaveSuccessful
            // and logs currency analytics.
            Save(Enums.AppExitMode.ApplicationPause);
            // Allows one reload on the next resume.
            isLoadedAfterPause = false;
        }
        else {
            DateTime continueTime = DateTime.Now;
            TimeSpan diff = continueTime - pauseStartTime;
            // Counts whole minutes and drops seconds. Paused at 10:00:30 and resumed at 10:05:10
            // gives 4, so the session continues. Resuming at 10:05:40 gives 5, so the earlier
            // session is reported up to the pause and a new one starts now.
            int minutes = diff.Days * 24 * 60 + diff.Hours * 60 + diff.Minutes;
            if (minutes >= 5) {
                SessionTimeAnalytics(startTime, pauseStartTime);
                startTime = DateTime.Now;
                isInPause = false;
            }
            // Runs on every resume, even when the reload below is skipped.
            StartCoroutine("ReCustomize");
            // Stops a second resume callback without a pause in between from reloading twice.
            if (isLoadedAfterPause) {
                DebugController.Log("Already loaded");
                return;
            }
            // The first callback since launch skips the reload. Later resumes reload with
            // afterPause set, so startup-only steps are skipped.
            if (!isFirstLoad) {
                LoadGameData(true);
                isLoadedAfterPause = true;
            }

        }
        isFirstLoad = false;
    }

    /// <summary>
    /// Waits for the end of the frame, then reapplies item customization and pushes the current
    /// resolution settings back through ChangeResolution, wrapped in a fresh MyQualitySetting.
    /// </summary>
    IEnumerator ReCustomize() {
        yield return new WaitForEndOfFrame();
        ItemController.Instance.ReCustomize();
        MyQualitySetting myQualitySetting = new MyQualitySetting();
        myQualitySetting.Resolution = new MyResolution();
        myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.Instance.currentResolutionSettings;
        DeviceSettings.Instance.ChangeResolution(myQualitySetting);
    }

    void OnApplicationQuit() {
        // After a pause shorter than five minutes, isInPause is still true, so the times written
        // at that pause are kept instead of being overwritten here.
        if (!isInPause) {
            PlayerPrefs.SetString("LastGameStartTime", startTime.ToBinary().ToString());
            PlayerPrefs.SetString("LastGameEndTime", DateTime.Now.ToBinary().ToString());
        }

        try {
            NotificationController.Instance.SetNotifications();
        } catch (Exception exception) {
            Analytics.LogError("NotificationController", exception.ToString(), true);
        }
        
        // Saving with ApplicationQuit also returns a visiting player to their own frog before any
        // values are written.
        Save(Enums.AppExitMode.ApplicationQuit);
        // The cloud flag is reread here, so an upload follows the local save only when
        // RecoverGameDataController reports sync.
        IsCloudStoreEnabled = RecoverGameDataController.Instance.IsInSyncWithServer;
        if (IsCloudStoreEnabled) {
            UploadToCloudServer();
        }
        // Runs after the save and the upload call, so it removes every PlayerPrefs key, including
        // the save just written.
        if (deleteSaveOnExit) {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Only sets the flag. The wipe happens in OnApplicationQuit.
    /// </summary>
    public void SetDeleteOnExit() {
        deleteSaveOnExit = true;
    }

    /// <summary>
    /// Lets other code open the Save gate without going through LoadGameData.
    /// </summary>
    public void SetValuesLoaded() {
        isLoaded = true;
    }

    public bool IsSaveLoaded() {
        return isLoaded;
    }

    /// <summary>
    /// Loads every controller's values in a fixed sequence. With afterPause true (the resume path),
    /// it skips camera setup, tutorial, stage, event and trash loading, the analytics currency
    /// baseline and the change log, and several controllers receive the flag too.
    /// </summary>
    public void LoadGameData(bool afterPause = false) {
        if (isInitialized) {
            // SaveSuccessful is set to 0 at each load and back to 1 only by a Save with an exit
            // mode. Finding 0 here therefore means the previous run ended without a pause or quit
            // save. The default of 1 keeps a fresh install from reporting this.
            if (PlayerPrefs.GetInt("SaveSuccessful", 1) == 0) {
                Analytics.LogError("SaveController", "SaveGame wasn't propably saved! " + Helpers.GetUniqueID() + "_BugReport", true);
                MessageController.Instance.NewException(GameMessageType.LoadError);
                DebugController.Log("SaveSuccessful: 0");
            }
            // Written and flushed at once, so the marker persists even if this run never reaches a
            // pause or quit save.
            PlayerPrefs.SetInt("SaveSuccessful", 0);
            PlayerPrefs.Save();
            // set default player location service state
            if (!Input.location.isEnabledByUser) {
                PlayerPrefs.SetInt("LocationService", 0);
            }
            Player.Instance.LoadValues();
            AchievementController.Instance.LoadValues();
            ItemController.Instance.LoadValues();
            LevelController.Instance.LoadValues();
            NeedUpgradeController.Instance.LoadValues();
            IABController.Instance.LoadValues(afterPause);
            if (!afterPause) {
                MenuCamera.Instance.SetInitValues();
            }
            TaskQuestController.Instance.LoadValues();
            BonusBoostController.Instance.LoadValues(afterPause);
            TimebreakerController.Instance.LoadValues(afterPause);
            NeedController.Instance.LoadValues(afterPause);
            HighScoreController.Instance.LoadValues();
            DailyBonusController.Instance.LoadValues();
            OptionsController.Instance.LoadValues();
            NotificationController.Instance.LoadValues();
            FeedbackAnimationController.Instance.LoadValues();
            AppOfTheDayController.Instance.LoadValues();
            PromotionController.Instance.LoadValues();
            // Called only when an InviteController instance exists.
            if (InviteController.Instance) {
                InviteController.Instance.LoadValues();
            }
            if (!afterPause) {
                FirstThreeMinutesController.Instance.LoadValues();
                StageController.Instance.LoadValues();
                EventController.Instance.LoadValues();
                // Coin and gem counts at load become the baseline that Save compares against.
                // During the tutorial no baseline is taken.
                if (!FirstThreeMinutesController.Instance.IsInTutorial()) {
                    Analytics.Instance.StartCoins = PlayerPrefs.GetInt("Coins");
                    Analytics.Instance.StartKarma = PlayerPrefs.GetInt("Gems");
                }
            }
            EnvironmentCustomizationController.Instance.LoadValues(afterPause);
            SitLayerController.Instance.CheckSitLayer();
            IllnessController.Instance.LoadValues();
            WeatherSystem.Instance.LoadValues(afterPause);
            SceneRewardsController.Instance.LoadValues();
            if (FatThinController.Instance != null) {
                FatThinController.Instance.LoadValues();
            }
            RandomEventsController.Instance.LoadValues();
            if (!afterPause) {
                TrashController.Instance.LoadValues();
            }
            CompensationController.Instance.LoadValues(afterPause);
            AskForReviewController.Instance.LoadValues(afterPause);
            ForceUpdateController.Instance.LoadValues(afterPause);
            // Set before the change log check and OnSaveGameLoaded, so handlers, and any Save they
            // trigger, see a loaded state.
            isLoaded = true;
            // The change log opens only on a fresh load, when ChangeLogSeen is below
            // CurrentBundleVersion.Version and no timebreaker, tutorial, random event or
            // bonus/challenge mode is active.
            if (!afterPause && PlayerPrefs.GetInt("ChangeLogSeen", 0) < CurrentBundleVersion.Version
                && !TimebreakerController.Instance.GetIsInTimebreaker() 
                && !FirstThreeMinutesController.Instance.IsInTutorial() 
                && RandomEventsController.Instance.currentRandomEvent == 0 
                && !BonusBoostController.Instance.IsInBonusOrChallengeMode()) {
                // One-time conversion: both flags are flipped before items are unlocked, so later
                // loads skip this block.
                if (PlayerPrefs.GetInt("ShowConvertionPanel", 0) == 1 && PlayerPrefs.GetInt("GetConvertionRewards", 0) == 0) {
                    PlayerPrefs.SetInt("ShowConvertionPanel", 0);
                    PlayerPrefs.SetInt("GetConvertionRewards", 1);
                    LevelController.Instance.UnlockAllItemsToCurrentLevelForExistingUsers();
                }

                GUIController.Instance.OpenChangeLogPanel();
            }

            if (OnSaveGameLoaded != null) {
                OnSaveGameLoaded();
            }
            
        }
        else {
            // Reached when InitAwake has not run. isLoaded stays false, so later Saves are refused
            // too.
            Analytics.LogError("SaveController", "SaveGame couldn't be loaded! " + Helpers.GetUniqueID() + "_BugReport", true);
            RecoverGameDataController.Instance.SaveGameDataForBugreport();
            MessageController.Instance.NewException(GameMessageType.LoadError);
        }
    }

    /// <summary>
    /// Save runs synchronously in the coroutine's first step and the coroutine then ends, so
    /// nothing is deferred.
    /// </summary>
    public IEnumerator SaveInBackground(Enums.AppExitMode appExitMode = Enums.AppExitMode.None) {
        Save(appExitMode);
        yield break;
    }

    /// <summary>
    /// With appExitMode None, controller values are written and flushed, but SaveSuccessful and
    /// currency analytics are left untouched.
    /// </summary>
    public void Save(Enums.AppExitMode appExitMode = Enums.AppExitMode.None) {
        if (isLoaded) {
            // VisitController may be absent. Only a quit while visiting returns to the player's
            // own frog before saving.
            if (VisitController.Instance != null && VisitController.Instance.IsVisiting && appExitMode == Enums.AppExitMode.ApplicationQuit) {
                VisitController.Instance.ReturnToOwnFrog();
            }
            // Unix timestamp of this save. SynchronizeLocalAndCloudSaveGame compares it with the
            // cloud copy's SaveTime.
            PlayerPrefs.SetInt("SaveTime", Helpers.UnixTimestampFromDateTime(DateTime.Now));
            Player.Instance.SaveValues();
            ItemController.Instance.SaveValues();
            LevelController.Instance.SaveValues();
            NeedUpgradeController.Instance.SaveValues();
            IABController.Instance.SaveValues();
            StageController.Instance.SaveValues();
            EnvironmentCustomizationController.Instance.SaveValues();
            NeedController.Instance.SaveValues();
            TrashController.Instance.SaveValues();
            IllnessController.Instance.SaveValues();
            TaskQuestController.Instance.SaveValues();
            AchievementController.Instance.SaveValues();
            HighScoreController.Instance.SaveValues();
            TimebreakerController.Instance.SaveValues();
            WeatherSystem.Instance.SaveValues();
            DailyBonusController.Instance.SaveValues();
            OptionsController.Instance.SaveValues();
            FeedbackAnimationController.Instance.SaveValues();
            NotificationController.Instance.SaveValues();
            FacebookController.Instance.SaveValues();
            PromotionController.Instance.SaveValues();
            if (InviteController.Instance) {
                InviteController.Instance.SaveValues();
            }
            RandomEventsController.Instance.SaveValues();
            EventController.Instance.SaveValues();
            BonusBoostController.Instance.SaveValues();
            AppOfTheDayController.Instance.SaveValues();
            SceneRewardsController.Instance.SaveValues();
            FatThinController.Instance.SaveValues();
            CompensationController.Instance.SaveValues();
            AskForReviewController.Instance.SaveValues();
            ForceUpdateController.Instance.SaveValues();
            if (appExitMode != Enums.AppExitMode.None) {
                // Marks this run as cleanly saved for the check in the next LoadGameData.
                PlayerPrefs.SetInt("SaveSuccessful", 1);
                if (!FirstThreeMinutesController.Instance.IsInTutorial()) {
                    if (Analytics.Instance.StartCoins != PlayerPrefs.GetInt("Coins")) {
                        // Earned coins add spending back in: start 100, end 150 and spent 30 gives
                        // 150 - 100 + 30 = 80. This is logged only when the balance changed.
                        int coinsEarned = PlayerPrefs.GetInt("Coins") - Analytics.Instance.StartCoins + Analytics.Instance.SpentCoins;
                        Analytics.LogEvent("Coins", "Coin", "Transactions", new[] {"StartCoins:" + Analytics.Instance.StartCoins, "EndCoins:" + PlayerPrefs.GetInt("Coins"), "EarnedCoins:" + coinsEarned, "SpentCoins:" + Analytics.Instance.SpentCoins, "Level:" + LevelController.Instance.GetCurrentLevel()}, true, (string[])null);
                    }

                    if (Analytics.Instance.StartKarma != PlayerPrefs.GetInt("Gems")) {
                        // Same formula for gems, logged as Diamonds: start 20, end 15 and spent 10
                        // gives 5 earned.
                        int karmaEarned = PlayerPrefs.GetInt("Gems") - Analytics.Instance.StartKarma + Analytics.Instance.SpentKarma;
                        Analytics.LogEvent("Diamonds", "Diamond", "Transactions", new[] {"StartDiamonds:" + Analytics.Instance.StartKarma, "EndDiamonds:" + PlayerPrefs.GetInt("Gems"), "EarnedDiamonds:" + karmaEarned, "SpentDiamonds:" + Analytics.Instance.SpentKarma, "Level:" + LevelController.Instance.GetCurrentLevel()}, true, (string[])null);
                    }
                }
            }
            // Flushes all values written above to disk in one call.
            PlayerPrefs.Save();
            DebugController.Log("Game Saved");
        }
        else {
            // Nothing is written, so data stored by an earlier run is not replaced by unloaded
            // defaults. Game data is handed to RecoverGameDataController for a bug report instead.
            DebugController.LogWarning("Save not written, because it wasn't loaded correctly!");
            Analytics.LogError("SaveController", "Save not written, because it wasn't loaded correctly! " + Helpers.GetUniqueID() + "_BugReport", true);
            RecoverGameDataController.Instance.SaveGameDataForBugreport();
        }
    }

    /// <summary>
    /// ContextMenu exposes these slot-0 helpers in the Unity Inspector.
    /// </summary>
    [ContextMenu("LoadCloudSlot0")]
    public void LoadCloudSlot0() {
        LoadCloudSlot(0);
    }

    [ContextMenu("SaveCloudSlot0")]
    public void SaveCloudSlot0() {
        SaveCloudSlot(0);
    }

    public void SaveCloudSlot(int saveSlot = 0) {
        UploadToCloudServer(saveSlot);
    }

    public void LoadCloudSlot(int saveSlot = 0) {
        RecoverGameDataController.Instance.RecoverGameData(saveSlot, true, true);
    }

    /// <summary>
    /// Hands the slot to RecoverGameDataController's backup. The log line does not confirm that the
    /// upload finished.
    /// </summary>
    void UploadToCloudServer(int saveSlot = 0) {
        RecoverGameDataController.Instance.BackupGameData(saveSlot);
        DebugController.Log("Save game uploaded");
    }

    /// <summary>
    /// Reads data.save_game.options from a server response. The options object carries SaveTime and
    /// is the root passed to RestoreCloudSaveGame. If any level is missing, nothing happens.
    /// </summary>
    public void SynchronizeLocalAndCloudSaveGame(JSONObject jsonParent, int saveSlot = 0, bool overwriteLocal = false, bool restartGame = false) {
        if (jsonParent.HasField("data")) {
            JSONObject jsonData = jsonParent.GetField("data");
            if (jsonData.HasField("save_game")) {
                JSONObject jsonSave = jsonData.GetField("save_game");
                if (jsonSave.HasField("options")) {
                    JSONObject jsonOptions = jsonSave.GetField("options");
                    if (jsonOptions.HasField("SaveTime")) {
                        // A cloud SaveTime of 0 is ignored, even with overwriteLocal set.
                        // int.Parse throws if the value is not an integer.
                        if (int.Parse(jsonOptions.GetField("SaveTime").str) == 0) {
                            return;
                        }
                        if (overwriteLocal) {
                            RestoreCloudSaveGame(jsonOptions, restartGame);
                            return;
                        }
                        // Otherwise the newer copy wins. Local 1000 against cloud 900 keeps local
                        // and deactivates the cloud store. On a tie, or when local is older, the
                        // cloud copy is restored. A missing local SaveTime counts as 0.
                        if (PlayerPrefs.GetInt("SaveTime", 0) > int.Parse(jsonOptions.GetField("SaveTime").str)) {
                            RecoverGameDataController.Instance.DeactivateCloudStore();
                        }
                        else {
                            RestoreCloudSaveGame(jsonOptions, restartGame);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the cloud backup: SaveTime (the current time if the game was never saved) plus the
    /// fields each controller adds through SerializeValues. RestoreCloudSaveGame reads the same
    /// controllers and keys, so the two lists must change together.
    /// </summary>
    public JSONObject CreateCloudStoreSave() {
        JSONObject jsonSave = new JSONObject(JSONObject.Type.OBJECT);
        int unixTimestampNow = Helpers.UnixTimestampFromDateTime(DateTime.Now);
        jsonSave.AddField("SaveTime", string.Empty + PlayerPrefs.GetInt("SaveTime", unixTimestampNow));
        FirstThreeMinutesController.Instance.SerializeValues(ref jsonSave);
        Player.Instance.SerializeValues(ref jsonSave);
        ItemController.Instance.SerializeValues(ref jsonSave);
        LevelController.Instance.SerializeValues(ref jsonSave);
        NeedController.Instance.SerializeValues(ref jsonSave);
        NeedUpgradeController.Instance.SerializeValues(ref jsonSave);
        IABController.Instance.SerializeValues(ref jsonSave);
        IllnessController.Instance.SerializeValues(ref jsonSave);
        TaskQuestController.Instance.SerializeValues(ref jsonSave);
        AchievementController.Instance.SerializeValues(ref jsonSave);
        HighScoreController.Instance.SerializeValues(ref jsonSave);
        TimebreakerController.Instance.SerializeValues(ref jsonSave);
        WeatherSystem.Instance.SerializeValues(ref jsonSave);
        DailyBonusController.Instance.SerializeValues(ref jsonSave);
        OptionsController.Instance.SerializeValues(ref jsonSave);
        NotificationController.Instance.SerializeValues(ref jsonSave);
        FeedbackAnimationController.Instance.SerializeValues(ref jsonSave);
        FacebookController.Instance.SerializeValues(ref jsonSave);
        AppOfTheDayController.Instance.SerializeValues(ref jsonSave);
        SceneRewardsController.Instance.SerializeValues(ref jsonSave);
        if (FatThinController.Instance) {
            FatThinController.Instance.SerializeValues(ref jsonSave);
        }
        RandomEventsController.Instance.SerializeValues(ref jsonSave);
        TrashController.Instance.SerializeValues(ref jsonSave);
        StageController.Instance.SerializeValues(ref jsonSave);
        EnvironmentCustomizationController.Instance.SerializeValues(ref jsonSave);
        BonusBoostController.Instance.SerializeValues(ref jsonSave);
        CompensationController.Instance.SerializeValues(ref jsonSave);
        AskForReviewController.Instance.SerializeValues(ref jsonSave);
        ForceUpdateController.Instance.SerializeValues(ref jsonSave);
        // The name and the location setting are URL-escaped here and unescaped on restore. The
        // name defaults to Froggy.
        jsonSave.AddField("Frogname", WWW.EscapeURL(PlayerPrefs.GetString("Frogname", "Froggy")));
        jsonSave.AddField("LocationService", WWW.EscapeURL(PlayerPrefs.GetInt("LocationService", 0).ToString()));
        return jsonSave;
    }

    /// <summary>
    /// Writes the cloud SaveTime locally and lets each controller read its fields. It restores the
    /// name and location setting when present, flushes PlayerPrefs, then reloads everything through
    /// LoadGameData, which also fires OnSaveGameLoaded.
    /// </summary>
    public void RestoreCloudSaveGame(JSONObject jsonSave, bool restartGame = false) {
        // Throws if SaveTime is missing or not an integer, before any controller is touched.
        PlayerPrefs.SetInt("SaveTime", int.Parse(jsonSave.GetField("SaveTime").str));
        FirstThreeMinutesController.Instance.DeserializeValues(jsonSave);
        Player.Instance.DeserializeValues(jsonSave);
        ItemController.Instance.DeserializeValues(jsonSave);
        LevelController.Instance.DeserializeValues(jsonSave);
        NeedController.Instance.DeserializeValues(jsonSave);
        NeedUpgradeController.Instance.DeserializeValues(jsonSave);
        IABController.Instance.DeserializeValues(jsonSave);
        IllnessController.Instance.DeserializeValues(jsonSave);
        TaskQuestController.Instance.DeserializeValues(jsonSave);
        AchievementController.Instance.DeserializeValues(jsonSave);
        HighScoreController.Instance.DeserializeValues(jsonSave);
        TimebreakerController.Instance.DeserializeValues(jsonSave);
        WeatherSystem.Instance.DeserializeValues(jsonSave);
        DailyBonusController.Instance.DeserializeValues(jsonSave);
        OptionsController.Instance.DeserializeValues(jsonSave);
        NotificationController.Instance.DeserializeValues(jsonSave);
        FeedbackAnimationController.Instance.DeserializeValues(jsonSave);
        FacebookController.Instance.DeserializeValues(jsonSave);
        AppOfTheDayController.Instance.DeserializeValues(jsonSave);
        SceneRewardsController.Instance.DeserializeValues(jsonSave);
        if (FatThinController.Instance) {
            FatThinController.Instance.DeserializeValues(jsonSave);
        }
        RandomEventsController.Instance.DeserializeValues(jsonSave);
        TrashController.Instance.DeserializeValues(jsonSave);
        StageController.Instance.DeserializeValues(jsonSave);
        EnvironmentCustomizationController.Instance.DeserializeValues(jsonSave);
        BonusBoostController.Instance.DeserializeValues(jsonSave);
        CompensationController.Instance.DeserializeValues(jsonSave);
        AskForReviewController.Instance.DeserializeValues(jsonSave);
        ForceUpdateController.Instance.DeserializeValues(jsonSave);
        if (jsonSave.HasField("Frogname")) {
            PlayerPrefs.SetString("Frogname", WWW.UnEscapeURL(jsonSave.GetField("Frogname").str));
        }
        if (jsonSave.HasField("LocationService")) {
            PlayerPrefs.SetInt("LocationService", int.Parse(WWW.UnEscapeURL(jsonSave.GetField("LocationService").str)));
        }
        PlayerPrefs.Save();
        DebugController.Log("Save game applied");
        LoadGameData();
    }

    /// <summary>
    /// Stores the value only. AudioListener.volume is set from the Sound key in InitAwake.
    /// </summary>
    public void SetSoundVolume(float value) {
        soundVolume = value;
    }

    private void SessionTimeAnalytics(DateTime startDateTime, DateTime endDateTime) {
        string notificationType;
        // A push notification takes precedence over a local notification when both flags are set.
        if (PushNotificationsIOS.Instance.OpenedFromPushNotification) {
            notificationType = "RemoteNotification";
        }
        else if (NotificationController.Instance.OpenedFromLocalNotification) {
            notificationType = "LocalNotification";
        }
        else {
            notificationType = "Regular";
        }
        Analytics.LogEvent("Session", "Duration", new[] {"Start:" + Helpers.UnixTimestampFromDateTime(startDateTime), "End:" + Helpers.UnixTimestampFromDateTime(endDateTime)}, true, new[] {notificationType});
        // Both flags are cleared, so the next session is tagged Regular unless a notification
        // opens the app again.
        PushNotificationsIOS.Instance.OpenedFromPushNotification = false;
        NotificationController.Instance.OpenedFromLocalNotification = false;
    }
}
