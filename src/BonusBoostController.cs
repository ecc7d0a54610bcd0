/*
 * Runs the pet's bonus boost: it watches fun, hunger and hygiene through NeedController events,
 * and when all three are at 95% or more it starts a challenge. The challenge is either the charge
 * mini game or a direct activation. Activation waits until no tutorial, panel, mini game, menu or
 * button lock is in the way, then plays the intro, sets IsActive and schedules its own end with
 * Invoke. Ending moves to IsCoolDown (with an outro) or IsNotActive, and cooldown lasts until some
 * need drops below 95%. The mode, start time and duration go into a PlayerPrefs JSON string, and
 * LoadValues uses it to reschedule the time that remains.
 */
using UnityEngine;
using System.Collections;
using System;

public class BonusBoostController : MonoBehaviour, ISaveController
{	
	/// <summary>
	/// Set by each Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	public static BonusBoostController Instance;
	
	public GameObject CompleteBlendFx;
	public string AudioBonusStart;
	public string AudioBonusStartOverlay;
	
	/// <summary>
	/// One flag per need, true while that need is at 95% or more; EvaluateBoostMode starts a boost
	/// only when all three are true.
	/// </summary>
	private bool isInHungerBoostMode;
	private bool isInHygieneBoostMode;
	private bool isInFunBoostMode;
	
	/// <summary>
	/// Moment the boost became active. Remaining time, the 24-hour check and LoadValues all measure
	/// from it, and it is saved as ticks.
	/// </summary>
	private DateTime lastTimeBoostWasReached;
	private DateTime bonusBoostStartTime;
	/// <summary>
	/// Length of the current or last boost in seconds, saved as "lastChallengeReachedSeconds";
	/// ShowIntroOutroFx turns it into whole minutes.
	/// </summary>
	private int bonusBoostTotalSeconds;	
		
	/// <summary>
	/// True from DisableBonusBoostMode(true) until StartBonusBoostIntro finishes; if something
	/// clears it first, a waiting outro is skipped.
	/// </summary>
	public bool IsBonusBoostIntroPending;
	private bool doubleCoinsInMinigames;


       public bool DoubleCoinsInMinigames {
        get {
            return doubleCoinsInMinigames;
        }
        // Each assignment is written straight to PlayerPrefs, including the one in Awake that
        // writes back the value it just read.
        private set {
			doubleCoinsInMinigames = value;
			PlayerPrefs.SetInt("DoubleCoinsInMinigames", doubleCoinsInMinigames ? 1 : 0);
        }
    }

	/// <summary>
	/// 300 seconds, five minutes: the length used when no mini game challenge is shown and when
	/// saved data lacks a duration.
	/// </summary>
	private int TIME_IN_SECONDS_HOW_LONG_BOOST_LASTS = 300;

	/// <summary>
	/// The integer value of each member is what SaveValues stores and LoadValues casts back, so
	/// reordering members changes how saved games load.
	/// </summary>
	public enum BonusBoostMode
	{
		IsNotActive,
		IsInChallenge,
		IsCoolDown,
		IsActive

	}

	// Progress of the charge mini game tutorial, kept in "BonusBoostModeMiniGameChargeTutorialSeen",
	// where 1 (the default) means not seen yet.
	public enum State
	{
		Finished
	}
	
	/// <summary>
	/// Each prefab template is loaded once in Awake and paired with a field holding the live
	/// instance, so the Delete methods can destroy just that instance.
	/// </summary>
	GameObject boostModeIndicator;
	GameObject currentBoostModeIndicator;
	
	GameObject fireworkIntro;
	GameObject currentFireworkIntro;
	
	GameObject firework;
	GameObject currentFirework;
	
	/// <summary>
	/// Set by ForceDisableBonusBoostMode. The first waiting coroutine to see it consumes it (clears
	/// it and stops), and activation also clears it.
	/// </summary>
	bool isForcedDisabled;
		
	BonusBoostMode actualBonusBoostMode;
	

	public static event OnBonusBoostModeTriggeredHandler OnBonusBoostModeTriggered;
	/// <summary>
	/// The second argument is given seconds by the callers here: the boost length, 600 in the
	/// tutorial, or 0 for a plain refresh.
	/// </summary>
	public delegate void OnBonusBoostModeTriggeredHandler(BonusBoostMode bonusBoostMode, int remainingBonusBoostTimeInMinutes);
	
