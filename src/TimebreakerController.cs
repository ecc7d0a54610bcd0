/*
 * Runs the rest phase that follows energy exhaustion. When NeedController reports energy at or
 * below zero, it waits until nothing in the UI or gameplay blocks it. It then puts the character
 * to sleep in the shelter, records the recovery duration and raises a countdown event each second.
 * The phase ends through StopTimebreaker or one of the SkipTimebreaker options. Balancing values
 * come from an XML text asset. The in-phase flag, last update time and video-skip flag persist as
 * JSON under one PlayerPrefs key, while start time and duration use their own keys.
 * SendRemainingTime only counts after LaunchController's InitAwake event sets isInitialized.
 */
using UnityEngine;
using System.Xml;

public class TimebreakerController : MonoBehaviour, ISaveController
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken instance is the one referenced.
    /// </summary>
    public static TimebreakerController Instance;
    /// <summary>
    /// Fallback balancing XML, used when LaunchController returns no Timebreaker asset.
    /// </summary>
    public TextAsset DefaultTimebreakerTextAsset;
    public bool _debug;

    /// <summary>
    /// These defaults hold unless ReadXml finds the matching element in the balancing XML.
    /// </summary>
    private int maxEnergyValue = 100;
    //Readable from Xml:
    private int minEnergyValue;
    /// <summary>
    /// Multiplier in GetSecondsTillVitalityRefreshed that turns minutes of sleep into seconds.
    /// </summary>
    private int updateInterval = 60; // in seconds
    private int actionFeed;
    private int actionWash = 2;
    private int actionPlayMinigames = 3;
    private int actionPlayToy = 2;
    private int actionGesturesWithReward = 2;
    private int actionGesturesWithoutReward = 2;

    private int actionEasyTask = 3;
    private int actionMiddleTask = 2;
    private int actionHardTask = 4;
    private int actionSkipTask;

    /// <summary>
    /// Saved as ticks by SaveValues; on load, a value lying in the future is replaced by the
    /// current time.
    /// </summary>
    private System.DateTime lastUpdate; //last Timestamp on which we reduced the energy in battery

    private int karmaForRecoverInTutorial = 1;
    /// <summary>
    /// Recovery duration computed on entry to the phase, stored as TimebreakerSeconds and restored
    /// by LoadValues.
    /// </summary>
    public int TotalSecondsInTimebreaker { get; private set; }
    private System.DateTime timebreakerStartTime;
    public bool IsInTimebreaker;
    private bool isInitialized = false;
    /// <summary>
    /// Armed by StartTimebreaker; the waiting coroutine enters the phase only if this is still true
    /// when its wait ends, and it clears the flag so only one coroutine enters.
    /// </summary>
    private bool checkForTimebreaker = false;
    private bool isVisiting = false;

    private bool isPreparingForTimebreaker = false;

    public delegate void TimebreakerTriggeredAction(bool isInTimebreaker);
    public static event TimebreakerTriggeredAction OnTimebreakerTriggered;

    public delegate void TimebreakerTimeToFinishUpdatedAction(int secondsLeft, int totalSeconds);
    public static event TimebreakerTimeToFinishUpdatedAction OnTimebreakerTimeToFinishUpdated;

    /// <summary>
    /// Set by the video skip; the next StartTimebreaker call resets it and returns without
    /// starting, so one start is swallowed. The flag is persisted in the save JSON.
    /// </summary>
    public bool UserSkippedTimebreakerByVideo { get; set; }

    public bool RecoverTimebreakerAfterLoad { get; set; }


    public float XpGainPerMinuteSleeping { get; private set; }

    #region awake and events
    private void Awake()
    {
        Instance = this;

        LaunchController.InitAwake += new LaunchController.OnInitAwakeHandler(InitAwake);
        NeedController.OnEnergyChanged += new NeedController.OnEnergyChangedHandler(OnEnergyChanged);
    }

    /// <summary>
    /// At zero or below, the phase is requested only if not already in it, and the request is
    /// logged with the current level. Any positive value restarts the countdown coroutine by name
    /// so a single copy runs. That copy stops at once unless initialized and in the phase.
    /// </summary>
    private void OnEnergyChanged(int energyPercentage)
    {
        if (energyPercentage <= 0)
        {
            if (!IsInTimebreaker)
            {
                StartTimebreaker();
                Analytics.LogEvent("Timebreaker", string.Empty, "Start", "Level", LevelController.Instance.GetCurrentLevel());
            }
        }
        else
        {
            StopCoroutine("SendRemainingTime");
            StartCoroutine("SendRemainingTime");
        }
    }

    private void InitAwake()
    {
        isInitialized = true;
    }
    #endregion

    #region Handling of Timebreaker
    /// <summary>
    /// Polled every fixed update by CheckFrogToSetTimebreaker. The phase may begin only when none
    /// of these toy, tutorial, menu, panel, level-up, minigame, challenge or recording states is
    /// active. Every singleton referenced here except LipSync must exist.
    /// </summary>
    private bool CanGoIntoTimebreaker()
    {
        if (ToyController.Instance.PlayingWithToySession)
        {
            return false;
        }

        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return false;
        }

        if (MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed)
        {
            return false;
        }

        if (MenuCamera.Instance.FrogIsLiftedUp)
        {
            return false;
        }

        if (GUIController.Instance.IsAnyPanelOpen())
        {
            return false;
        }

        if (GUIController.Instance.DarkBackground.activeSelf)
        {
            return false;
        }

        if (!GUIController.Instance.BottomButtonsAreAvailable())
        {
            return false;
        }

        if (GUIController.Instance.IsGuiPreparedForLevelUp())
        {
            return false;
        }

        if (AnimationController.Instance.IsPlayingMinigames)
        {
            return false;
        }

        if (BonusBoostController.Instance.ActualBonusBoostMode == BonusBoostController.BonusBoostMode.IsInChallenge)
        {
            return false;
        }

        if (LipSync.Instance != null && LipSync.Instance.IsRecordingVideo)
        {
            return false;
        }

        return true;
    }    

    /// <summary>
    /// A pending video skip consumes this call, and a TimebreakerGui at the front of
    /// FeedbackPanelStack also aborts it. Otherwise the call arms checkForTimebreaker and starts
    /// polling. Callers are the energy event, CheckTimebreakerDelayed, StopTimebreaker while energy
    /// stays low, and a delayed Invoke after loading a saved phase.
    /// </summary>
    private void StartTimebreaker()
    {
        if(UserSkippedTimebreakerByVideo)
        {
            UserSkippedTimebreakerByVideo = false;
            return;
        }

        if(GUIController.Instance.FeedbackPanelStack.Count > 0)
            if(GUIController.Instance.FeedbackPanelStack[0].GetComponent<TimebreakerGui>() != null)
                return; //the timebreaker panel is visible, so we return

        DebugController.Log(">>> StartTimebreaker: ");
        checkForTimebreaker = true;
        UserSkippedTimebreakerByVideo = false;

        StartCoroutine(CheckFrogToSetTimebreaker());

    }

	public bool IsPreparingForTimebreaker()
	{
		return isPreparingForTimebreaker;
	}

    /// <summary>
    /// Waits one fixed update at a time until CanGoIntoTimebreaker allows entry, then enters with
    /// doSleep false, which marks the character tired instead of sending it to sleep. Repeated
    /// requests each start a coroutine, but the flag lets only the first to finish enter.
    /// </summary>
    System.Collections.IEnumerator CheckFrogToSetTimebreaker()
    {
        while (!CanGoIntoTimebreaker())
        {
            yield return new WaitForFixedUpdate();
        }

        if (checkForTimebreaker)
        {
            checkForTimebreaker = false;
            SetFrogIntoTimebreaker(false);
        }
    }

    /// <summary>
    /// Enters the phase at once with the character sent to sleep, skipping the CanGoIntoTimebreaker
    /// wait.
    /// </summary>
    public void SetFrogToSleepInShelterFromMenuInteraction()
    {
        SetFrogIntoTimebreaker(true, false);
    }

    /// <summary>
    /// The duration is computed from current energy before any state changes. It is stored with the
    /// start time as a Unix timestamp so LoadValues can restore both. The GUI is then switched,
    /// listeners get true and the countdown starts. If the phase is already active and the
    /// character sleeping, the call snaps straight to shelter sleep instead of animating.
    /// </summary>
    private void SetFrogIntoTimebreaker(bool doSleep, bool showTimebreakerPanel = true)
    {
        GUIController.Instance.LockButtons(0.5f);
        BubbleFeedbackAnimationController.Instance.HideBubble();
        int secondsTillVitaRefreshed = GetSecondsTillVitalityRefreshed();
        if (IsInTimebreaker && SleepController.Instance.IsSleeping)
        {
            DebugController.LogWarning("ToDo: Set Camera instant to shelter stage");
            SleepController.Instance.SetSleepOnShelterInstantly();
        }
        else
        {
            if (doSleep) { SleepController.Instance.SendCharacterToSleepOnShelter(true); }
            else { SleepController.Instance.SetTired(); }
        }

        timebreakerStartTime = System.DateTime.Now;
        IsInTimebreaker = true;
        PlayerPrefs.SetInt("TimebreakerSeconds", secondsTillVitaRefreshed);
        PlayerPrefs.SetInt("TimebreakerStartTime", Helpers.UnixTimestampFromDateTime(timebreakerStartTime));
        TotalSecondsInTimebreaker = secondsTillVitaRefreshed;
        lastUpdate = System.DateTime.Now;


        DebugController.Log("is sleeping: " + SleepController.Instance.IsSleeping);
        GUIController.Instance.SetGuiForTimeBreaker();
        GUIController.Instance.LockButtons(1f);

        if (OnTimebreakerTriggered != null)
        {
            OnTimebreakerTriggered(true);
        }

        StartCoroutine("SendRemainingTime");
    }

    /// <summary>
    /// Starts from the current recovery time and subtracts one per second without re-reading
    /// energy. A change in energy therefore shows only when OnEnergyChanged restarts the coroutine.
    /// The loop ends once IsInTimebreaker turns false.
    /// </summary>
    private System.Collections.IEnumerator SendRemainingTime()
    {
        int secondsLeft = GetSecondsTillVitalityRefreshed();

        while (isInitialized && IsInTimebreaker)
        {
            yield return new WaitForSeconds(1f);
            secondsLeft--;

            if(OnTimebreakerTimeToFinishUpdated != null)
            {
                OnTimebreakerTimeToFinishUpdated(secondsLeft, TotalSecondsInTimebreaker);
            }
            
        }
    }

    /// <summary>
    /// Does nothing unless in the phase. When energy is still below 15 percent after waking, a new
    /// phase is requested at once and goes through the usual wait before entering.
    /// </summary>
    public void StopTimebreaker(bool resetUI = true, bool withScreenTransition = true)
    {
        if (IsInTimebreaker)
        {
            IsInTimebreaker = false;
            checkForTimebreaker = false;
            GUIController.Instance.LockButtons(0.5f);

            if(resetUI)
            {
                GUIController.Instance.ResetGuiAfterTimeBreaker();
            }            

            SleepController.Instance.WakeUpCharacterFormSleepInShelter(withScreenTransition);
            AnimationController.Instance.SetFrogInteractions(true);

            if(OnTimebreakerTriggered != null)
            {
                OnTimebreakerTriggered(false);
            }
            
            if (NeedController.Instance.GetEnergyPercentage() < 15)
            {
                StartTimebreaker();
            }
        }
    }

    public bool GetIsPossibleToReplayMinigame()
    {
        return NeedController.Instance.Energy > 0;
    }

    /// <summary>
    /// Adds 25 energy and clears the in-phase flag directly, without StopTimebreaker's GUI reset or
    /// listener notification.
    /// </summary>
    public void RecoverVitalityForLevelUp()
    {
        NeedController.Instance.Energy += (50 / 2);
        IsInTimebreaker = false;
        SleepController.Instance.WakeUpCharacterFormSleepInShelter(true);
    }

    /// <summary>
    /// Fixed karma cost of the Karma skip; the tutorial skip uses karmaForRecoverInTutorial
    /// instead.
    /// </summary>
    public int GetKarmaForRecover()
    {
        return 3;
    }

    /// <summary>
    /// Missing energy divided by energy gained per sleeping minute gives minutes, and multiplying
    /// by updateInterval gives seconds. Example: max 100, energy 40, gain 2 per minute, interval 60
    /// gives 60 / 2 * 60 = 1800 seconds.
    /// </summary>
    public int GetSecondsTillVitalityRefreshed()
    {
        return Mathf.RoundToInt((maxEnergyValue - NeedController.Instance.Energy) / NeedController.Instance.GetEnergyGainPerMinuteSleep() * updateInterval); // in seconds
    }

    public bool GetIsInTimebreaker()
    {
        return IsInTimebreaker;
    }


    /// <summary>
    /// Requests the phase when energy is exhausted and it is not active, and returns true only in
    /// that case.
    /// </summary>
    public bool CheckTimebreakerDelayed()
    {
        if (NeedController.Instance.Energy <= 0 && !IsInTimebreaker)
        {
            StartTimebreaker();
            return true;
        }

        return false;
    }

    /// <summary>
    /// The Tutorial skip charges its karma without checking the balance. The Karma skip charges
    /// only when the balance covers the cost, and otherwise opens the not-enough-karma panel. The
    /// Video skip arms the flag that swallows the next StartTimebreaker before starting the sponsor
    /// engagement. The energy potion plays an animation and stops without a GUI reset or screen
    /// transition. Unknown types only log an error.
    /// </summary>
    public void SkipTimebreaker(TimebreakerSkipType skipType)
    {
        switch (skipType)
        {
            case TimebreakerSkipType.Tutorial:
                {
                    Player.Instance.KarmaRemove(karmaForRecoverInTutorial, Enums.AutoSaveCause.Timebreaker);
                    NeedController.Instance.RecoverEnergyAndActivateUI(maxEnergyValue, 1f, false);
                }
                break;
            case TimebreakerSkipType.Karma:
                {
                    if (Player.Instance.GetKarma() - GetKarmaForRecover() >= 0)
                    {
                        TimebreakerUI.Instance.CloseTimebreakerUI();
                        Player.Instance.KarmaRemove(GetKarmaForRecover(), Enums.AutoSaveCause.Timebreaker);
                        NeedController.Instance.RecoverEnergyAndActivateUI(maxEnergyValue, 1f, true);

                        Analytics.LogSale("q64ntc", "TimebreakerSkippedWithDiamonds", "Diamonds", 0, "EUR", false);
                    }
                    else { GUIController.Instance.OpenNotEnoughKarmaPanel(); }
                }
                break;
            case TimebreakerSkipType.Video:
                {
                    UserSkippedTimebreakerByVideo = true;

                    SponsorController.Instance.StartMBEEngagement(false);
                }
                break;
            case TimebreakerSkipType.EnergyPotion:
                {
                    // 1 out of 2 players who buy an energy potion get kiss; else they get a special happy animation with jump
                    if(UnityEngine.Random.Range(0, 2) == 0)
                    {
                        AnimationController.Instance.PlayKissAnimation();
                    }
                    else
                    {
                        AnimationController.Instance.PlayHappyJump();
                    }                   
                    
                    StopTimebreaker(false, false);
                }
                break;
            default:
                {
                    Debug.LogError("Skip with " + skipType.ToString() + " not implemented!");
                }
                break;
        }
    }
    #endregion

    public System.DateTime GetTimebreakerStartTime()
    {
        return timebreakerStartTime;
    }

    public bool IsCheckForTimebreakerActive()
    {
        return checkForTimebreaker;
    }
    #region TimebreakerState
    /// <summary>
    /// Energy / maxEnergyValue below 0.2 gives Regained, and above 0.8 but below 1 gives Tired.
    /// Everything else gives Normal, including ratios from 0.2 to 0.8 and 1 or more.
    /// TaskSubCondition compares this value, cast to int, for its Timebreaker check.
    /// </summary>
    public TimebreakerState GetCurrentState()
    {
        float maxEnergyPercentage = NeedController.Instance.Energy / maxEnergyValue;
        if (maxEnergyPercentage < 0.2f)
        {
            return TimebreakerState.Regained;
        }
        else if (maxEnergyPercentage > 0.8f && maxEnergyPercentage < 1f)
        {
            return TimebreakerState.Tired;
        }
        else
        {
            return TimebreakerState.Normal;
        }

    }
    #endregion

    public int MaxEnergyValue
    {
        get
        {
            return maxEnergyValue;
        }
    }

    #region Handle Visit Mode
    /// <summary>
    /// Wakes a sleeping character while visiting but keeps IsInTimebreaker true, so ReturnToOwnFrog
    /// can restore shelter sleep and the phase GUI.
    /// </summary>
    public void VisitFrog()
    {
        isVisiting = true;

        if (IsInTimebreaker)
        {
            SleepController.Instance.WakeUpCharacterFormSleepInShelter(true);
        }
    }

    public void ReturnToOwnFrog()
    {
        isVisiting = false;

        if (IsInTimebreaker)
        {
            SleepController.Instance.SetSleepOnShelterInstantly();
            GUIController.Instance.SetGuiForTimeBreaker();
        }
    }
    #endregion

    #region ISaveController
    /// <summary>
    /// Balancing XML is read first, and during the tutorial the method returns before any saved
    /// state is applied. Otherwise it restores the skip flag, start time, lastUpdate, total seconds
    /// and in-phase flag. A saved active phase puts the stage and sleep in place at once and
    /// re-runs StartTimebreaker after 0.5 seconds, so the usual wait and entry happen again.
    /// </summary>
    public void LoadValues(bool afterPause = false)
    {
        ReadXml();

        if (FirstThreeMinutesController.Instance.IsInTutorial()) { return; }
        else
        {
            string jsonAsString = PlayerPrefs.GetString("Timebreaker", string.Empty);
            if (!string.IsNullOrEmpty(jsonAsString))
            {
                JSONObject timebreakerJson = new JSONObject(jsonAsString);
                JSONObject timebreakerInTimebreaker = (timebreakerJson.GetField("Timebreak"));
                JSONObject lastUpdateString = (timebreakerJson.GetField("LastUpdate"));
                JSONObject userSkippedTimebreakerByVideoJson = timebreakerJson.GetField("userSkippedTimebreakerByVideo");
                #region UserSkippedTimebreakerByVideo
                if (userSkippedTimebreakerByVideoJson != null)
                {
                    UserSkippedTimebreakerByVideo = userSkippedTimebreakerByVideoJson.b;
                }
                else { UserSkippedTimebreakerByVideo = false; }
                #endregion

                int startUnix = PlayerPrefs.GetInt("TimebreakerStartTime", 0);

                // A missing TimebreakerStartTime key reads as 0, which is treated as no saved
                // start and replaced by the current time.
                if (startUnix == 0) { timebreakerStartTime = System.DateTime.Now; }
                else { timebreakerStartTime = Helpers.TimeFromUnixTimestamp(startUnix); }

                if (lastUpdateString != null)
                {
                    // LastUpdate is stored as a string of DateTime ticks, matching SaveValues.
                    lastUpdate = new System.DateTime(long.Parse(lastUpdateString.str));
                    if (System.DateTime.Now.Subtract(lastUpdate).TotalSeconds < 0)
                    {
                        lastUpdate = System.DateTime.Now;
                    }
                }
                else { lastUpdate = System.DateTime.Now; }

                TotalSecondsInTimebreaker = PlayerPrefs.GetInt("TimebreakerSeconds", 0);

                if (timebreakerInTimebreaker != null && timebreakerInTimebreaker != null)
                {
                    IsInTimebreaker = timebreakerInTimebreaker.b;
                }

                if (IsInTimebreaker)
                {
                    StageController.Instance.SetStageInstantly(2);
                    SleepController.Instance.SetToSleepForTimebreakerInstantly();
                    Invoke("StartTimebreaker", 0.5f);
                }
            }
            else
            {//if we don't have save information about last energy update we take the current time
                lastUpdate = System.DateTime.Now;
            }
        }
    }

    /// <summary>
    /// The start time and TotalSecondsInTimebreaker are not part of this JSON; they were written to
    /// their own keys on entry to the phase.
    /// </summary>
    public void SaveValues()
    {
        JSONObject timebreakerJason = new JSONObject(JSONObject.Type.OBJECT);
        timebreakerJason.AddField("Timebreak", IsInTimebreaker);
        timebreakerJason.AddField("LastUpdate", lastUpdate.Ticks.ToString());
        timebreakerJason.AddField("Account", NeedController.Instance.Energy);
        timebreakerJason.AddField("userSkippedTimebreakerByVideo", UserSkippedTimebreakerByVideo);

        PlayerPrefs.SetString("Timebreaker", timebreakerJason.ToString());
    }

    public void SerializeValues(ref JSONObject json)
    {
        // URL-escapes the stored JSON so it travels as one string field; DeserializeValues
        // reverses this, and the restored text takes effect on the next LoadValues.
        json.AddField("Timebreaker", WWW.EscapeURL(PlayerPrefs.GetString("Timebreaker", string.Empty)));
    }

    public void DeserializeValues(JSONObject json)
    {
        if (json.HasField("Timebreaker"))
        {
            PlayerPrefs.SetString("Timebreaker", WWW.UnEscapeURL(json.GetField("Timebreaker").str));
        }
    }
    #endregion

    /// <summary>
    /// Uses the balancing asset from LaunchController, or the default asset when that returns null.
    /// Each value comes from the first element of that name anywhere in the document, and missing
    /// elements keep the field defaults. Non-numeric text throws.
    /// </summary>
    private void ReadXml()
    {
        TextAsset timebreakerXml = LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "Timebreaker") ?? DefaultTimebreakerTextAsset;
		
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(timebreakerXml.text);

        XmlNodeList maxEnergyValueList = doc.GetElementsByTagName("MaxEnergyValue");
        if (maxEnergyValueList.Count > 0)
        {
            maxEnergyValue = int.Parse(maxEnergyValueList[0].InnerText);
        }

        maxEnergyValueList = doc.GetElementsByTagName("MinVitalityValue");
        if (maxEnergyValueList.Count > 0)
        {
            minEnergyValue = int.Parse(maxEnergyValueList[0].InnerText);
        }

        maxEnergyValueList = doc.GetElementsByTagName("UpdateInterval");
        if (maxEnergyValueList.Count > 0)
        {
            updateInterval = int.Parse(maxEnergyValueList[0].InnerText);
        }


        maxEnergyValueList = doc.GetElementsByTagName("Actions");
        if (maxEnergyValueList.Count > 0)
        {
            ReadActionValues(maxEnergyValueList[0]);
        }

        maxEnergyValueList = doc.GetElementsByTagName("XpGainPerMinuteSleeping");

        if (maxEnergyValueList.Count > 0)
        {
            // float.Parse uses the invariant culture, so the decimal separator in XML does not
            // depend on device locale.
            XpGainPerMinuteSleeping = float.Parse(maxEnergyValueList[0].InnerText, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Unknown child names only log a warning, while a non-numeric value makes int.Parse throw.
    /// </summary>
    private void ReadActionValues(XmlNode actionsNode)
    {
        XmlNodeList childNodes = actionsNode.ChildNodes;
        foreach (XmlNode chileNode in childNodes)
        {
            switch(chileNode.Name)
            {
                case "ActionFeed":
                    {
                        actionFeed = int.Parse(chileNode.InnerText);
                    }
                    break;
                case "ActionWash":
                    {
                        actionWash = int.Parse(chileNode.InnerText);
                    }
                    break;
                case "ActionPlayToy":
                    {
                        actionPlayToy = int.Parse(chileNode.InnerText);
                    }
                    break;
                case "ActionPlayMinigames":
                    {
                        actionPlayMinigames = int.Parse(chileNode.InnerText);
                    }
                    break;
                case "ActionGesturesWithReward":
                    {
                        actionGesturesWithReward = int.Parse(chileNode.InnerText);
                    }
                    break;
                case "ActionGesturesWithoutReward":
                    {
                        actionGesturesWithoutReward = int.Parse(chileNode.InnerText);
                    }
                    break;
                case "ActionEasyTask":
                    {
                        actionEasyTask = int.Parse(chileNode.InnerText);
                    }
                    break;
                case "ActionMiddleTask":
                    {
                        actionMiddleTask = int.Parse(chileNode.InnerText);
                    }
                    break;
                case "ActionHardTask":
                    {
                        actionHardTask = int.Parse(chileNode.InnerText);
                    }
                    break;
                case "ActionSkipTask":
                    {
                        actionSkipTask = int.Parse(chileNode.InnerText);
                    }
                    break;
                default:
                    {
                        DebugController.LogWarning(chileNode.Name + " is not readable! Todo: implement it!");
                    }
                    break;

            }
        }
    }
}
