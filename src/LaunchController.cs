/*
 * Runs the launch screen: it fetches a JSON change log, downloads an Android expansion file,
 * downloads or caches asset bundles, then builds the game scene and removes the launcher UI. Start
 * either goes straight to Instantiate in the editor or calls StartDownloadProcedure (online) or
 * LoadFromPlayerPrefs (offline), and both of those feed ParseChangeLog. ParseChangeLog fills
 * AssetBundles and the feature and ad flags, stores the log in PlayerPrefs, then starts
 * DownloadObbExtension or CacheOrDownload. CacheOrDownload ends in LoadAssets; Update then polls
 * bundle states until one bundle of each of the five types is loaded. It then starts Instantiate,
 * which calls DeleteLauncherAndInitGameContent. Failures along the way show the retry button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using com.adjust.sdk;
using Hi_Frog_Logic.Event;
using UnityEngine;

public class LaunchController : MonoBehaviour
{
    /// <summary>
    /// Analytics switches, all on by default; ParseChangeLog overwrites each one whose key is
    /// present as a bool.
    /// </summary>
    [Serializable]
    public class AnalyticsTools
    {
        public bool GoogleAnalytics = true;
        public bool Flurry = true;
        public bool OwnAnalytics = true;
        public bool AdjustIO = true;
    }

    /// <summary>
    /// Ad switches, all on by default; ParseChangeLog overwrites each one whose key is present as a
    /// bool, and SetAllAdsOff turns them all off.
    /// </summary>
    [Serializable]
    public class Advertisement
    {
        public bool ShowLauncherTopBanner = true;
        public bool ShowTimebreakerBottomBanner = true;
        public bool ShowTimebreakerInterstitial = true;
        public bool ShowLevelUpInterstitial = true;
        public bool ShowFreeCreditsBottomBanner = true;
        public bool ShowDashboardTopBanner = true;
        public bool ShowInterstitialForLovooMale = true;

        public void SetAllAdsOff()
        {
            ShowLauncherTopBanner = false;
            ShowTimebreakerBottomBanner = false;
            ShowTimebreakerInterstitial = false;
            ShowLevelUpInterstitial = false;
            ShowFreeCreditsBottomBanner = false;
            ShowDashboardTopBanner = false;
            ShowInterstitialForLovooMale = false;
        }
    }

    public delegate void LoadSaveGameHandler();

    /// <summary>
    /// Raised once by DeleteLauncherAndInitGameContent, after InitAwake, so subscribers can restore
    /// saved state once the game objects exist.
    /// </summary>
    public static event LoadSaveGameHandler LoadSavegame;

    public delegate void OnInitAwakeHandler();

    /// <summary>
    /// Raised by DeleteLauncherAndInitGameContent right after the prefabs are instantiated and
    /// EvolutionController.PreInitAwake has run.
    /// </summary>
    public static event OnInitAwakeHandler InitAwake;

    private enum NotificationTyp
    {
        None,
        WakeUp,
        MoodLevel,
        OneDayAway,
        ThreeDayAway,
        OneWeekAway,
        TwoWeeksAway,
        VideoGamesFunAt100,
        VideoGamesEnergyAt0,
        HungerAt0,
        HygieneAt0,
        FunAt0,
        FunCanHarvested,
        DayTimeTask,
        NeedTimeTask,
        SoftgateTaskExpired
    }

    private const string Environment_MEDIA_MOUNTED = "mounted";

    /// <summary>
    /// Static copy of IsDebugEnabled, set at the end of Start so other code can read it without the
    /// instance; the editor path returns before it is set.
    /// </summary>
    public static bool IsDebuggingEnabled;

    public Enums.AppState AppStatus;
    public bool IsDebugEnabled;
    public bool ShowAppOfTheDay;
    public bool SupportActive;
    /// <summary>
    /// Parsed from the change log key "SecondChanceCost"; a value of 0 or below turns
    /// SecondChanceActive off.
    /// </summary>
    public int SecondChanceCost = 3;
    public bool EnableVideoRecording;
    public Enums.EnvEvents CurrentEvent;
    [HideInInspector] public bool ShowEvent;
    [HideInInspector] public bool ShowMiniGameWheelOfFortune;
    public string ReleaseId;
    public int BuildVersion;
    public GameObject LauncherUI;
    public GameObject RetryButton;
    public UILabel ProgressLabel;
    public UILabel SpeedLabel;
    public UILabel InfoLabel;
    public UILabel TippLabel;
    public UILabel VersionLabel;
    public UITexture ProgressSprite;
    public AnalyticsTools AnalyticTools = new AnalyticsTools();
    public Advertisement Ads = new Advertisement();
    [HideInInspector] public bool ShowSponsorPay = true;
    /// <summary>
    /// The inspector clamps this to 0.1–10, but a value parsed from the change log is assigned
    /// without a clamp.
    /// </summary>
    [Range(0.1f, 10)] public float MiniGameCoinMultiplicator = 1f;
    public string ServerURL = "http://api.example/";
    /// <summary>
    /// In the editor this list is used as configured in the inspector; otherwise ParseChangeLog
    /// clears it and rebuilds it from the change log's "assetfiles" array.
    /// </summary>
    public List<AssetBundleContainer> AssetBundles = new List<AssetBundleContainer>();

    public bool SecondChanceActive
    {
        get { return SecondChanceCost > 0; }
    }

    public bool ShowBonusBoostMiniGameChallenge { get; private set; }

    //AndroidManifest
    private string obbFilePath;
    /// <summary>
    /// Java Environment class handle; DownloadObbExtension assigns it before calling
    /// GetExpansionFilePath, which depends on it being set.
    /// </summary>
    private static AndroidJavaClass Environment;
    /// <summary>
    /// Package name read from the current activity by PopulateOBBData; it becomes the last folder
    /// of the expansion path.
    /// </summary>
    private static string obb_package;
    private static int obb_version;

    /// <summary>
    /// tryLoading turns on the polling in Update, and ready4Init records that all five bundle types
    /// are loaded; the five short flags each mark one type as seen in the Load state.
    /// </summary>
    private bool tryLoading;
    private bool ready4Init;
    private bool env;
    private bool bal;
    private bool itm;
    private bool snd;
    private bool chr;
    public bool IsEditor;
    public string BuildId;
    public string InviteCodeURL;
    /// <summary>
    /// Shared by both download loops: it marks that a slow reading (under 10 KB/s) has started a
    /// timer in lastTimeCheckDownloadSpeed.
    /// </summary>
    private bool checkDownloadSpeed = false;
    private DateTime lastTimeCheckDownloadSpeed = DateTime.Now;


    /// <summary>
    /// Set in both Awake and Start so the reference exists before other objects' Start methods run.
    /// </summary>
    public static LaunchController Instance = null;

    /// <summary>
    /// Registers this instance early so that objects reaching Instance from their own Start find it
    /// set.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        Instance = this;

        // Each stored crash report is sent to analytics before anything else runs.
        var reports = CrashReport.reports;
        foreach (var crashReport in reports)
        {
            Analytics.LogError("CrashReport", crashReport.text, true);
        }

        // beim Starten der Editor-Version wird direkt der Gärtner geladen, womit die Datein im Editor verwendet werden
        if (IsEditor)
        {
            // The editor path skips the change log and downloads and instantiates from the
            // inspector-configured AssetBundles; it also returns before VersionLabel and
            // IsDebuggingEnabled are set.
            StartCoroutine(Instantiate());
            return;
        }

        // von Server ChangeLog laden
        if (Application.internetReachability != NetworkReachability.NotReachable)
            StartDownloadProcedure();
        else
            LoadFromPlayerPrefs();

        if (VersionLabel != null)
        {
            // Debug builds show BuildId, others show ReleaseId; e.g. ReleaseId "1.2.3" against
            // BuildId "Debug_" in a debug build shows "Debug_".
            VersionLabel.text = IsDebugEnabled ? BuildId : ReleaseId;
        }

        IsDebuggingEnabled = IsDebugEnabled;
    }

    // Update is called once per frame
    private void Update()
    {
        // Polls only after LoadAssets has set tryLoading.
        if (!tryLoading)
            return;

        // The flags stay set across frames, so the five types may reach Load in different frames;
        // a type that never reaches Load keeps the game from starting.
        foreach (var assetBundle in AssetBundles)
        {
            if (assetBundle.AssetTyp == AssetTyp.Environment &&
                assetBundle.bundleState == BundleLoadState.Load)
                env = true;
            if (assetBundle.AssetTyp == AssetTyp.Balancing &&
                assetBundle.bundleState == BundleLoadState.Load)
                bal = true;
            if (assetBundle.AssetTyp == AssetTyp.Item &&
                assetBundle.bundleState == BundleLoadState.Load)
                itm = true;
            if (assetBundle.AssetTyp == AssetTyp.Sound &&
                assetBundle.bundleState == BundleLoadState.Load)
                snd = true;
            if (assetBundle.AssetTyp == AssetTyp.Character &&
                assetBundle.bundleState == BundleLoadState.Load)
                chr = true;

            if (env && bal && itm && snd && chr)
                ready4Init = true;
        }
        // tryLoading is cleared before the coroutine starts, so Instantiate runs only once per
        // loading attempt.
        if (ready4Init)
        {
            tryLoading = false;
            StartCoroutine(Instantiate());
        }
    }

    public void SetAdsOff()
    {
        if (Ads != null)
        {
            Ads.SetAllAdsOff();
        }
    }

    /// <summary>
    /// Instantiates the prefabs that Instantiate collected into GameObjects, then lets the game
    /// initialise in a fixed order: evolution data, the InitAwake event, the LoadSavegame event,
    /// then the banner swap.
    /// </summary>
    public void DeleteLauncherAndInitGameContent()
    {
        SetObjectsActive();

        // player controller is already instantiated and needs the evo data loaded
        EvolutionController.Instance.PreInitAwake();
        InitAwake();

        LoadSavegame();

        GoogleMobileAdsController.Instance.BannerViewTop.Hide();
        // The bottom banner is requested only when either screen that uses it is enabled.
        if (Ads.ShowTimebreakerBottomBanner || Ads.ShowFreeCreditsBottomBanner)
        {
            GoogleMobileAdsController.Instance.RequestBottomBanner();
        }

        if (LauncherUI != null)
            LauncherUI.SetActive(false);


        // Actual destruction is deferred to the coroutine; here the launcher is only hidden.
        StartCoroutine(DeleteLauncherSzene());
    }

    /// <summary>
    /// Waits two frames so the new content has run its setup, destroys the launcher widgets, frees
    /// unused assets and starts Adjust tracking.
    /// </summary>
    IEnumerator DeleteLauncherSzene()
    {
        // that the content is really instantiated
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // delete launch screen
        Destroy(LauncherUI);
        Destroy(ProgressLabel);
        Destroy(SpeedLabel);
        Destroy(InfoLabel);
        Destroy(TippLabel);
        Destroy(VersionLabel);
        Destroy(ProgressSprite);

        // The fields are cleared after Destroy so later null checks on them, such as those in the
        // download loops, skip them.
        LauncherUI = null;
        ProgressLabel = null;
        SpeedLabel = null;
        InfoLabel = null;
        TippLabel = null;
        VersionLabel = null;
        ProgressSprite = null;

        Resources.UnloadUnusedAssets();

        // Production tracking needs a BuildId containing the release marker (as SetBuildId(false)
        // produces), a non-editor run and AdjustIO on; anything else falls into the sandbox branch
        // with verbose logging.
        if (BuildId.Contains("_Hi_Frog_") && !Application.isEditor && AnalyticTools.AdjustIO)
        {
            Adjust.appDidLaunch("YOUR_ADJUST_APP_TOKEN", AdjustUtil.AdjustEnvironment.Production, AdjustUtil.LogLevel.Info, false);
            AdjustIoController.Instance.ReceiveCallback();
            Adjust.trackEvent("YOUR_ADJUST_EVENT_TOKEN", null);
        }
        else
        {
            Adjust.appDidLaunch("YOUR_ADJUST_APP_TOKEN", AdjustUtil.AdjustEnvironment.Sandbox, AdjustUtil.LogLevel.Verbose, false);
            AdjustIoController.Instance.ReceiveCallback();
            Adjust.trackEvent("YOUR_ADJUST_EVENT_TOKEN", null);
        }

        Analytics.LogScreen("Start Game", null, true);
    }

    /// <summary>
    /// Offline path: it reuses the last stored change log only if it was stored under the current
    /// CurrentBundleVersion.Version, because an older log may list bundles this build can no longer
    /// use.
    /// </summary>
    void LoadFromPlayerPrefs()
    {
        // The log and version are written together at the end of ParseChangeLog, so a missing log
        // means no successful parse has happened yet.
        var json = PlayerPrefs.GetString("AssetBundleInfos", String.Empty);
        if (string.IsNullOrEmpty(json))
        {
            ShowRetryButton();
        }
        else
        {
            if (PlayerPrefs.GetInt("CurrentBundleVersion", 0) == CurrentBundleVersion.Version)
            {
                ParseChangeLog(json);
            }
            else
            {
                ShowRetryButton();
            }
        }
    }

    /// <summary>
    /// Resets the loading state and restarts the change log fetch. The coroutine is started by name
    /// so that StopCoroutine by name can cancel a fetch still running from an earlier attempt.
    /// </summary>
    public void StartDownloadProcedure()
    {
        tryLoading = false;
        ready4Init = false;
        env = false;
        bal = false;
        itm = false;
        for (int i = 0; i < AssetBundles.Count; i++)
        {
            // Marks every listed bundle Unload so Update cannot see a stale Load state from an
            // earlier attempt.
            AssetBundles[i].bundleState = BundleLoadState.Unload;
        }

        RetryButton.SetActive(false);

        StopCoroutine("GetAssetsOnServer");
        StartCoroutine("GetAssetsOnServer");
    }

    /// <summary>
    /// Picks the change log URL by platform: a local file path on Windows and macOS, and the
    /// download server plus BuildId on Android and iOS.
    /// </summary>
    IEnumerator GetAssetsOnServer()
    {
        string url = string.Empty;

        string downloadServerPath = "https://assetbundles.example/";


        // windows local *
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            string localWindowsAssetBundlePath = "file:///P:/AssetBundles/";
            url = localWindowsAssetBundlePath + "StandaloneWindows64/ChangeLog.json";
        }

        // mac local *
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            string localOSXAssetBundlePath = "file:///Volumes/Projekt/AssetBundles/";
            url = localOSXAssetBundlePath + "StandaloneOSXUniversal/ChangeLog.json";
        }

        // android
        else if (Application.platform == RuntimePlatform.Android)
        {
            // BuildId is part of the path, e.g. "1_2_3_Hi_Frog_" gives
            // "…/1_2_3_Hi_Frog_Android/ChangeLog.json", so each release reads its own log.
            url = downloadServerPath + BuildId + "Android/ChangeLog.json";
        }

        //iOS
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = downloadServerPath + BuildId + "iOS/ChangeLog.json";
        }

        // On any other platform url stays empty and the request is expected to fail, which leads
        // to the PlayerPrefs fallback.
        using (var www = new WWW(url))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                DebugController.Log("WWW Error: " + www.error);
                // A failed request falls back to the stored change log, which shows the retry
                // button if none is usable.
                LoadFromPlayerPrefs();
            }
            else
            {
                ParseChangeLog(www.text);
            }
        }
    }

    /// <summary>
    /// Applies a change log. "data.assetfiles" is required and replaces AssetBundles; every other
    /// top-level key is optional and only overwrites its setting when present with the right JSON
    /// type.
    /// </summary>
    void ParseChangeLog(string text)
    {
        var jsonFile = new JSONObject(text);

        var obbFields = jsonFile.GetField("obbFile");
        if (obbFields != null)
            obbFilePath = obbFields.str;

        JSONObject jsonData = jsonFile.GetField("data");
        // Without "data" it returns before AssetBundles is changed, before the log is stored and
        // before any download starts, so the launcher waits with no retry button.
        if (jsonData == null)
        {
            DebugController.Log("data is null");
            return;
        }
        var assetFiles = jsonData.GetField("assetfiles");

        AssetBundles.Clear();
        //Parsing
        foreach (var jsonAssetFile in assetFiles.list)
        {
            var assetFile = new AssetBundleContainer();
            assetFile.AssetName = jsonAssetFile.GetField("name").str;
            // The CRC comes as a string and is converted to UInt32; a non-numeric string throws
            // here and stops the parse.
            assetFile.CRC = Convert.ToUInt32(jsonAssetFile.GetField("crc").str);
            assetFile.VersionNumber = (int)jsonAssetFile.GetField("version").n;
            assetFile.Path = jsonAssetFile.GetField("path").str;
            assetFile.Size = (int)jsonAssetFile.GetField("size").n;
            // The numeric "assettyp" is cast straight to the enum, so its numbers must match the
            // AssetTyp declaration order.
            assetFile.AssetTyp = (AssetTyp)(int)jsonAssetFile.GetField("assettyp").n;

            AssetBundles.Add(assetFile);
        }

        var field = jsonFile.GetField("showSponsorPay");
        if (field != null && field.IsBool)
        {
            ShowSponsorPay = field.b;
        }
        var field2 = jsonFile.GetField("showAppOfTheDay");
        if (field2 != null && field2.IsBool)
        {
            ShowAppOfTheDay = field2.b;
        }

        var field3 = jsonFile.GetField("showLauncherTopBanner");
        if (field3 != null && field3.IsBool)
        {
            Ads.ShowLauncherTopBanner = field3.b;
        }
        var field4 = jsonFile.GetField("showTimebreakerBottomBanner");
        if (field4 != null && field4.IsBool)
        {
            Ads.ShowTimebreakerBottomBanner = field4.b;
        }
        var field5 = jsonFile.GetField("showTimebreakerInterstitial");
        if (field5 != null && field5.IsBool)
        {
            Ads.ShowTimebreakerInterstitial = field5.b;
        }
        var field6 = jsonFile.GetField("showLevelUpInterstitial");
        if (field6 != null && field6.IsBool)
        {
            Ads.ShowLevelUpInterstitial = field6.b;
        }
        var field7 = jsonFile.GetField("showFreeCreditsBottomBanner");
        if (field7 != null && field7.IsBool)
        {
            Ads.ShowFreeCreditsBottomBanner = field7.b;
        }
        var field8 = jsonFile.GetField("showDashboardTopBanner");
        if (field8 != null && field8.IsBool)
        {
            Ads.ShowDashboardTopBanner = field8.b;
        }
        var field9 = jsonFile.GetField("showInterstitialForLovooMale");
        if (field9 != null && field9.IsBool)
        {
            Ads.ShowInterstitialForLovooMale = field9.b;
        }

        var support = jsonFile.GetField("support");
        if (support != null && support.IsBool)
        {
            SupportActive = support.b;
        }

        var secondChanceCost = jsonFile.GetField("SecondChanceCost");
        if (secondChanceCost != null && secondChanceCost.IsNumber)
        {
            SecondChanceCost = (int) secondChanceCost.n;
        }

        var useFlurry = jsonFile.GetField("useFlurry");
        if (useFlurry != null && useFlurry.IsBool)
        {
            AnalyticTools.Flurry = useFlurry.b;
        }

        var useGoogleAnalytics = jsonFile.GetField("useGoogleAnalytics");
        if (useGoogleAnalytics != null && useGoogleAnalytics.IsBool)
        {
            AnalyticTools.GoogleAnalytics = useGoogleAnalytics.b;
        }

        var useOwnAnalytics = jsonFile.GetField("useOwnAnalytics");
        if (useOwnAnalytics != null && useOwnAnalytics.IsBool)
        {
            AnalyticTools.OwnAnalytics = useOwnAnalytics.b;
        }

        var useAdjustIO = jsonFile.GetField("useAdjustIO");
        if (useAdjustIO != null && useAdjustIO.IsBool)
        {
            AnalyticTools.AdjustIO = useAdjustIO.b;
        }

        var showEvent = jsonFile.GetField("showEvent");
        if (showEvent != null && showEvent.IsBool)
        {
            ShowEvent = showEvent.b;
        }

        var showMiniGameWheelOfFortune = jsonFile.GetField("showMiniGameWheelOfFortune");
        if (showMiniGameWheelOfFortune != null && showMiniGameWheelOfFortune.IsBool)
        {
            ShowMiniGameWheelOfFortune = showMiniGameWheelOfFortune.b;
        }

        var miniGameCoinMultiplicator = jsonFile.GetField("miniGameCoinMultiplicator");
        if (miniGameCoinMultiplicator != null && miniGameCoinMultiplicator.IsNumber)
        {
            MiniGameCoinMultiplicator = miniGameCoinMultiplicator.n;
        }

        var serverURL = jsonFile.GetField("serverURL");
        if (serverURL != null && serverURL.IsString)
        {
            ServerURL = serverURL.str;
        }


        var envEvent = jsonFile.GetField("CurrentEvent");
        if (envEvent != null)
        {
            try
            {
                // A missing or unknown event name falls back to None rather than stopping the
                // parse.
                CurrentEvent = (Enums.EnvEvents)Enum.Parse(typeof(Enums.EnvEvents), envEvent.str);
            }
            catch (Exception)
            {
                CurrentEvent = Enums.EnvEvents.None;
            }
        }

        var appState = jsonFile.GetField("AppStatus");
        if (appState != null)
        {
            try
            {
                // An unknown state name falls back to Live.
                AppStatus = (Enums.AppState)Enum.Parse(typeof(Enums.AppState), appState.str);
            }
            catch (Exception)
            {
                AppStatus = Enums.AppState.Live;
            }
        }

        var field10 = jsonFile.GetField("EnableVideoRecording");
        if (field10 != null && field10.IsBool)
        {
            EnableVideoRecording = field10.b;
        }

        var inviteCodeUrl = jsonFile.GetField("InviteCodeURL");
        if (inviteCodeUrl != null)
        {
            InviteCodeURL = inviteCodeUrl.str;
        }

        // Stored only after a successful parse, and tagged with the bundle version that
        // LoadFromPlayerPrefs checks later.
        PlayerPrefs.SetString("AssetBundleInfos", text);
        PlayerPrefs.SetInt("CurrentBundleVersion", CurrentBundleVersion.Version);

        StartCacheOrDownload();
    }

    /// <summary>
    /// Stops both possible running steps first, so a retry never leaves two downloads running at
    /// the same time.
    /// </summary>
    void StartCacheOrDownload(bool redownloadOBB = false)
    {
        StopCoroutine("CacheOrDownload");
        StopCoroutine("DownloadObbExtension");

        // solve this by provideing an obbfile to the editor runs
        if (BuildId == "Debug_")
            StartCoroutine("CacheOrDownload");
        else
            StartCoroutine("DownloadObbExtension", redownloadOBB);
    }

	/// <summary>
	/// Makes sure the expansion file named in the change log sits in the app's obb folder. It
	/// reuses an existing copy, otherwise empties the folder, downloads the file, asks an Android
	/// activity to use it, then continues with CacheOrDownload.
	/// </summary>
	IEnumerator DownloadObbExtension(bool redownloadOBB = false)
	{
		Environment = new AndroidJavaClass("android.os.Environment");
		string expansionFilePath = GetExpansionFilePath();
		if (string.IsNullOrEmpty(obbFilePath))
		{
			Debug.LogError("Error: No Obb-File ");
			yield break;
		}
		if (string.IsNullOrEmpty(expansionFilePath))
		{
			ShowRetryButton();
			yield break;
		}
		// Substring keeps the slash, e.g. ".../files/main.obb" gives "/main.obb", so the name can
		// be appended straight to the folder path.
		var index = obbFilePath.LastIndexOf("/");
		var filename = obbFilePath.Substring(index);
		var dirInfo = new DirectoryInfo(expansionFilePath);

		if (dirInfo.Exists)
		{
			// With redownloadOBB every file is deleted first, so the existence check below fails
			// and a fresh download follows.
			if (redownloadOBB)
			{
				// delete all files and load new obb
				foreach (var fileInfo in dirInfo.GetFiles())
				{
					fileInfo.Delete();
				}
			}

			if (File.Exists(expansionFilePath + "/" + filename))
			{
                StartCoroutine("CacheOrDownload");
                    yield break;
			}
			else
			{
				// A folder without the expected file is emptied so older expansion files do not
				// stay next to the new one.
				var files = dirInfo.GetFiles();
				foreach (var fileInfo in files)
				{
					fileInfo.Delete();
				}
			}
		}
		else
		{
			Directory.CreateDirectory(expansionFilePath);
		}

		InfoLabel.text = Localization.Get("AssetTyp.Weather");

		// download obb-file
		var downloadSuccessfull = false;
		using (WWW www = new WWW(obbFilePath))
		{
			DateTime startTime = DateTime.Now;
			while (!www.isDone)
			{
                yield return null;

				//check if download times out
				var internetWarningTime = DateTime.Now.Subtract(startTime).TotalMinutes > 1;
				// After one minute with under 5% progress the retry button appears; the
				// activeInHierarchy check keeps it from being set again on every frame.
				if (internetWarningTime && www.progress < 0.05f && !RetryButton.activeInHierarchy)
				{
					InfoLabel.text = Localization.Get("LaunchController.CheckConnection");
					ProgressLabel.text = string.Empty;
					RetryButton.SetActive(true);
				}

				// The info text changes at one third and two thirds of progress, with progress
				// running from 0 to 1.
				if (www.progress > 0.33 && www.progress < 0.66)
				{
					InfoLabel.text = Localization.Get("AssetTyp.Controller");
				}
				if (www.progress > 0.66 && www.progress < 1f)
				{
					InfoLabel.text = Localization.Get("AssetTyp.Gui");
				}

				if (ProgressSprite != null)
					ProgressSprite.fillAmount = www.progress;

				if (ProgressLabel != null)
				{
					if (www.progress > 0f)
					{
						// KB/s is the fixed byte constant times progress, divided by the elapsed
						// seconds and by 1024, then truncated to int.
						float downloadSpeed = (int)(27262976 * www.progress / DateTime.Now.Subtract(startTime).TotalSeconds /
							1024);
						ProgressLabel.text = string.Format("Downloading {0} % ({1} KB/s)", (int)(www.progress * 100),
							downloadSpeed);

						// The first reading under 10 KB/s starts a timer. If speed is still under
						// 10 more than 10 seconds later, the slow-connection text is shown and the
						// flag is cleared, so the next slow frame starts a new 10-second window.
						if (downloadSpeed < 10 && checkDownloadSpeed == false)
						{
							checkDownloadSpeed = true;
							lastTimeCheckDownloadSpeed = DateTime.Now;
						}

						if (downloadSpeed < 10 && checkDownloadSpeed)
						{
							if (DateTime.Now.Subtract(lastTimeCheckDownloadSpeed).TotalSeconds > 10)
							{
								checkDownloadSpeed = false;
								lastTimeCheckDownloadSpeed = DateTime.Now;
								InfoLabel.text = Localization.Get("LaunchController.SlowConnection");
							}
						}
					}
				}
			}

			if (!string.IsNullOrEmpty(www.error))
			{
				DebugController.Log(www.error);
				InfoLabel.text = Localization.Get("LaunchController.ErrorConnection");
			}
			else
			{
				// Written only after a download without error, so a failed download leaves the
				// folder empty.
				File.WriteAllBytes(expansionFilePath + filename, www.bytes);
				downloadSuccessfull = true;
			}
		}

		if (downloadSuccessfull)
		{
			PopulateOBBData();

			AndroidJavaObject context;
			using (
				var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				context = jc.GetStatic<AndroidJavaObject>("currentActivity");
			}

			var callerClass = new AndroidJavaClass("de.elvavo.PauseResumeActivity");
			var intent = new AndroidJavaObject("android.content.Intent", context, callerClass);
			// The full file path goes to the activity as the "obbPath" extra.
			intent.Call<AndroidJavaObject>("putExtra", "obbPath", expansionFilePath + filename);
			DebugController.Log("Call MountOBB " + expansionFilePath + filename);
			context.Call("startActivity", intent);
			DebugController.Log("Call MountOBB finished");

			// The one-second pause gives the started activity time to act before the bundles are
			// loaded.
			yield return new WaitForSeconds(1);


			// cache or download assetbundles
			StartCoroutine("CacheOrDownload");
		}
		else
		{
			InfoLabel.text = Localization.Get("LaunchController.CheckConnection");
			ProgressLabel.text = string.Empty;
			RetryButton.SetActive(true);
		}
	}

    /// <summary>
    /// Returns "&lt;external storage&gt;/Android/obb/&lt;package name&gt;", or null when external
    /// storage is not mounted; callers treat null as a reason to retry.
    /// </summary>
    public static string GetExpansionFilePath()
    {
        PopulateOBBData();

        if (Environment.CallStatic<string>("getExternalStorageState") != Environment_MEDIA_MOUNTED)
        {
            return null;
        }

        using (
            var path =
                Environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
        {
            var fullPath = path.Call<string>("getPath", new object[] { });
            return String.Format("{0}/{1}/{2}", fullPath, "Android/obb", obb_package);
        }
    }

    /// <summary>
    /// Reads the package name from the current Unity activity into obb_package;
    /// GetExpansionFilePath calls it first so the path has the package folder.
    /// </summary>
    private static void PopulateOBBData()
    {
        // Using UnityPlayer to get package name and version number
        using (
            var up =
                new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (
            var ca =
                up.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            obb_package = ca.Call<string>("getPackageName");

            ca.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getPackageInfo", obb_package, 0);
        }
    }

    /// <summary>
    /// The local flag is set when any bundle's version is not in the cache, and the method returns
    /// its inverse; an empty list counts as fully cached.
    /// </summary>
    bool AllAssetBundlesCached()
    {
        bool cached = false;
        for (int cnt = 0; cnt < AssetBundles.Count; cnt++)
        {
            AssetBundleContainer assetBundleContainer = AssetBundles[cnt];

            if (!Caching.IsVersionCached(assetBundleContainer.Path, assetBundleContainer.VersionNumber))
            {
                cached = true;
            }
        }
        return !cached;
    }

    /// <summary>
    /// Loads every listed bundle through Unity's versioned cache and counts the successes. It
    /// starts LoadAssets only when every bundle succeeded and the cache check still passes;
    /// otherwise it shows the retry button.
    /// </summary>
    IEnumerator CacheOrDownload()
    {
        // Wait for the Caching system to be ready
        while (!Caching.ready)
        {
            yield return null;
        }
        bool downloadStarted = false;

        if (!AllAssetBundlesCached())
        {
            // If even one bundle is missing, the whole cache is cleared, so every bundle downloads
            // fresh at the current versions.
            Caching.CleanCache();
        }

        ProgressSprite.fillAmount = 0;

        var downloadSuccessfullCnt = 0;
        for (int cnt = 0; cnt < AssetBundles.Count; cnt++)
        {
            AssetBundleContainer assetBundleContainer = AssetBundles[cnt];

            InfoLabel.text = Localization.Get("AssetTyp."+assetBundleContainer.AssetTyp);

            // Bundles already cached are only counted here; their assetBundle stays unset, and
            // LoadAssets loads them later.
            if (Caching.IsVersionCached(assetBundleContainer.Path, assetBundleContainer.VersionNumber))
            {
                DebugController.Log(assetBundleContainer.AssetName + " is already cached");
                downloadSuccessfullCnt++;
            }
            else
            {
                // Fill shows the share of bundles before this one, e.g. the third of four (cnt 2)
                // gives 0.5.
                ProgressSprite.fillAmount = cnt / (float)AssetBundles.Count;

                if (!downloadStarted)
                    Analytics.LogScreen("Download", new[] { "Download:Started" }, false);
                downloadStarted = true;

                DateTime startTime = DateTime.Now;

                // Reset for every bundle so a slow reading from the previous bundle does not carry
                // over its timer.
                checkDownloadSpeed = false;

                using (
                    WWW www = WWW.LoadFromCacheOrDownload(assetBundleContainer.Path,
                        assetBundleContainer.VersionNumber, assetBundleContainer.CRC))
                {
                    while (!www.isDone)
                    {
                        yield return null;

                        //check if download timed out
                        var internetWarningTime = DateTime.Now.Subtract(startTime).TotalMinutes > 1;
                        if (internetWarningTime && www.progress < 0.05f && !RetryButton.activeInHierarchy)
                        {
                            InfoLabel.text = Localization.Get("LaunchController.CheckConnection");
                            ProgressLabel.text = string.Empty;
                            RetryButton.SetActive(true);
                        }

                        if (ProgressLabel != null)
                        {
                            if (www.progress > 0)
                            {
                                // Same formula as the expansion download, using this bundle's Size
                                // in bytes; e.g. Size 2048000 at progress 0.25 after 5 seconds
                                // gives 512000/5/1024 = 100 KB/s.
                                float downloadSpeed = (int)(assetBundleContainer.Size * www.progress /
                                    DateTime.Now.Subtract(startTime).TotalSeconds / 1024);
                                ProgressLabel.text = string.Format("Downloading {0} % ({1} KB/s)",
                                    Mathf.RoundToInt(www.progress * 100),
                                    downloadSpeed);

                                if (downloadSpeed < 10 && checkDownloadSpeed == false)
                                {
                                    checkDownloadSpeed = true;
                                    lastTimeCheckDownloadSpeed = DateTime.Now;
                                }

                                if (downloadSpeed < 10 && checkDownloadSpeed)
                                {
                                    if (DateTime.Now.Subtract(lastTimeCheckDownloadSpeed).TotalSeconds > 10)
                                    {
                                        checkDownloadSpeed = false;
                                        lastTimeCheckDownloadSpeed = DateTime.Now;
                                        InfoLabel.text = Localization.Get("LaunchController.SlowConnection");
                                    }
                                }
                            }
                        }
                    }
                    // Finished loading andCached the assetbundle as Cache/AssetName/VersionNumber.unity3d
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        // Any failed bundle clears the cache and sets the count to 0 before
                        // leaving the loop, so the check below cannot pass and the retry button
                        // appears.
                        Caching.CleanCache();
                        DebugController.Log(www.error);
                        InfoLabel.text = Localization.Get("LaunchController.ErrorConnection");

                        downloadSuccessfullCnt = 0;
                        break;
                    }

                    // Downloaded bundles are marked Load right away, so Update counts them without
                    // LoadAssets loading them again.
                    assetBundleContainer.assetBundle = www.assetBundle;
                    assetBundleContainer.bundleState = BundleLoadState.Load;

                    downloadSuccessfullCnt++;

                    yield return www;
                }
            }
        }
        if (downloadSuccessfullCnt == AssetBundles.Count)
        {
            // Checks the cache again after downloading; if any version is still missing, it clears
            // the cache and shows the retry button rather than starting the game.
            if (!AllAssetBundlesCached())
            {
                Caching.CleanCache();
                ShowRetryButton();
                yield break;
            }

            if (downloadStarted)
                Analytics.LogScreen("Download", new[] { "Download:Finished" }, false);

            if (ProgressLabel != null)
            {
                ProgressLabel.text = string.Empty;
            }

            if (SpeedLabel != null)
            {
                SpeedLabel.text = string.Empty;
            }

            TippLabel.text = GetRandomTip();
            InfoLabel.gameObject.SetActive(false);

            LoadAssets();
        }
        else // Retry
        {
            ShowRetryButton();
        }
    }

    /// <summary>
    /// Shared failure state: the check-connection text, an empty progress label and a visible retry
    /// button.
    /// </summary>
    private void ShowRetryButton()
    {
        InfoLabel.text = Localization.Get("LaunchController.CheckConnection");
        ProgressLabel.text = string.Empty;
        RetryButton.SetActive(true);
    }

    /// <summary>
    /// Starts loading for each bundle that has no AssetBundle yet (for example the ones found in
    /// the cache), then lets Update wait until all five types report Load.
    /// </summary>
    public void LoadAssets()
    {
        foreach (AssetBundleContainer assetBundleContainer in AssetBundles)
        {
            if (assetBundleContainer.assetBundle == null)
            {
                StartCoroutine(assetBundleContainer.LoadAssetBundle());
            }
        }
        tryLoading = true;
    }
    /// <summary>
    /// Filled with prefabs by Instantiate and instantiated by SetObjectsActive; only prefabs that
    /// Resources.Load found are added.
    /// </summary>
    public List<GameObject> GameObjects = new List<GameObject>();

    public void SetObjectsActive()
    {
        foreach (var gameObject in GameObjects)
        {
            Instantiate(gameObject);
        }
    }

    /// <summary>
    /// Creates the saved level from the environment bundle and the character controller, then loads
    /// a fixed list of Resources prefabs into GameObjects. The progress bar moves over that list,
    /// and DeleteLauncherAndInitGameContent is called at the end.
    /// </summary>
    IEnumerator Instantiate()
    {
        var objectsToInstantiate = new List<string>();
        foreach (var assetBundleContainer in AssetBundles)
        {
            switch (assetBundleContainer.AssetTyp)
            {
                case AssetTyp.Environment:
                    // The level name comes from PlayerPrefs, with "WaterfallHills" when none is
                    // saved.
                    string level = PlayerPrefs.GetString("Levelname", "WaterfallHills");
                    Instantiate(assetBundleContainer.GetGameObjectWithName(level));

                    break;
                case AssetTyp.Character:
                    GameObject characterControllerPrefab = GetGameObjectAsset(AssetTyp.Character, "CharacterController");
                    Instantiate(characterControllerPrefab);
                    break;
            }
        }
        // make sure that environment and assetbundle is initialized => .AddComponent of given object
        yield return new WaitForEndOfFrame();

        //start init
        DebugController.Log("load resources");
        objectsToInstantiate.Add("Prefabs/FeedbackController");
        objectsToInstantiate.Add("Prefabs/GameController");
        objectsToInstantiate.Add("Prefabs/PlayerController");
        objectsToInstantiate.Add("Prefabs/Weathersystem");
        objectsToInstantiate.Add("Prefabs/UI Root v3.0");


        DebugController.Log("start init");

        // A new list is created for each run, so a second run does not add the same prefabs twice.
        GameObjects = new List<GameObject>();

        int objectsToInstantiateCnt = 0;

        float startValue = 0;
        if ( ProgressSprite != null)
        {
            startValue = ProgressSprite.fillAmount;
        }

        foreach (var resourcePath in objectsToInstantiate)
        {
            yield return new WaitForEndOfFrame();

            if (resourcePath != null)
            {
                var prefab = Resources.Load(resourcePath) as GameObject;

                if (prefab == null)
                {
                    DebugController.LogWarning("Resource could't be found: " + resourcePath);
                }
                else
                {
                    GameObjects.Add(prefab);

                    objectsToInstantiateCnt++;

                    if (ProgressSprite != null)
                    {
                        // Fills the rest of the bar in equal steps, e.g. start 0.4 with 2 of 5
                        // loaded gives 0.4 + 0.6 × 0.4 = 0.64.
                        ProgressSprite.fillAmount = startValue + (1f - startValue) * (objectsToInstantiateCnt / (float)objectsToInstantiate.Count);
                    }
                }
            }
        }

        if (ProgressSprite != null)
        {
            ProgressSprite.fillAmount = 1;
        }

        DeleteLauncherAndInitGameContent();
    }

    /// <summary>
    /// Returns the lookup result from the first bundle of the given type, even when that bundle
    /// does not contain the name; the warning is logged only when no bundle of that type exists.
    /// The other Get*Asset methods below work the same way for their asset kind.
    /// </summary>
    public GameObject GetGameObjectAsset(AssetTyp assetTyp, string assetName)
    {
        if (string.IsNullOrEmpty(assetName))
            return null;

        foreach (var assetBundleContainer in AssetBundles)
        {
            if (assetBundleContainer.AssetTyp == assetTyp)
                return assetBundleContainer.GetGameObjectWithName(assetName);
        }
        DebugController.LogWarning("Asset " + assetName + " from type " + assetTyp + " not found");
        return null;
    }

    public Texture GetTextureAsset(AssetTyp assetTyp, string assetName)
    {
        if (string.IsNullOrEmpty(assetName))
            return null;

        foreach (var assetBundleContainer in AssetBundles)
        {
            if (assetBundleContainer.AssetTyp == assetTyp)
                return assetBundleContainer.GetTextureWithName(assetName);
        }
        DebugController.LogWarning("Asset " + assetName + " from type " + assetTyp + " not found");
        return null;
    }

    public TextAsset GetTextAsset(AssetTyp assetTyp, string assetName)
    {
        if (string.IsNullOrEmpty(assetName))
            return null;

        foreach (var assetBundleContainer in AssetBundles)
        {
            if (assetBundleContainer.AssetTyp == assetTyp)
                return assetBundleContainer.GetTextWithName(assetName);
        }
        DebugController.LogWarning("Asset " + assetName + " from type " + assetTyp + " not found");
        return null;
    }

    public AudioClip GetAudioAsset(AssetTyp assetTyp, string assetName)
    {
        if (string.IsNullOrEmpty(assetName))
            return null;

        foreach (var assetBundleContainer in AssetBundles)
        {
            if (assetBundleContainer.AssetTyp == assetTyp)
                return assetBundleContainer.GetAudioClipWithName(assetName);
        }
        DebugController.LogWarning("Asset " + assetName + " from type " + assetTyp + " not found");
        return null;
    }

    private string GetRandomTip()
    {
        // Unity's integer Range excludes its upper bound, so the keys run from Tipp.Tipp1 to
        // Tipp.Tipp11.
        return Localization.Get("Tipp.Tipp" + UnityEngine.Random.Range(1, 12));
    }

    /// <summary>
    /// Sets the debug, support and offer flags for one app state and derives BuildId from it; a
    /// value with no case here throws.
    /// </summary>
    public void ApplyPresets(Enums.AppState appState)
    {
        switch (appState)
        {
            case Enums.AppState.Live:
                IsDebugEnabled = false;
                ShowAppOfTheDay = true;
                SupportActive = true;
                ShowSponsorPay = true;
                ShowBonusBoostMiniGameChallenge = false;
                SetBuildId(false);
                break;
            case Enums.AppState.Review:
                IsDebugEnabled = false;
                ShowAppOfTheDay = false;
                SupportActive = false;
                ShowSponsorPay = true;
                ShowBonusBoostMiniGameChallenge = false;
                SetBuildId(false);
                break;
            case Enums.AppState.Debug:
                IsDebugEnabled = true;
                ShowAppOfTheDay = true;
                SupportActive = true;
                ShowSponsorPay = true;
                ShowBonusBoostMiniGameChallenge = false;
                SetBuildId(true);
                break;
            default:
                throw new ArgumentOutOfRangeException("appState");
        }
    }

    /// <summary>
    /// Release ids turn into the server folder name, e.g. "1.2.3" becomes "1_2_3_Hi_Frog_", which
    /// is also the marker that DeleteLauncherSzene checks for production tracking.
    /// </summary>
    void SetBuildId(bool isDebug)
    {
        if (isDebug)
        {
            BuildId = "Debug_";
        }
        else
        {
            var dots = ReleaseId.Replace('.', '_');
            var buildId = dots + "_Hi_Frog_";
            BuildId = buildId;
        }
    }

}