	public static event OnBonusBoostModeChangedTriggeredHandler OnBonusBoostModeChangedTriggered;
	public delegate void OnBonusBoostModeChangedTriggeredHandler(BonusBoostMode bonusBoostMode);	
	
	/// <summary>
	/// Raised only by ForceDisableBonusBoostMode.
	/// </summary>
	public static event OnBonusBoostModeEndAfterMinigameTriggeredHandler OnBonusBoostModeEndAfterMinigameTriggered;
	public delegate void OnBonusBoostModeEndAfterMinigameTriggeredHandler();

	/// <summary>
	/// This will be triggered when Fun changes, active at 95% or more
    /// </summary>
	public static event OnFunBoostModeTriggeredHandler OnFunBoostModeTriggered;
	public delegate void OnFunBoostModeTriggeredHandler(bool isFunBoostActive);
	
	/// <summary>
	/// This will be triggered when Hunger changes, active at 95% or more
    /// </summary>
	public static event OnHungerBoostModeTriggeredHandler OnHungerBoostModeTriggered;
	public delegate void OnHungerBoostModeTriggeredHandler(bool isHungerBoostActive);
	
	/// <summary>
	/// This will be triggered when Hygiene changes, active at 95% or more
    /// </summary>	
	public static event OnHygieneBoostModeTriggeredHandler OnHygieneBoostModeTriggered;
	public delegate void OnHygieneBoostModeTriggeredHandler(bool isHygieneBoostActive);		

		
	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake()
	{		
		Instance = this;
		
		boostModeIndicator = Resources.Load("Prefabs/BoostMode/BoostModeIndicator") as GameObject;
		fireworkIntro = Resources.Load("Prefabs/BoostMode/FireworkIntro") as GameObject;
		firework = Resources.Load("Prefabs/BoostMode/Firework") as GameObject;

		// Missing key defaults to 0, so doubling starts off until a matching purchase.
		DoubleCoinsInMinigames = PlayerPrefs.GetInt("DoubleCoinsInMinigames", 0) == 1 ;
	}
	
	void OnEnable()
	{
		// Subscribed in OnEnable and removed in OnDisable, so a disabled controller stops reacting
		// to needs and purchases.
		NeedController.OnFunChanged += OnFunChanged;		
		NeedController.OnHungerChanged += OnHungerChanged;	
		NeedController.OnHygieneChanged += OnHygieneChanged;
		
		IABController.OnInappItemPurchased += OnInappItemPurchased;
	
	}
	
	void OnDisable()
	{		
		NeedController.OnFunChanged -= OnFunChanged;		
		NeedController.OnHungerChanged -= OnHungerChanged;	
		NeedController.OnHygieneChanged -= OnHygieneChanged;	
		
		IABController.OnInappItemPurchased -= OnInappItemPurchased;
	}

	private void OnInappItemPurchased(string productId)
	{
		// Prefix match, so any product id starting with this text turns doubling on; nothing in
		// this class turns it back off.
		if(productId.StartsWith("hifrog.special.freshman")){
			DoubleCoinsInMinigames = true;
		}
	}
		
	/// <summary>
	/// Shows the firework intro.
	/// </summary>
	void ShowFireworkIntro()
	{		
		// Low-quality devices get no intro object, and DeleteFireworkIntro returns early on them
		// too.
		if(!DeviceSettings.Instance.IsHighQuality()){
			return;
		}

		currentFireworkIntro = Instantiate(fireworkIntro) as GameObject;		
		Invoke("DeleteFireworkIntro", 5f);
	}

	/// <summary>
	/// Deletes the firework intro.
	/// </summary>
	void DeleteFireworkIntro()
	{	
		if(!DeviceSettings.Instance.IsHighQuality()){
			return;
		}
		if(currentFireworkIntro != null){	
			Destroy(currentFireworkIntro);
		}
	}
	
	/// <summary>
	/// Shows the firework.
	/// </summary>
	void ShowFirework()
	{
		if(!DeviceSettings.Instance.IsHighQuality()){
			return;
		}		
		if(DeviceSettings.Instance.IsHighQuality()){
			currentFirework	= Instantiate(firework) as GameObject;
		}
	}

	/// <summary>
	/// Deletes the firework.
	/// </summary>
	void DeleteFirework()
	{
		if(currentFirework != null){
				Destroy(currentFirework);
		}
	}
	
	/// <summary>
	/// Shows the boost mode indicator.
	/// </summary>
	void ShowBoostModeIndicator()
	{
		// The mode is set to IsActive here only on high-quality devices;
		// TriggerBoostModeAfterAnimation sets it regardless of quality.
		if(!DeviceSettings.Instance.IsHighQuality()){
			return;
		}
		
		ActualBonusBoostMode = BonusBoostMode.IsActive;
		
		if(DeviceSettings.Instance.IsHighQuality()){
			currentBoostModeIndicator = Instantiate(boostModeIndicator) as GameObject;		
		}
	}
	void HideBoostModeIndicator()
	{
		DeleteBoostModeIndicator();
	}
	
	/// <summary>
	/// Deletes the boost mode indicator.
	/// </summary>
	void DeleteBoostModeIndicator()
	{
		if(currentBoostModeIndicator != null){
			Destroy(currentBoostModeIndicator);
		}
	}
	
	/// <summary>
	/// Called after fun is changed by NeedsController
	/// </summary>
	/// <param name='funInPercentage'>
	/// Fun in percentage.
	/// </param>
	void OnFunChanged (int funInPercentage)
	{
		// Threshold is inclusive: 95 counts as full, 94 does not.
		if(funInPercentage >= 95)
		{
			isInFunBoostMode = true;	
		}		
		else{
			
			// A need dropping below 95 ends the cooldown. Without this, EnableBonusBoostMode would
			// refuse every later start, since it returns while in IsCoolDown.
			if(ActualBonusBoostMode == BonusBoostMode.IsCoolDown){
				ActualBonusBoostMode = BonusBoostMode.IsNotActive;
			}
			
			isInFunBoostMode = false;	
		}

		// Listeners hear the flag after every change, even when it did not flip.
		if(OnFunBoostModeTriggered != null){
			OnFunBoostModeTriggered(isInFunBoostMode);
		}

		EvaluateBoostMode();
	}

	/// <summary>
	/// Called after hunger is changed by NeedsController
	/// </summary>
	/// <param name='hungerInPercentage'>
	/// Hunger in percentage.
	/// </param>	
	void OnHungerChanged(int hungerInPercentage)
	{
		if(hungerInPercentage >= 95)
		{
			isInHungerBoostMode = true;	
		}
		else{
			
			if(ActualBonusBoostMode == BonusBoostMode.IsCoolDown){
				ActualBonusBoostMode = BonusBoostMode.IsNotActive;
			}
			
			isInHungerBoostMode = false;	
		}

		if(OnHungerBoostModeTriggered != null){
			OnHungerBoostModeTriggered(isInHungerBoostMode);
		}

		EvaluateBoostMode();
	}

	/// <summary>
	/// Called after hygiene is changed by NeedsController
	/// </summary>
	/// <param name='hygieneInPercentage'>
	/// Hygiene in percentage.
	/// </param>	
	void OnHygieneChanged(int hygieneInPercentage, bool instantUpdate = false)
	{
		if(hygieneInPercentage >= 95)
		{
			isInHygieneBoostMode = true;	
		}
		else{
			
			if(ActualBonusBoostMode == BonusBoostMode.IsCoolDown){
				ActualBonusBoostMode = BonusBoostMode.IsNotActive;
			}
			
			isInHygieneBoostMode = false;	
		}

		if(OnHygieneBoostModeTriggered != null){
			OnHygieneBoostModeTriggered(isInHygieneBoostMode);
		}

		EvaluateBoostMode();
	}
	
	void EvaluateBoostMode()
	{
		// Stops re-entry: while active or in a challenge, further need changes cannot start
		// another boost.
		if(IsInBonusOrChallengeMode()){
			return;
		}
		
		if(LipSync.Instance.IsRecordingVideo){
			return;
		}
			
		if(isInFunBoostMode && isInHungerBoostMode && isInHygieneBoostMode)
		{			
			EnableBonusBoostMode();
		}
	}

	
	/// <summary>
	/// Checks the if the needs level should be lowered in case the user hasn't been triggered the bonus boost.
	/// </summary>
	public bool CheckIfNeedsShouldBeLowered(){
		
		if(actualBonusBoostMode == BonusBoostMode.IsCoolDown){
			return false;
		}

		// True when all needs are still at 95% or the boost time has not run out. Moving
		// lastTimeBoostWasReached back by the boost length makes the elapsed time equal that
		// length: with 300 seconds, elapsed becomes 300, which is not below 300, so the time test
		// fails on later calls.
		if( (NeedController.Instance.GetFunPercentage() >= 95 && 
		    NeedController.Instance.GetHungerPercentage() >= 95 && 
		    NeedController.Instance.GetHygienePercentage() >= 95) || 
		    DateTime.Now.Subtract(lastTimeBoostWasReached).TotalSeconds < bonusBoostTotalSeconds ){
		    lastTimeBoostWasReached = DateTime.Now.AddSeconds(-bonusBoostTotalSeconds);
       		ActualBonusBoostMode = BonusBoostMode.IsNotActive;
			return true;		
		}

		return false;
	}
	
	/// <summary>
	/// Enables the bonus boost mode test.
	/// </summary>
	[ContextMenu("EnableBonusBoostModeTest")]
	void EnableBonusBoostModeTest()
	{
		EnableBonusBoostMode();
	}
	
	public void DisableBonusBoostModeInTutorial()
	{
		// Goes to cooldown rather than inactive, so needs staying full do not restart the boost
		// right away.
		ActualBonusBoostMode = BonusBoostMode.IsCoolDown;
		DeleteFirework();	
		HideBoostModeIndicator();
		
		IsBonusBoostIntroPending = false;
		
		// Rebroadcasts the three need flags and the new mode so listeners refresh their display.
		ActivateBonusBoostTrigger();
		
	}
	
	/// <summary>
	/// Enables the bonus boost mode.
	/// </summary>
	private void EnableBonusBoostMode()
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial()) 
		{
			return;
		}
		if(IsInBonusMode()){
			return;
		}
		
		if(actualBonusBoostMode == BonusBoostMode.IsCoolDown || actualBonusBoostMode == BonusBoostMode.IsInChallenge){
			return;	
		}

		// The field is set before the needs are filled, so any EvaluateBoostMode call made during
		// the following steps returns early.
		actualBonusBoostMode = BonusBoostMode.IsInChallenge;
		
		NeedController.Instance.SetFillAllNeeds();			
		BubbleFeedbackAnimationController.Instance.HideBubble();
		
		
		if(LaunchController.Instance.ShowBonusBoostMiniGameChallenge)
		{			
			// The default of 1 means a missing key counts as not seen: the start panel opens once
			// the UI is idle instead of the challenge starting at once.
			if(PlayerPrefs.GetInt("BonusBoostModeMiniGameChargeTutorialSeen", 1) == 1)
			{
				StartCoroutine(OpenBoostModeStartPanel());
			}
			else{
				StartBonusBoostChallenge();
			}
		}
		else{
			StartBonusBoostChallenge();
		}
	}
	
	IEnumerator OpenBoostModeStartPanel()
	{
		// Polls every fixed step until every blocking condition clears, then waits one more second
		// before opening the panel.
		while(FirstThreeMinutesController.Instance.IsInTutorial() ||
				GUIController.Instance.IsGuiPreparedForLevelUp() ||
				TimebreakerController.Instance.GetIsInTimebreaker() || 
				ToyController.Instance.PlayingWithToySession ||
				GUIController.Instance.IsAnyPanelOpen() || 
				MiniGameController.Instance.PlayingMiniGame ||
				MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed ||
				MenuCamera.Instance.ActualCameraMode != MenuCamera.CameraMode.Game ||
				GUIController.Instance.ButtonsAreLocked())
		{
			yield return new WaitForFixedUpdate();
		}
		
		yield return new WaitForSeconds(1f);
		GUIController.Instance.OpenBoostModeStart();
	}
	
	public void StartBonusBoostChallenge()
	{

		if(LaunchController.Instance.ShowBonusBoostMiniGameChallenge)
		{			
			// Both branches mark the challenge as running. Only the branch without the mini game
			// activates the boost here, for 300 seconds.
			ActualBonusBoostMode = BonusBoostMode.IsInChallenge;
			BonusBoostModeMiniGameCharge.Instance.StartIntro();
		}
		else{
			ActualBonusBoostMode = BonusBoostMode.IsInChallenge;
			ActivateBonusBoostMode(TIME_IN_SECONDS_HOW_LONG_BOOST_LASTS);	
		}
		
		// Buttons lock for 2 seconds, which also keeps the activation wait loop below polling
		// until they unlock.
		GUIController.Instance.LockButtons(2f);
		OnBonusBoostModeChangedTriggered(ActualBonusBoostMode);
	}
	
	/// <summary>
	/// Activates the bonus boost mode.
	/// </summary>
	/// <param name='timeInSecondsHowLongBonusBoostLasts'>
	/// How long the bonus boost lasts in seconds.
	/// </param>
	public void ActivateBonusBoostMode(int timeInSecondsHowLongBonusBoostLasts)
	{
		// Stored before the wait, so saves and the intro text use the new length even while
		// activation is still pending.
		bonusBoostTotalSeconds = timeInSecondsHowLongBonusBoostLasts;
		StartCoroutine(CheckToActivateBonusBoostMode(timeInSecondsHowLongBonusBoostLasts));
	}
	
	IEnumerator CheckToActivateBonusBoostMode(int timeInSecondsHowLongBonusBoostLasts)
	{	
		// A forced disable breaks the wait immediately and cancels the activation.
		while (!isForcedDisabled &&
				(FirstThreeMinutesController.Instance.IsInTutorial() ||
				GUIController.Instance.IsGuiPreparedForLevelUp() ||
				TimebreakerController.Instance.GetIsInTimebreaker() || 
				ToyController.Instance.PlayingWithToySession ||
				GUIController.Instance.IsAnyPanelOpen() || 
				MiniGameController.Instance.PlayingMiniGame ||
				MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed ||
				MenuCamera.Instance.ActualCameraMode != MenuCamera.CameraMode.Game ||
				GUIController.Instance.ButtonsAreLocked())) 
		{
			yield return new WaitForFixedUpdate();
		}
		
		// A forced disable during the wait consumes the flag and skips the whole activation.
		if(isForcedDisabled){
			isForcedDisabled = false;
			yield break;
		}
		
		StartCoroutine(FirstThreeMinutesGuiController.Instance.AnimateNeedButtonsForBoostMode(false));
		// Timeline from here: indicator at 4 s, mode set IsActive and end scheduled at 4.5 s,
		// fireworks at 5 s.
		Invoke("ShowBoostModeIndicator", 4f);
		
		// IntroOutroFx
		StartCoroutine(TriggerBoostModeAfterAnimation(timeInSecondsHowLongBonusBoostLasts));
		
		Invoke("ShowFireworkIntro", 5f);
		Invoke("ShowFirework", 5f);
	}
	
	public void ActivateBonusBoostModeInTutorial()
	{
		// Tutorial boost is 600 seconds and shows its effects at once. Unlike the regular path,
		// nothing here schedules DisableBonusBoostModeAfterInvoke.
		bonusBoostTotalSeconds = 10*60;
		
		ShowBoostModeIndicator();
		ShowFireworkIntro();
		ShowFirework();
		
		lastTimeBoostWasReached = DateTime.Now;
		ActualBonusBoostMode = BonusBoostMode.IsActive;
		bonusBoostStartTime = DateTime.Now;
		isForcedDisabled = false;
		IsBonusBoostIntroPending = false;
		
		if(OnBonusBoostModeTriggered != null){
			OnBonusBoostModeTriggered(ActualBonusBoostMode, 10*60);
		}
	}
		
	IEnumerator TriggerBoostModeAfterAnimation(int timeInSecondsHowLongBonusBoostLasts)
	{
		
		// Wait after animation to show animation before
		yield return new WaitForSeconds(4.5f);
		
		// Both timestamps are now; the remaining time is computed from lastTimeBoostWasReached,
		// and LoadValues later copies it into the start time.
		lastTimeBoostWasReached = DateTime.Now;
		ActualBonusBoostMode = BonusBoostMode.IsActive;
		bonusBoostStartTime = DateTime.Now;
		
		TaskQuestController.Instance.CheckTask(TaskType.BoostMode);
		
		isForcedDisabled = false;
		IsBonusBoostIntroPending = false;
		
		// Ends the boost after its full length; DisableBonusBoostMode cancels this, and LoadValues
		// replaces it with the remaining time.
		Invoke("DisableBonusBoostModeAfterInvoke", timeInSecondsHowLongBonusBoostLasts);
		
		if(OnBonusBoostModeTriggered != null){
			OnBonusBoostModeTriggered(ActualBonusBoostMode, timeInSecondsHowLongBonusBoostLasts);
		}
	}
	
	/// <summary>
	/// isStarted picks intro (true) or outro (false). The only caller here, DisableBonusBoostMode,
	/// passes false for the outro.
	/// </summary>
	IEnumerator StartBonusBoostIntro(bool isStarted)
	{
		// Wait until penalty ist over
		while (!isForcedDisabled &&
				(FirstThreeMinutesController.Instance.IsInTutorial() ||
				GUIController.Instance.IsGuiPreparedForLevelUp() ||
				TimebreakerController.Instance.GetIsInTimebreaker() || 
				ToyController.Instance.PlayingWithToySession ||
				GUIController.Instance.IsAnyPanelOpen() || 
				MiniGameController.Instance.PlayingMiniGame ||
				MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed ||
				MenuCamera.Instance.ActualCameraMode != MenuCamera.CameraMode.Game ||
				GUIController.Instance.ButtonsAreLocked())) 
		{
			yield return new WaitForFixedUpdate();
		}
		
		if(isForcedDisabled){
			isForcedDisabled = false;
			yield break;
		}
		
		// The outro stops when IsBonusBoostIntroPending was cleared during the wait, for example
		// by a forced or tutorial disable.
		if(!IsBonusBoostIntroPending && !isStarted){
			yield break;
		}
		
		// Locks buttons for 1.3 seconds.
		GUIController.Instance.LockButtons(2f - 0.7f);
		
		// Wait until penalty animation is finished
		yield return new WaitForSeconds(1);
		
		if(!isStarted){
			// For the outro show the singles animations few seconds before the fx
			yield return new WaitForSeconds(0.3f);
		}

		GUIController.Instance.HideCompleteGui(false);
		
		BubbleFeedbackAnimationController.Instance.HideBubble();
		
		ShowIntroOutroFx(isStarted);		
		SoundController.Instance.PlayOneShot(AudioBonusStartOverlay, SoundController.SoundLayer.Fx);
		
		yield return new WaitForSeconds(4);
		
		GUIController.Instance.ShowCompleteGui();
		
		IsBonusBoostIntroPending = false;
	}
	
	private void ShowIntroOutroFx(bool isStarted)
	{
		
		ShowBlendFx();
		
		if(isStarted){
			// Integer minutes: 300 s gives 5 and the plural text, 60 s gives 1. Anything under 60
			// s gives 0, which also takes the singular branch because it is not above 1.
			int time = (int)(bonusBoostTotalSeconds / 60);
			
			if(time > 1){
				MinigameUiEffects.Instance.ShowOverlayMessage(time +  " " + Localization.Get("BoostMode.Minutes") + "  " + Localization.Get("BoostMode.Start"), 3, MinigameUiEffects.MinigameUiEffectColorStyle.BoostMode);
			}
			else{
				MinigameUiEffects.Instance.ShowOverlayMessage(time + " " + Localization.Get("BoostMode.Minute") + "  " + Localization.Get("BoostMode.Start"), 3, MinigameUiEffects.MinigameUiEffectColorStyle.BoostMode);
			}
			
			SoundController.Instance.PlayOneShot(AudioBonusStart, SoundController.SoundLayer.Fx);
		}
		else{
			MinigameUiEffects.Instance.ShowOverlayMessage(Localization.Get("BoostMode.End"), string.Empty, 3, MinigameUiEffects.MinigameUiEffectColorStyle.BoostMode);
		}
		
	}
	
	/// <summary>
	/// Shows the blend FX.
	/// </summary>
	public void ShowBlendFx()
	{
		// Spawns the blend effect under the object tagged "GUIController".
		NGUITools.AddChild(GameObject.FindGameObjectWithTag ("GUIController"),CompleteBlendFx);
	}
	
	public void SetBonusBoostIntoCoolDownMode()
	{
		// DisableBonusBoostMode(true) sets cooldown again and also starts the outro.
		ActualBonusBoostMode = BonusBoostMode.IsCoolDown;
		DisableBonusBoostMode(true);
	}
	
	/// <summary>
	/// Replays all current flags and the mode with 0 time, so listeners can resync without any need
	/// changing.
	/// </summary>
	private void ActivateBonusBoostTrigger()
	{
		if(OnFunBoostModeTriggered != null){
			OnFunBoostModeTriggered(isInFunBoostMode);
		}
		
		if(OnHungerBoostModeTriggered != null){
			OnHungerBoostModeTriggered(isInHungerBoostMode);
		}
		
		if(OnHygieneBoostModeTriggered != null){
			OnHygieneBoostModeTriggered(isInHygieneBoostMode);
		}
		
		if(OnBonusBoostModeTriggered != null){
			OnBonusBoostModeTriggered(ActualBonusBoostMode, 0);
		}
	}
	
	/// <summary>
	/// Triggered from invoke in case the bonus boost shall be ended after the time has gone.
	/// </summary>
	private void DisableBonusBoostModeAfterInvoke()
	{
		DisableBonusBoostMode(true);
	}
	
	/// <summary>
	/// Disables the bonus boost mode.
	/// </summary>
	/// <param name='afterPause'>
	/// After pause sets the system into CoolDown mode.
	/// </param>
	void DisableBonusBoostMode(bool afterPause = false)
	{	
		// Cancelled first so a manual disable is not followed later by a second, timed one.
		CancelInvoke("DisableBonusBoostModeAfterInvoke");

		// afterPause true gives cooldown plus an outro; false gives inactive with no outro and
		// clears the pending flag.
		if(afterPause){	
			ActualBonusBoostMode = BonusBoostMode.IsCoolDown;	
		}
		else{
			ActualBonusBoostMode = BonusBoostMode.IsNotActive;
		}
		
		DeleteFirework();
		
		// The indicator stays 4 seconds longer than the fireworks, while the outro plays.
		Invoke("HideBoostModeIndicator", 4f);
			
		if(afterPause)
		{
			IsBonusBoostIntroPending = true;
			
			StartCoroutine("StartBonusBoostIntro", false);	
		}
		else{
			IsBonusBoostIntroPending = false;
		}		

		ActivateBonusBoostTrigger();
	}
	
	public void ForceDisableBonusBoostMode()
	{
		// Both waiting coroutines check this flag, so a pending activation or outro stops at its
		// next poll.
		isForcedDisabled = true;
		IsBonusBoostIntroPending = false;

		if(OnBonusBoostModeEndAfterMinigameTriggered != null){
			OnBonusBoostModeEndAfterMinigameTriggered();
		}
		// Cooldown keeps the refilled needs from starting a new boost until one drops below 95.
		actualBonusBoostMode = BonusBoostMode.IsCoolDown;
		NeedController.Instance.SetFillAllNeeds();	

		ShowIntroOutroFx(false);
	}
	
	public bool IsInBonusMode()
	{
		return actualBonusBoostMode == BonusBoostMode.IsActive;
	}	
	
	public bool IsInNeedsFullState()
	{
		// Full needs without an active boost are exactly the cooldown state.
		return actualBonusBoostMode == BonusBoostMode.IsCoolDown;
	}	
	
	public bool IsInBonusOrChallengeMode()
	{
		if(actualBonusBoostMode == BonusBoostMode.IsActive ||
		   actualBonusBoostMode == BonusBoostMode.IsInChallenge){
			return true;
		}
			
		return false;
	}
	
	public BonusBoostMode ActualBonusBoostMode
	{
		get{ return actualBonusBoostMode; }
		set{ actualBonusBoostMode = value; }
	}
	
	public DateTime GetBonusBoostStartTime()
	{
		return bonusBoostStartTime;
	}
	
	public int GetBonusBoostTotalSeconds()
	{
		return bonusBoostTotalSeconds;
	}	
	
	public bool WasBonusBoostReachedToday()
	{
        // Default DateTime (never reached) is far in the past, so that gives false. Within the
        // last 24 hours gives true. A timestamp more than 48 hours ahead of the clock gives false;
        // one up to 48 hours ahead still gives true.
        if (DateTime.Now.Subtract(lastTimeBoostWasReached).TotalHours >= 24 ){
         	return false;
        }
        else if(DateTime.Now.Subtract(lastTimeBoostWasReached).TotalHours < -48){
			return false;
		}
        else{
			return true;	
		}
	}


	public void SaveValues()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);		
		json.AddField("actualBonusBoostMode", (int)ActualBonusBoostMode);
		// Ticks go in as a string and come back through Int64.Parse, so the full 64-bit value
		// never passes through a JSON number.
		json.AddField("lastTimeBoostWasReached", lastTimeBoostWasReached.Ticks.ToString());
		json.AddField("lastChallengeReachedSeconds", bonusBoostTotalSeconds);
		
		
		PlayerPrefs.SetString("BonusBoostMode",json.ToString());
	}
	
	public void LoadValues(bool afterPause = false)
	{			
		string jsonString = PlayerPrefs.GetString("BonusBoostMode", string.Empty);
		// A missing or empty key leaves every field unchanged.
		if(!string.IsNullOrEmpty(jsonString)){
			
			JSONObject json = new JSONObject(jsonString);
			JSONObject field = json.GetField("actualBonusBoostMode");
			
			if(field != null){
				ActualBonusBoostMode = (BonusBoostMode)field.n;
			}
			else{
				ActualBonusBoostMode = BonusBoostMode.IsNotActive;
			}
			
			
			field = json.GetField("lastTimeBoostWasReached");
			// The duration and any rescheduling happen only when a timestamp was saved.
			if(field != null){
				lastTimeBoostWasReached = new DateTime(Int64.Parse(field.str));	

				field = json.GetField("lastChallengeReachedSeconds");
				if(field != null){
					bonusBoostTotalSeconds = (int)field.n;		
				}
				else{
					bonusBoostTotalSeconds = TIME_IN_SECONDS_HOW_LONG_BOOST_LASTS;	
				}
				
				if(ActualBonusBoostMode == BonusBoostMode.IsActive){
				
					// Look if bonus boost is still active
					if(DateTime.Now.Subtract(lastTimeBoostWasReached).TotalSeconds > bonusBoostTotalSeconds ){
						DisableBonusBoostMode(afterPause);
						return;
					}
					bonusBoostStartTime = lastTimeBoostWasReached;
					CancelInvoke("DisableBonusBoostModeAfterInvoke");
					// Reschedules only the time left: with 300 seconds and 120 elapsed, the end
					// fires in 180 seconds. CancelInvoke first keeps a single timer.
					Invoke("DisableBonusBoostModeAfterInvoke", (float)(bonusBoostTotalSeconds - DateTime.Now.Subtract(lastTimeBoostWasReached).TotalSeconds));
				}
				
				// If bonus boost should be in any other state, but the challenge. disable it
				if(!afterPause && ActualBonusBoostMode == BonusBoostMode.IsInChallenge)
				{
					DisableBonusBoostMode(afterPause);
				}
			}
		}
	}
	
	public void SerializeValues(ref JSONObject json)
	{
		// Exports the saved JSON string URL-escaped. DeserializeValues only writes it back to
		// PlayerPrefs, so it takes effect when LoadValues next reads it.
		json.AddField("BonusBoostMode", WWW.EscapeURL(PlayerPrefs.GetString("BonusBoostMode", string.Empty)));
	}
	
	public void DeserializeValues(JSONObject json)
	{
		if(json.HasField("BonusBoostMode"))
		{
			PlayerPrefs.SetString("BonusBoostMode", WWW.UnEscapeURL(json.GetField("BonusBoostMode").str));
		}
	}
}
