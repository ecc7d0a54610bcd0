/*
 * Runs the first-run tutorial as a numbered checkpoint sequence. The checkpoint is stored in
 * PlayerPrefs under "CheckPoint" and cached in currentCheckPoint. GoToNextCheckPoint increments
 * and saves it, then GoToCheckPoint reads it back and dispatches to a SetValuesForCheckPointN
 * method. Each of those sets GUI, needs and weather and starts coroutines that animate the camera,
 * frog and panels; several of those coroutines call GoToNextCheckPoint again, so the steps chain
 * forward. After a load, GoToCheckPointAfterLoad restores the coins, level, karma, suit and
 * upgrades expected at the saved checkpoint, then calls the same setters with afterLoad true.
 * Checkpoints below 9 count as tutorial, and 9 or 10 unlock the character.
 */
using UnityEngine;
using System.Collections;

public class FirstThreeMinutesController : MonoBehaviour, ISaveController 
{
	/// <summary>
	/// Signature for OnCheckPointReached; the argument is the checkpoint just entered.
	/// </summary>
	public delegate void CheckPointReachedAction (int currentCheckPoint);
	public delegate void TutorialFinishedAction ();

	/// <summary>
	/// Raised only from GoToNextCheckPoint, when the counter becomes exactly 9. SkipTutorial and a
	/// load at 9 or 10 do not raise it.
	/// </summary>
	public static event TutorialFinishedAction OnTutorialFinished;
	/// <summary>
	/// GoToCheckPoint raises this before the checkpoint's setup runs, while GoToCheckPointAfterLoad
	/// raises it after the setup, so listeners see a different order on load.
	/// </summary>
	public static event CheckPointReachedAction OnCheckPointReached;

	// Checkpoint numbers by what happens there (compared with CurrentCheckPoint): 2 feeding, 4 the
	// tickle's fun ball, 5 the fun/boost mini game, 6 the xp reward and first level up, 7 naming the
	// frog, 8 the task quest button.
	public static class FirstThreeMinutesCheckpoint
	{
		public const int FeedingTutorial = 2;
		public const int MiniGames = 4;
		public const int ShowBonusMinigame = 5;
		public const int AskHome = 6;
		public const int QuestNameChosen = 7;
		public const int IconTourTaskQuest = 8;
	}

	/// <summary>
	/// Assigned in Awake. If several instances exist, the one whose Awake runs last is kept.
	/// </summary>
	public static FirstThreeMinutesController Instance;
	/// <summary>
	/// Instantiated at the end of the cuddle sequence, when reloading at checkpoint 2, and at
	/// checkpoint 3 after the stage change.
	/// </summary>
	public GameObject UpgradePackage;
	
	/// <summary>
	/// Cached copy of the "CheckPoint" pref. GoToCheckPoint, GoToCheckPointAfterLoad and LoadValues
	/// re-read the pref and overwrite this field, so the pref is what counts.
	/// </summary>
	private int  currentCheckPoint;
	private bool displayedFoodBubble;
	
	/// <summary>
	/// Spawned by StartIntroduction. PlayStartIntroduction points the finger hint at it only if it
	/// was spawned.
	/// </summary>
	private GameObject bundlePrefab;
	
	/// <summary>
	/// Captured one second into PlayIntroAnimationForCheckPoint1. StartCuddleEndAnimation uses it
	/// as the camera's final stop position and uses initialRotationX as the x rotation target.
	/// </summary>
	private Vector3 initialCameraPosition;
	private float initialRotationX;

	[HideInInspector] public SkinnedMeshRenderer CharacterMeshRenderer;
	
	public bool HideTheCharacterOnStart = true; //should be on true in prefab!
	public float DelayIntroduction = 2f;
	/// <summary>
	/// True only when no "CheckPoint" key existed at Awake, because the read there defaults to -1.
	/// UnlockCharWhenBackToIdle checks it after unlocking.
	/// </summary>
	public bool IsFirstStart = true;

	/// <summary>
	/// isMouseDown and isMouseUp latch on the first press and first release at checkpoint 1 and are
	/// never cleared here, so the cuddle input is taken once per session.
	/// </summary>
	private bool isMouseDown;
	private bool isMouseUp;
	private bool isCuddling;
	/// <summary>
	/// Set when the button is released while the cuddle-start coroutine is still running. That
	/// coroutine then starts the end sequence itself once isCuddling clears.
	/// </summary>
	private bool isQueueCuddling;
	/// <summary>
	/// Guards OnFullscreenPanelShown so that only the first shown panel after
	/// CreateScreenshotComposingPanelForTutorial is handled.
	/// </summary>
	private bool isWaitingForScreenshotPanel;

	/// <summary>
	/// True while UnlockCharWhenBackToIdle is running; UnlockCharacter checks it so a second copy
	/// is not started.
	/// </summary>
	private bool doUnlockCharWhenBackToIdle;
	
	/// <summary>
	/// Reads the pref twice: with default -1 to detect a first run, and with default 0 as the
	/// starting checkpoint. On a fresh install this gives IsFirstStart true and currentCheckPoint
	/// 0.
	/// </summary>
	private void Awake ()
	{
		Instance = this;
		// The renderer lookup waits for LaunchController to raise InitAwake instead of running
		// here.
		LaunchController.InitAwake += InitAwake;

		IsFirstStart = PlayerPrefs.GetInt ("CheckPoint", -1) == -1;
		currentCheckPoint = PlayerPrefs.GetInt ("CheckPoint", 0);
	}

	private void InitAwake ()
	{
		// Takes the first SkinnedMeshRenderer under the frog. Checkpoint 0 hides it, and a load at
		// any later checkpoint enables it again.
		CharacterMeshRenderer = FrogIk.Instance.gameObject.GetComponentInChildren<SkinnedMeshRenderer> ();
	}
	
	/// <summary>
	/// Forwards the first mouse press and the first release to SimulateOnClick while in the
	/// tutorial. SimulateOnClick ignores every checkpoint except 1.
	/// </summary>
	private void Update ()
	{ 
        if (!IsInTutorial())
            return;
		
		if (!isMouseDown) { // bevor Mouse_DOWN 
			if (Input.GetMouseButtonDown (0)) {
				if (!isMouseDown) {
					SimulateOnClick (mouseDown: true);	
				}
			}
		}
		
		if (!isMouseUp) { // bevor Mouse_UP 
			if (Input.GetMouseButtonUp (0)) {
				if (!isMouseUp) {
					SimulateOnClick (mouseDown: false);	
				}
			}
		}
	}
	
	/// <summary>
	/// A press starts the cuddle-start coroutine. A release runs the end sequence at once, unless
	/// the start is still playing, in which case it is queued. Example: press and release within
	/// 2.2 seconds; isCuddling is still true, so the release is queued.
	/// </summary>
	private void SimulateOnClick (bool mouseDown)
	{
		if (currentCheckPoint != 1)
			return;
		
		if (!mouseDown) {
			isMouseUp = true;
			if (!isCuddling) {
				InitCuddleEndAnimation ();
			} else {
				isQueueCuddling = true;
			}
			
		} else {
			isMouseDown = true;
			InitCuddleStartAnimation ();
		}
	}

	/// <summary>
	/// Reads the pref directly, so the result can differ from CurrentCheckPoint, for example after
	/// DeserializeValues has written the pref but before LoadValues runs.
	/// </summary>
	public int GetCheckpoint ()
	{
		return PlayerPrefs.GetInt ("CheckPoint", 0);
	}

	public int CurrentCheckPoint {
		get { 
			return currentCheckPoint;
		}
	}
	
	/// <summary>
	/// Starts the camera intro and moves from checkpoint 0 to 1 after five seconds. Invoke looks
	/// the method up by its name string, so renaming GoToNextCheckPoint breaks this call.
	/// </summary>
	public void SetRebornAnimationSequence ()
	{
		FrogIk.Instance.Animator.SetBool ("GoToBabyBorn", true);
		
		StartCoroutine (PlayIntroAnimationForCheckPoint1 ());
		Invoke ("GoToNextCheckPoint", 5f);
	}
	
	/// <summary>
	/// The order matters: increment, save, log, then GoToCheckPoint, which re-reads the saved
	/// value. The finished event fires only at exactly 9; reaching 10 through this method would not
	/// fire it.
	/// </summary>
	public void GoToNextCheckPoint ()
	{
		currentCheckPoint++;
		PlayerPrefs.SetInt ("CheckPoint", currentCheckPoint);
        PlayerPrefs.Save();
		Analytics.LogScreen ("Checkpoint", new string[] { "TutorialCheckpoint:" + PlayerPrefs.GetInt ("CheckPoint", 0) });
		GoToCheckPoint ();
		if (currentCheckPoint == 9) { //tutorial finished
			if (OnTutorialFinished != null) {
				OnTutorialFinished ();
			}
		}
	}
	
	private void GoToCheckPoint ()
	{
		currentCheckPoint = PlayerPrefs.GetInt ("CheckPoint", 0);
		if (OnCheckPointReached != null) {
			OnCheckPointReached (currentCheckPoint);
		}

        // The sit-layer tutorial flag stays on for checkpoints 0 through 7 and turns off from 8.
        SitLayerController.Instance.SetAnimatorTutorialFlag(currentCheckPoint < 8);

		// Checkpoints 9 and 10 share the finish path: unlock the character, mark save values as
		// loaded, start a background save and, outside the editor, send an Adjust event.
		switch (currentCheckPoint) {
		case 0:
			SetValuesForCheckPoint0 ();
			break;
		case 1:
			SetValuesForCheckPoint1 (false);
			break;
		case 2:
			SetValuesForCheckPoint2 (false);
			break;
		case 3:
			SetValuesForCheckPoint3 (false);
			break;
		case 4:
			SetValuesForCheckPoint4 (false);
			break;
		case 5:
			SetValuesForCheckPoint5 (false);
			break;
		case 6:
			SetValuesForCheckPoint6 (false);
			break;
		case 7:
			SetValuesForCheckPoint7 (false);
			break;
		case 8:
			SetValuesForCheckPoint8 (false);
			break;
		case 9:
		case 10:
			SetValuesForCheckPoint9 ();
			SaveController.Instance.SetValuesLoaded ();
			StartCoroutine (SaveController.Instance.SaveInBackground ());
			if (!Application.isEditor) {
				Adjust.trackEvent ("ADJUST_EVENT_TOKEN");
			}
			break;
		default:
			DebugController.Log ("Implement CheckPoint: " + currentCheckPoint);
			break;
		}

		// Any checkpoint past 0 calls PlayGameMusicAfterTutorial, so the call repeats on every
		// advance.
		if (currentCheckPoint > 0) {
			SoundController.Instance.PlayGameMusicAfterTutorial ();
		}
	}
	
	/// <summary>
	/// Writes a finished-tutorial state directly: quest 0 with tasks 0 and 1 reset, level 1, hat
	/// 12000, item 10002 unlocked, 250 coins, 5 karma and checkpoint 10. It saves before quitting,
	/// so the next start loads straight into that state. OnTutorialFinished is not raised here.
	/// </summary>
	public void SkipTutorial ()
	{
		TaskQuestController.Instance.SetCurrentQuest (0);
		SetAllTasksOfQuestToIsNotDone ();
		
		LevelController.Instance.SetLevel (1);
		PlayerPrefs.SetInt ("FrogLevel", 1);
		
		SetValuesForCheckPoint9 ();
		
		
		ItemController.Instance.CustomizeHat (12000, false);
        ItemController.Instance.UnlockItem(10002, false); //unlock coin skin
		
		Player.Instance.SetCoins (250);
		Player.Instance.SetKarma (5);

		PlayerPrefs.SetInt ("CheckPoint", 10);
		PlayerPrefs.Save ();

		GUIController.Instance.QuitApplication ();
	}
	
	/// <summary>
	/// Rebuilds state on load. Each case reapplies the values that the earlier checkpoints would
	/// have produced. Coins are 50 at checkpoints 1–2, 93 at 3 and 143 at 4, and are left as loaded
	/// from 5 on. Upgrades 30001, 31001 and 32001 are restarted cumulatively at 3, 4 and 5 onward.
	/// The level is 0 through 6, and 1 with karma 5 from 7.
	/// </summary>
	private void GoToCheckPointAfterLoad ()
	{
		currentCheckPoint = PlayerPrefs.GetInt ("CheckPoint", 0);
		
		SitLayerController.Instance.SetAnimatorTutorialFlag(currentCheckPoint < 8);

		if (currentCheckPoint > 0) {
			SoundController.Instance.SetInGame (true);

			// Depends on InitAwake having run before the load. Otherwise the renderer is null and
			// only an error is logged.
			if (Instance.CharacterMeshRenderer != null) {
				Instance.CharacterMeshRenderer.enabled = true;
			} else {
				Debug.LogError ("Unable to find the SkinnedMeshRenderer on the Character");
			}
		} else {
			SoundController.Instance.SetInGame (false);
		}
		
		DebugController.Log ("checkpoint after load " + currentCheckPoint);
		
		switch (currentCheckPoint) {
		case 0:
			SetValuesForCheckPoint0 ();
			break;
		case 1:
			TaskQuestController.Instance.SetCurrentQuest (0);
			LevelController.Instance.SetLevel (0);
			Player.Instance.SetCoins (50);
			Player.Instance.SetKarma (0);
			LevelController.Instance.SetCurrentXp (0);
			ItemController.Instance.CustomizeSuit (14000, false);
			SetValuesForCheckPoint1 (true);
			break;
		case 2:
			TaskQuestController.Instance.SetCurrentQuest (0);
			LevelController.Instance.SetLevel (0);
			Player.Instance.SetCoins (50);
			Player.Instance.SetKarma (0);
			LevelController.Instance.SetCurrentXp (0);
			ItemController.Instance.CustomizeSuit (14000, false);
			SetValuesForCheckPoint2 (true);
			break;
		case 3:
			TaskQuestController.Instance.SetCurrentQuest (0);
			LevelController.Instance.SetLevel (0);
			Player.Instance.SetCoins (93);
			Player.Instance.SetKarma (0);
			LevelController.Instance.SetCurrentXp (0);
			ItemController.Instance.CustomizeSuit (14000, false);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (30001);
			SetValuesForCheckPoint3 (true);
			break;
		case 4: 
			TaskQuestController.Instance.SetCurrentQuest (0);
			LevelController.Instance.SetLevel (0);
			Player.Instance.SetCoins (143);
			Player.Instance.SetKarma (0);
			LevelController.Instance.SetCurrentXp (0);
			ItemController.Instance.CustomizeSuit (14000, false);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (30001);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (31001);
			SetValuesForCheckPoint4 (true);
			break;
		case 5:
			TaskQuestController.Instance.SetCurrentQuest (0);
			LevelController.Instance.SetLevel (0);
			Player.Instance.SetKarma (0);
			LevelController.Instance.SetCurrentXp (0);
			ItemController.Instance.CustomizeSuit (14000, false);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (30001);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (31001);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (32001);
			SetValuesForCheckPoint5 (true);
			break;
		case 6: 
			LevelController.Instance.SetLevel (0);
			Player.Instance.SetKarma (0);
			LevelController.Instance.SetCurrentXp (0);
			ItemController.Instance.CustomizeSuit (14000, false);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (30001);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (31001);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (32001);
			SetValuesForCheckPoint6 (true);
			break;
		case 7: 
			ItemController.Instance.CustomizeSuit (14000, false);
			LevelController.Instance.SetCurrentXp (0);
			LevelController.Instance.SetLevel (1);
			Player.Instance.SetKarma (5);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (30001);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (31001);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (32001);
			SetValuesForCheckPoint7 (true);
			break;
		case 8:
			ItemController.Instance.CustomizeSuit (14000, false);
			LevelController.Instance.SetCurrentXp (0);
			LevelController.Instance.SetLevel (1);
			Player.Instance.SetKarma (5);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (30001);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (31001);
			NeedUpgradeController.Instance.StartUpgradeInTutorial (32001);
			SetValuesForCheckPoint8 (true);
			break;
		case 9:
		case 10:
			SetValuesForCheckPoint9 ();
			break;
		default:
			DebugController.Log ("Implement CheckPoint: " + currentCheckPoint);
			break;
		}

		// Listeners are notified after the checkpoint's state has been rebuilt.
		if (OnCheckPointReached != null) {
			OnCheckPointReached (currentCheckPoint);
		}
	}
	
	private void SetAllTasksOfQuestToIsNotDone ()
	{
		TaskQuestController.Instance.SetTaskToIsNotDoneForTutorial (0);
		TaskQuestController.Instance.SetTaskToIsNotDoneForTutorial (1);
	}
	
	/// <summary>
	/// Checkpoint 0: hides the frog, locks its behaviour, forces sunny daytime weather, starts
	/// ambient sound and then the intro sequence.
	/// </summary>
	private void SetValuesForCheckPoint0 ()
	{
		if (Instance.CharacterMeshRenderer != null) {
			Instance.CharacterMeshRenderer.enabled = false;
		} else {
			Debug.LogError ("Unable to find the SkinnedMeshRenderer on the Character");
		}

		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPointZero ();
		LockCharacter ();
		WeatherSystem.Instance.SetIsAlwaysDayTime (true);
		WeatherSystem.Instance.InitSunnyTutorialWeather ();

		SoundController.Instance.SetInGame (true);
		SoundController.Instance.PlayEnvironmentSound (true);
		StartIntroduction ();
	}
	
	private void StartIntroduction ()
	{
		Analytics.LogScreen ("Checkpoint", new string[] { "TutorialCheckpoint:" + PlayerPrefs.GetInt ("CheckPoint", 0) });
		
		// Loaded from Resources. If the load returns null, no bundle is spawned and
		// PlayStartIntroduction skips the finger hint.
		GameObject bundle = Resources.Load ("Prefabs/Pref_Bundle") as GameObject;
		if (bundle != null) {
			bundlePrefab = Instantiate (bundle, FrogIk.Instance.transform.position, bundle.transform.rotation) as GameObject;
		}
		
		MenuCamera.Instance.SetCameraToTutorialStartPosition ();
		StartCoroutine (PlayStartIntroduction ());
	}
	
	/// <summary>
	/// Timeline: the camera move starts at 0 s, the logo fades in at 2 s and out at 4 s, and the
	/// finger points at the bundle at 8 s.
	/// </summary>
	private IEnumerator PlayStartIntroduction ()
	{
		StartCoroutine (MenuCamera.Instance.MoveCameraToNormalPositionAfterTutorialStart ());
		yield return new WaitForSeconds (2f);
		FirstThreeMinutesGuiController.Instance.PlayHiFrogLogoFadeAnimation (fadeIn: true);
		yield return new WaitForSeconds (2f);
		FirstThreeMinutesGuiController.Instance.PlayHiFrogLogoFadeAnimation (fadeIn: false);
		yield return new WaitForSeconds (4f);
		if (bundlePrefab != null) {
			bundlePrefab.GetComponent<Bundle> ().ShowFingerAtBundle ();
		}
	}
	
	/// <summary>
	/// Coins are set to 50 on both a fresh arrival and a load. On load, the camera intro replays,
	/// but no advance is scheduled because the game is already at checkpoint 1.
	/// </summary>
	private void SetValuesForCheckPoint1 (bool afterLoad = false)
	{
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint1 ();
		StartCoroutine (FingerAnimationController.Instance.PlayFingerAnimationForCuddling ());
		Player.Instance.SetCoins (50); //from the bundle
		
		if (afterLoad) {
			StartCoroutine (PlayIntroAnimationForCheckPoint1 ());
			WeatherSystem.Instance.SetIsAlwaysDayTime (true);
			WeatherSystem.Instance.InitSunnyTutorialWeather ();
			LockCharacter ();
		}
	}
	
	/// <summary>
	/// Clears MenuCamera.IsInitialized before moving the camera. It waits 1 s, records the camera
	/// pose, tweens to (0, 0.5, -7) with x rotation 8 over 2 s, and fires the grab trigger at 4.5
	/// s.
	/// </summary>
	private IEnumerator PlayIntroAnimationForCheckPoint1 ()
	{
		MenuCamera.Instance.IsInitialized = false;
		yield return new WaitForSeconds (1f);
		initialCameraPosition = Camera.main.gameObject.transform.localPosition;
		initialRotationX = Camera.main.gameObject.transform.localRotation.x;
		
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", new Vector3 (0f, 0.5f, -7f), "easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		iTween.RotateTo (Camera.main.gameObject, iTween.Hash ("x", 8, "easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		
		yield return new WaitForSeconds (3.5f);
		FrogIk.Instance.Animator.SetTrigger ("StartGrab");
	}
	
	private void InitCuddleStartAnimation ()
	{
		StartCoroutine (StartCuddleStartAnimation ());
	}
	
	/// <summary>
	/// Keeps isCuddling true for 2.2 s (0.2 s plus 2 s). If a release arrived during that time, it
	/// then runs the queued end sequence.
	/// </summary>
	public IEnumerator StartCuddleStartAnimation ()
	{
		isCuddling = true;
		FrogIk.Instance.Animator.SetBool (AnimatorParams.DoGrabAndCuddleHash, true);
		
		SoundController.Instance.PlayOneShot ("Sounds/Froggy/Tickle_Var2", SoundController.SoundLayer.Frog);
		
		yield return new WaitForSeconds (0.2f);
		
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", new Vector3 (0f, 0.5f, -6.7f), "easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		iTween.RotateTo (Camera.main.gameObject, iTween.Hash ("x", 10, "easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		FeedbackAnimationController.Instance.StopFingerGestureLoop ();
		yield return new WaitForSeconds (2f);
		isCuddling = false;
		if (isQueueCuddling) {
			InitCuddleEndAnimation ();
		}
	}
	
	public void InitCuddleEndAnimation ()
	{
		StartCoroutine (StartCuddleEndAnimation ());
	}
	
	/// <summary>
	/// Timeline: kiss at 0 s; camera back out at 2 s over 4 s with panel 1 shown; hungry state at 7
	/// s; upgrade package and panel hidden at 12 s; at 13 s a new look target, a camera swing, and
	/// the advance to checkpoint 2. The swing runs alongside the next checkpoint.
	/// </summary>
	public IEnumerator StartCuddleEndAnimation ()
	{
		FrogIk.Instance.Animator.SetBool (AnimatorParams.DoGrabAndCuddleHash, false);
		FrogIk.Instance.Animator.SetBool (AnimatorParams.StartKissHash, true);
		yield return new WaitForSeconds (2f);
		
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", new Vector3 (0f, 0.5f, -8f), "easetype", iTween.EaseType.easeInOutSine, "time", 4f));
		iTween.RotateTo (Camera.main.gameObject, iTween.Hash ("x", initialRotationX, "easetype", iTween.EaseType.easeInOutSine, "time", 4f));
		
		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel (1);
		yield return new WaitForSeconds (5f);
		
		FrogIk.Instance.Animator.SetBool ("StartHungry", true);
		AnimationController.Instance.GotoIdle ();
		AnimationController.Instance.SetBotherAnimation (true);
		yield return new WaitForSeconds (5f);
		Instantiate (UpgradePackage);
		FirstThreeMinutesGuiController.Instance.HideTutorialExplanationPanel ();
		yield return new WaitForSeconds (1f);
		LookController.Instance.SetLookScreenTarget (new Vector2 (0, UIHelper.Instance.GetHeight () / 4f));
        // The stop position is initialCameraPosition, so the camera ends at its pre-intro pose. If
        // that pose lies within 0.1 of the origin, StartCameraAnimation returns to its own
        // starting pose instead.
        StartCoroutine(StartCameraAnimation(new Vector3(-1.3f, 1.5f, -8f), new Vector3(13.2f, 13.25f, 0f), 3f, 4f, 3f, true, initialCameraPosition));
		GoToNextCheckPoint ();
	}
	
	/// <summary>
	/// Shared reward step; its waits depend on the checkpoint. At 1, 4 or 5 it waits only 2 s
	/// before advancing. At 2 or 3 it waits 0.2 + 2 + 1 = 3.2 s. Only checkpoint 1 skips
	/// reinitialising the sunny weather.
	/// </summary>
	public IEnumerator ChangeAnimationAndGiveCoinReward ()
	{
		AnimationController.Instance.SetBotherAnimation (false);
		if (CurrentCheckPoint != 1) {//coinsucking anim
			WeatherSystem.Instance.InitSunnyTutorialWeather ();
		}
		if (CurrentCheckPoint != 1 && CurrentCheckPoint != 4 && CurrentCheckPoint != 5) {
			yield return new WaitForSeconds (0.2f); //coinsucking anim has no pause!
		}
		FrogIk.Instance.Animator.SetBool (AnimatorParams.StartHappyJumpHash, true);
		yield return new WaitForSeconds (2f);
		FeedbackAnimationController.Instance.ThrowCoinsIntoSceneInTutorial ();
		if (CurrentCheckPoint != 1 && CurrentCheckPoint != 4 && CurrentCheckPoint != 5) {
			yield return new WaitForSeconds (1f);
		}
		GoToNextCheckPoint ();
	}
	
	/// <summary>
	/// Hunger at 0 starts the feeding need. On a fresh arrival the weather reinitialises after 6 s.
	/// On load it reinitialises at once, and the package and hungry idle that the cuddle end
	/// normally sets up are rebuilt.
	/// </summary>
	private void SetValuesForCheckPoint2 (bool afterLoad = false)
	{
		NeedController.Instance.SetHunger (0f);
		SoundController.Instance.SetInGame (true);
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint2 ();
		FirstThreeMinutesGuiController.Instance.IsFeed = false;

		if (afterLoad) {
			Instantiate(UpgradePackage);
			LockCharacter ();
			WeatherSystem.Instance.InitSunnyTutorialWeather ();
			StartCoroutine (PlayAnimationForCheckpoint2 (0f));
			FrogIk.Instance.Animator.SetBool ("StartHungry", true);
			AnimationController.Instance.GotoIdle ();
			AnimationController.Instance.SetBotherAnimation (true);
		} else {
			StartCoroutine (PlayAnimationForCheckpoint2 (6f));
		}
	}
	
	private IEnumerator PlayAnimationForCheckpoint2 (float timeInSecondsToWait)
	{
		yield return new WaitForSeconds (timeInSecondsToWait);
		WeatherSystem.Instance.InitSunnyTutorialWeather ();
	}

	/// <summary>
	/// Tweens in, holds, then tweens back. The default zero stopPosition, or any stopPosition
	/// within 0.1 of the origin, means return to the old position. Example: in 3 s, hold 2.5 s, out
	/// 4 s, so IsInitialized returns at 9.5 s. If activateCameraAtTheEnd is false, IsInitialized
	/// stays false.
	/// </summary>
	public IEnumerator StartCameraAnimation (Vector3 targetPosition, Vector3 targetRotation, float timeInSecondsToAnimateIn, float timeInSecondsToAnimateOut, float timeInSecondsCameraStaysInPosition, bool activateCameraAtTheEnd = true, Vector3 stopPosition = new Vector3 ())
	{
		MenuCamera.Instance.IsInitialized = false;
		Vector3 oldPosition = Camera.main.gameObject.transform.localPosition;
		Vector3 oldRotation = Camera.main.gameObject.transform.localEulerAngles;
		iTween.RotateTo (Camera.main.gameObject, iTween.Hash ("rotation", targetRotation,"easetype", iTween.EaseType.easeInOutQuint, "time", timeInSecondsToAnimateIn));
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", targetPosition, "easetype", iTween.EaseType.easeInOutQuint, "time", timeInSecondsToAnimateIn));
		
		yield return new WaitForSeconds (timeInSecondsToAnimateIn);
		yield return new WaitForSeconds (timeInSecondsCameraStaysInPosition);
		iTween.RotateTo (Camera.main.gameObject, iTween.Hash ("rotation", oldRotation, "easetype", iTween.EaseType.easeInOutSine, "time", timeInSecondsToAnimateOut));
		if (Vector3.Distance(stopPosition, new Vector3(0, 0, 0)) > 0.1f) {
			iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", stopPosition, "easetype", iTween.EaseType.easeInOutSine, "time", timeInSecondsToAnimateOut));
		} else {
			iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", oldPosition, "easetype", iTween.EaseType.easeInOutSine, "time", timeInSecondsToAnimateOut));
		}

		if (activateCameraAtTheEnd) {
			yield return new WaitForSeconds (timeInSecondsToAnimateOut);
			MenuCamera.Instance.IsInitialized = true;
		}
	}

	/// <summary>
	/// Checkpoint 3: hygiene 0, dirty frog, menu locked. Panel 4 appears at 5 s, then the wash
	/// bubble at 6 s, along with the finger hint. The coroutine is started by name so the delay can
	/// be passed as an object; renaming the coroutine breaks this call.
	/// </summary>
	private void SetValuesForCheckPoint3 (bool afterLoad = false)
	{
		NeedController.Instance.SetHygiene (0f);
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint3 ();
		FrogIk.Instance.Animator.SetBool ("StartUncleaned", true);
		AnimationController.Instance.SetMenuState (Enums.FrogMenuAction.CloseMenuLock);
		AnimationController.Instance.GotoIdle ();
		AnimationController.Instance.SetBotherAnimation (true);
		StartCoroutine ("ShowWashBubbleAfterCrying", 5f);
		FirstThreeMinutesGuiController.Instance.IsCleaned = false;
		if (afterLoad) {
			NeedController.Instance.SetHunger (100f);
			LockCharacter ();
			WeatherSystem.Instance.InitSunnyTutorialWeather ();
		}
		Invoke ("StartFingerTapAnimationOnFeedbackBubble", 6f);
	}
	
	/// <summary>
	/// Same pattern for fun: fun 0, bored frog, panel 6 and then the play bubble, and a finger hint
	/// at 6 s. On load, hunger and hygiene are refilled first.
	/// </summary>
	private void SetValuesForCheckPoint4 (bool afterLoad = false)
	{
		NeedController.Instance.SetFun (0f);
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint4 ();
		FrogIk.Instance.Animator.SetBool ("StartBored", true);
		AnimationController.Instance.GotoIdle ();
		AnimationController.Instance.SetBotherAnimation (true);
		StartCoroutine ("ShowPlayBubbleAfterCrying", 5f);
		if (afterLoad) {
			NeedController.Instance.SetHunger (100f);
			NeedController.Instance.SetHygiene (100f);
			LockCharacter ();
			WeatherSystem.Instance.InitSunnyTutorialWeather ();
		}
		Invoke ("StartFingerTapAnimationOnFeedbackBubble", 6f);
	}
	
	/// <summary>
	/// Called by RotateWorldAndInitUpgradeAnimation at checkpoint 4. It hides the top and bottom
	/// buttons before the tickle camera move.
	/// </summary>
	public void StartTickleAnimationForCheckpoint4 ()
	{
		MenuAnimationHandler.Instance.StartHideBottomButtons ();
		MenuAnimationHandler.Instance.StartHideTopButtons ();
		StartCoroutine (TickleFrogForCheckpoint4 ());
	}
	
	/// <summary>
	/// At 2 s it shows panel 17, takes the camera and moves it to (0, 0.45, -7); at 4 s it starts
	/// the looping tickle finger gesture.
	/// </summary>
	private IEnumerator TickleFrogForCheckpoint4 ()
	{
		yield return new WaitForSeconds (2f);
		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel (17);
		MenuCamera.Instance.IsInitialized = false;
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", new Vector3 (0f, 0.45f, -7f), "easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		
		yield return new WaitForSeconds (2f);
		FeedbackAnimationController.Instance.PlayFingerAnimationForGesture (Enums.Gesture.Tickle, false, true);
	}
	
	/// <summary>
	/// Ends the tickle: the happy jump plays only if tickled, the camera returns over 2 s, the
	/// needs become hunger 100, hygiene 100 and fun 0, and a fun reward of 100 drops. It does not
	/// advance the checkpoint itself.
	/// </summary>
	public IEnumerator StopTickleAnimationAndThrowFunPoint (bool tickled)
	{
		FeedbackAnimationController.Instance.StopFingerGestureLoop ();
		
		FirstThreeMinutesGuiController.Instance.HideTutorialExplanationPanel ();
		AnimationController.Instance.SetBotherAnimation (false);
		if (tickled) {
			FrogIk.Instance.Animator.SetBool ("StartHappyJump", true);
		}
		
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", MenuCamera.Instance.StartPositionTutorial, "easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		yield return new WaitForSeconds (2f);
		MenuCamera.Instance.IsInitialized = true;
		FirstThreeMinutesGuiController.Instance.ShowButtonsForFunAnimation ();

		NeedController.Instance.SetHunger (100f);
		NeedController.Instance.SetHygiene (100f);
		NeedController.Instance.SetFun (0);

		MenuAnimationHandler.Instance.StartShowBottomButtons ();

		SceneRewardsController.Instance.DropFunReward (100);
	}

	/// <summary>
	/// The need-bubble system is switched off here so no need bubbles appear during the boost
	/// sequence.
	/// </summary>
	private void SetValuesForCheckPoint5 (bool afterLoad = false)
	{
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint5 ();
		BubbleFeedbackAnimationController.Instance.ActivateBubbleSystem = false;
		
		StartCoroutine (PlayBoostModeAnimationCheckPoint5 (afterLoad));
	
		if (afterLoad) {
			SetNeedsToFull ();
			LockCharacter ();
			WeatherSystem.Instance.InitSunnyTutorialWeather ();
		}
	}
	
	/// <summary>
	/// Loads two prefabs but instantiates only the first. That instance is destroyed after 1.5 +
	/// 0.75 + 4 = 6.25 s, with the level-up animation at 1.5 s and the boost mode at 2.25 s.
	/// </summary>
	private IEnumerator PlayBoostModeAnimationCheckPoint5 (bool afterLoad = false)
	{
		GameObject chargeEffect4 = Resources.Load ("Prefabs/BoostMode/BoostmodeChallengeAnimation_04_fx")as GameObject;
		GameObject chargeEffectJump = Resources.Load ("Prefabs/BoostMode/BoostmodeChallengeAnimation_Jump_fx")as GameObject;
		
		GameObject chargeEffect4GO = Instantiate (chargeEffect4) as GameObject;
		
		yield return new WaitForSeconds (1.5f);

		FrogIk.Instance.Animator.SetBool (AnimatorParams.StartLevelUpBabyHash, true);
			
		yield return new WaitForSeconds (0.75f);

		FirstThreeMinutesGuiController.Instance.InitBoostModeAnimation (afterLoad);
		BonusBoostController.Instance.ActivateBonusBoostModeInTutorial ();
		yield return new WaitForSeconds (4f);

		Destroy (chargeEffect4GO);
	}
	
	/// <summary>
	/// Turns looping off on every ParticleSystem under the object, so running emitters end after
	/// their current cycle. A null object is ignored.
	/// </summary>
	private void StopEffect (GameObject effect)
	{
		if (effect != null) {
			ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem> ();
			for (int i = 0; i < particles.Length; i++) {
				particles [i].loop = false;
			}
		}
	}
	
	/// <summary>
	/// Checkpoint 6 removes the minigame music and enables look-at. The xp reward is thrown at 4 s
	/// and panel 12 appears at 5 s.
	/// </summary>
	private void SetValuesForCheckPoint6 (bool afterLoad = false)
	{
		SoundController.Instance.DeleteMinigameMusic ();
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint7 ();
		BubbleFeedbackAnimationController.Instance.ActivateBubbleSystem = false;
		if (afterLoad) {
			LockCharacter ();
			WeatherSystem.Instance.InitSunnyTutorialWeather ();
			SetNeedsToFull ();
		}

		LookController.Instance.LookAtSettings.EnableLookAt = true;

		StartCoroutine (DropXpRewardIntoSceneAndShowExplanation ());
	}
	
	private IEnumerator DropXpRewardIntoSceneAndShowExplanation ()
	{
		yield return new WaitForSeconds (4f);
		FeedbackAnimationController.Instance.ThrowXpIntoSceneInTutorial ();
		
		yield return new WaitForSeconds (1f);
		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel (12);
	}

	/// <summary>
	/// If look-at mode is active it is stopped over 1 s, and look-at is disabled before the naming
	/// pose sequence starts.
	/// </summary>
	private void SetValuesForCheckPoint7 (bool afterLoad = false)
	{
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint6 ();
		BubbleFeedbackAnimationController.Instance.ActivateBubbleSystem = false;
		if (afterLoad) {
			LockCharacter ();
			WeatherSystem.Instance.InitSunnyTutorialWeather ();
			SetNeedsToFull ();
		}
		
		if (LookController.Instance.IsInLookAtMode) {
			LookController.Instance.StopLookAtModeNow (1f);
		}
		LookController.Instance.LookAtSettings.EnableLookAt = false;
		StartCoroutine (PlayScreenShotAnimation ());
	}
	
	/// <summary>
	/// Plays a happy jump, tilts the camera to x 14, and moves it to y 0.95, z -7.4 while keeping
	/// its x position. After 2 s it opens the name panel.
	/// </summary>
	private IEnumerator PlayScreenShotAnimation ()
	{
		FrogIk.Instance.Animator.SetBool ("StartHappyJump", true);
		MenuCamera.Instance.IsInitialized = false;
		iTween.RotateTo (Camera.main.gameObject, iTween.Hash ("x", 14f, "easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		Vector3 oldPosition = Camera.main.gameObject.transform.localPosition;
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", new Vector3 (oldPosition.x, 0.95f, -7.4f), "easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		
        MainMenuController.Instance.HideFrogForInventory(false, 2, 3);

		yield return new WaitForSeconds (2f);
		
		GUIController.Instance.OpenFirstThreeMinutesNamePanel ();
		yield return new WaitForSeconds (1f);
	}
	
	/// <summary>
	/// Subscribes before opening the panel so the shown event cannot be missed; the handler
	/// unsubscribes itself after the first show.
	/// </summary>
	public void CreateScreenshotComposingPanelForTutorial ()
	{
		isWaitingForScreenshotPanel = true;
		GUIController.OnFullscreenPanelShown += new GUIController.OnFullscreenPanelShownAction (OnFullscreenPanelShown);
		GUIController.Instance.OpenScreenshotComposingPanel ();
	}
	
	private void OnFullscreenPanelShown (bool isShown)
	{
		if (isShown && isWaitingForScreenshotPanel) {
			isWaitingForScreenshotPanel = false;
			GUIController.OnFullscreenPanelShown -= OnFullscreenPanelShown;
			PhotoPoseGui.Instance.InitCharacterToPhotoPoseForTutorial ();
			PhotoPoseGui.Instance.HideUIElements ();
		}
	}
	
	/// <summary>
	/// Hides the coin panel and the three need buttons (alpha 0), adds 50 coins and 10 karma,
	/// clears the sit tutorial flag, and advances after the delay. Invoke looks up the method by
	/// its name string.
	/// </summary>
	public void WaitForScreenshotShareAndGoToNextCheckpoint (float delay)
	{
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.CoinPanel, 0f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.FoodButton, 0f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.HygineButton, 0f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.FunButton, 0f, true);
		
		Player.Instance.CoinsAdd (50);
		Player.Instance.KarmaAdd (10);

		FrogIk.Instance.Animator.SetBool ("StartSitup", true);
        SitLayerController.Instance.SetAnimatorTutorialFlag(false);

		Invoke ("GoToNextCheckPoint", delay);
	}
	
	/// <summary>
	/// The camera moves only on a fresh arrival. The illness flag is reset so the challenge can
	/// trigger again this session, and the sunny weather is replaced by heavy snow event weather.
	/// </summary>
	private void SetValuesForCheckPoint8 (bool afterLoad = false)
	{
		if (!afterLoad) {
			iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", new Vector3 (0f, 0.7f, -7.5f), "easetype", iTween.EaseType.easeInOutSine, "time", 1f));
		}
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint8 ();
		GUIController.Instance.HideCompleteGui (false);
		if (afterLoad) {
			LockCharacter ();
			SetNeedsToFull ();
		}
		IllnessController.Instance.IllnessChallengeWasAlreadyTriggeredInThisSession = false;
		WeatherSystem.Instance.StopSunnyTutorialWeather ();
		WeatherSystem.Instance.InitEventWeather (30, WeatherEnums.WeatherCondition.CONDITION_SNOW, WeatherEnums.Preciptation.Snow, WeatherEnums.WeatherStrength.Heavy);

		StartCoroutine (PlayAnimationForSetValuesForCheckPoint8 ());
	}
	
	/// <summary>
	/// Timeline: camera tilts at 1 s, panel 13 at 2 s, hidden at 6 s, weather notification at 7 s,
	/// camera returns at 9 s, bottom buttons at 12 s, camera released at 13 s, panel 14 at 14 s,
	/// illness challenge at 18.5 s, hygiene button shown at 23.5 s, made tappable with a finger
	/// hint at 28.5 s.
	/// </summary>
	private IEnumerator PlayAnimationForSetValuesForCheckPoint8 ()
	{
		MenuCamera.Instance.IsInitialized = false;
		yield return new WaitForSeconds (1f);
		iTween.RotateTo (Camera.main.gameObject, iTween.Hash ("x", -20f, "easetype", iTween.EaseType.easeInOutSine, "time", 4f));
		Vector3 oldPosition = Camera.main.gameObject.transform.localPosition;
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", new Vector3 (oldPosition.x, 1.5f, -7.4f), "easetype", iTween.EaseType.easeInOutSine, "time", 4f));

		yield return new WaitForSeconds (1f);
		LookController.Instance.SetLookScreenTarget (new Vector2 (UIHelper.Instance.GetWidth () / 2f, UIHelper.Instance.GetHeight ()));
		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel (13);

		yield return new WaitForSeconds (4f);

		FirstThreeMinutesGuiController.Instance.HideTutorialExplanationPanel ();

		yield return new WaitForSeconds (1f);
		GUIController.Instance.WeatherNotificationInstance.ForceShowNotification ();
		yield return new WaitForSeconds (2f);

		LookController.Instance.SetLookScreenTarget (new Vector2 (UIHelper.Instance.GetWidth () / 2f, UIHelper.Instance.GetHeight ()));

		iTween.RotateTo (Camera.main.gameObject, iTween.Hash ("x", 3.8f, "easetype", iTween.EaseType.easeInOutSine, "time", 4f));
		iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", MenuCamera.Instance.StartPositionTutorial, "easetype", iTween.EaseType.easeInOutSine, "time", 4f));

		yield return new WaitForSeconds (3f);

		StartCoroutine (MenuAnimationHandler.Instance.SetBottomButtonsToInvisible (0f));
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint8AfterSnowAnimation ();
		MenuAnimationHandler.Instance.StartShowBottomButtons ();

		yield return new WaitForSeconds (1f);
		MenuCamera.Instance.IsInitialized = true;
		yield return new WaitForSeconds (1f);

		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel (14);

		yield return new WaitForSeconds (4.5f);
		IllnessController.Instance.IllnessChallengeAfterTutorial = true;
		IllnessController.Instance.StartIllnessChallenge (EffectType.ProtectionFreeze, 5);

		yield return new WaitForSeconds (5f);
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.CustomizationButton, 0.5f, isTween: true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.HygineButton, 1f, isTween: true);
		// Disabling the collider after the transparency call keeps the button visible but
		// untappable until the second pass five seconds later.
		FirstThreeMinutesGuiController.Instance.HygineButton.collider.enabled = false;
		yield return new WaitForSeconds (5f);

		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.CustomizationButton, 0.5f, isTween: true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.HygineButton, 1f, isTween: true);
		FirstThreeMinutesGuiController.Instance.HygineButton.collider.enabled = true;

		FingerAnimationController.Instance.StartFingerAnimationAtGameObject (FirstThreeMinutesGuiController.Instance.HygineButton);
	}

	public void StartHygieneEndAnimationForCheckPoint8 ()
	{
		StartCoroutine (PlayHygieneEndAnimationForCheckPoint8 ());
	}

	/// <summary>
	/// After hygiene is used at checkpoint 8, it dims both buttons, closes and unlocks the menu,
	/// sets the snow-protection bubble for suits, and points the finger at the customization button
	/// with panel 15.
	/// </summary>
	private IEnumerator PlayHygieneEndAnimationForCheckPoint8 ()
	{
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.HygineButton, 0.5f, isTween: true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.CustomizationButton, 0.5f, isTween: true);
		
		MenuAnimationHandler.Instance.CloseMenuInTutorial ();
		yield return new WaitForSeconds (0.5f);
		MenuAnimationHandler.Instance.StartShowBottomButtons ();
		MenuCamera.Instance.SetCameraToMenuMode (false, EffectType.None, true);
		yield return new WaitForSeconds (1f);
		LookController.Instance.StopLookAtModeNow (LookController.Instance.LookAtSettings.MenuLeftSpeedFacter);
		AnimationController.Instance.SetMenuState (Enums.FrogMenuAction.CloseMenuUnlock);
		BubbleFeedbackAnimationController.Instance.SetBubble ("IconSnowProtect", ItemCategory.CustomizeSuits);
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.CustomizationButton, 1f, isTween: true);
		FingerAnimationController.Instance.StartFingerAnimationAtGameObject (FirstThreeMinutesGuiController.Instance.CustomizationButton);
		
		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel (15);
	}
	
	public void StartCustomizationEndAnimationForCheckPoint8 ()
	{
		StartCoroutine (PlayCustomizationEndAnimationForCheckPoint8 ());
	}
	
	/// <summary>
	/// The hygiene button is dimmed only while still at checkpoint 8. The wait uses the DressUp
	/// animation length, or 5 s if no settings exist. After that it ends the forced daytime and the
	/// snow, and opens the GPS panel 1 s later.
	/// </summary>
	private IEnumerator PlayCustomizationEndAnimationForCheckPoint8 ()
	{
		UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.CustomizationButton, 0.5f, isTween: true);
		if (CurrentCheckPoint == 8) {
			UIHelper.Instance.SetTransparencyAndColliderForWidget (FirstThreeMinutesGuiController.Instance.HygineButton, 0.5f, isTween: true);
		}
		
		MenuAnimationHandler.Instance.CloseMenuInTutorial ();
		MenuCamera.Instance.MoveCameraForCustomizationAnimation ();
		FrogIk.Instance.Animator.SetTrigger ("StartDressUp");
		AnimationSettings animationSettings = AnimationController.Instance.GetAnimationSettings (Enums.AnimationType.DressUp, false);
		if (animationSettings != null) {
			yield return new WaitForSeconds (animationSettings.GetAnimationLength ());
		} else {
			yield return new WaitForSeconds (5f);
		}
		MenuCamera.Instance.SetCameraToMenuMode (false, EffectType.None, true);
		LookController.Instance.StopLookAtModeNow (LookController.Instance.LookAtSettings.MenuLeftSpeedFacter);
		AnimationController.Instance.SetMenuState (Enums.FrogMenuAction.CloseMenuUnlock);
		WeatherSystem.Instance.SetIsAlwaysDayTime (false);
		WeatherSystem.Instance.StopEventWeather ();
		yield return new WaitForSeconds (1f);
		
		GUIController.Instance.OpenEnableGpsPanel (0f);
	}
	
	public void InitEndAnimationCheckpoint8 ()
	{
		StartCoroutine (ShowFinishExplanationPanelCheckpoint8 ());
	}
	
	/// <summary>
	/// Shows panel 16 with a happy jump, starts the final GUI change at 8 s, and advances at 9.5 s.
	/// That advance reaches 9 and raises OnTutorialFinished.
	/// </summary>
	private IEnumerator ShowFinishExplanationPanelCheckpoint8 ()
	{
		yield return new WaitForSeconds (1f);
		FrogIk.Instance.Animator.SetBool ("StartHappyJump", true);
		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel (16);
		
		yield return new WaitForSeconds (7f);
		
		StartCoroutine (FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint8AfterFinishExplanationPanel ());
		yield return new WaitForSeconds (1.5f);
		GoToNextCheckPoint ();
	}
	
	/// <summary>
	/// The character is unlocked only when a TimebreakerController instance exists and is not in a
	/// timebreaker; otherwise it stays locked.
	/// </summary>
	private void SetValuesForCheckPoint9 ()
	{
		FirstThreeMinutesGuiController.Instance.SetGuiForCheckPoint9 ();
		WeatherSystem.Instance.SetIsAlwaysDayTime (false);
		if (TimebreakerController.Instance && !TimebreakerController.Instance.IsInTimebreaker) UnlockCharacter ();
		IllnessController.Instance.IllnessChallengeAfterTutorial = true;
		if (ToyController.Instance.PlayingWithToySession || MiniGameController.Instance.PlayingMiniGame) {
			return;
		}
	}
	
	/// <summary>
	/// Started by name through StartCoroutine(string, object), which supplies the delay.
	/// </summary>
	private IEnumerator ShowWashBubbleAfterCrying (float delay)
	{
		yield return new WaitForSeconds (delay);
		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel (4);
		yield return new WaitForSeconds (1f);
		BubbleFeedbackAnimationController.Instance.ActivateBubbleSystem = true;
		BubbleFeedbackAnimationController.Instance.SetBubble ("iconHygine", ItemCategory.Sponge);
	}
	
	private IEnumerator ShowPlayBubbleAfterCrying (float delay)
	{
		yield return new WaitForSeconds (delay);
		FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel (6);
		yield return new WaitForSeconds (1f);
		BubbleFeedbackAnimationController.Instance.ActivateBubbleSystem = true;
		BubbleFeedbackAnimationController.Instance.SetBubble ("iconFace05", ItemCategory.Minigame);
	}
	
	/// <summary>
	/// Invoked by name six seconds after the checkpoint 3 or 4 setup.
	/// </summary>
	private void StartFingerTapAnimationOnFeedbackBubble ()
	{
		FingerAnimationController.Instance.StartFingerAnimationAtGameObject (FeedbackBubble.Instance.BubblePanel);
	}
	
	public void GoToNextStageAndInitUpgradePackage ()
	{
		StartCoroutine (RotateWorldAndInitUpgradeAnimation ());
	}
	
	/// <summary>
	/// Defaults (checkpoint 3): the frog tweens to x 2 over 0.3 s and the stage direction is 3. At
	/// checkpoint 4 the direction is 1; if the stage index after the instant jump is 0 the frog
	/// goes to x -2, otherwise the tween shortens to 0.2 s. The crawl starts at 0.3 s and the new
	/// stage is set at 3 s.
	/// </summary>
	private IEnumerator RotateWorldAndInitUpgradeAnimation ()
	{
		float targetFrogPosX = 2f;
		float rotationTime = 0.3f;
		int stageDirection = 3;
		WaterfallHills.Instance.ActivateAllForRotation ();
		// One frame end is waited after activating the hills for rotation, before the animation fx
		// are stopped and the stage is jumped.
		yield return new WaitForEndOfFrame ();
		AnimationController.Instance.StopCurrentAnimationFx (cancelImmediately: true);
		StageController.Instance.GoInstantlyToStageInTutorial (CurrentCheckPoint);

		if (CurrentCheckPoint == 4) {
			if (StageController.Instance.GetActualStageIndex () == 0) {
				targetFrogPosX = -2f;
			} else {
				rotationTime = 0.2f;
			}
			stageDirection = 1;
		}

		iTween.MoveTo (FrogIk.Instance.gameObject, iTween.Hash ("x", targetFrogPosX, "easetype", iTween.EaseType.linear, "time", rotationTime));

		yield return new WaitForSeconds (0.3f);
		Crawler.Instance.CrawlToCenter (Enums.LockMode.Locked);
		yield return new WaitForSeconds (2.7f);
		StageController.Instance.SetNewStage (stageDirection);
		if (CurrentCheckPoint == 3) {
			Instantiate (UpgradePackage);
			yield return new WaitForSeconds (1f);
			StartCoroutine (StartCameraAnimation (new Vector3 (-0.75f, 1.32f, -8.48f), new Vector3 (11.6f, 1f, 0), 3f, 4f, 2.5f, true, new Vector3 ()));
		}
		if (CurrentCheckPoint == 4) {
			Instance.StartTickleAnimationForCheckpoint4 ();
		}
	}
	
	/// <summary>
	/// Used on loads at checkpoint 5 and later, where all three needs are already expected to be
	/// satisfied.
	/// </summary>
	private void SetNeedsToFull ()
	{
		NeedController.Instance.SetHunger (100f);
		NeedController.Instance.SetHygiene (100f);
		NeedController.Instance.SetFun (100f);
	}
	
	/// <summary>
	/// These three switches are turned back on only by UnlockCharWhenBackToIdle.
	/// </summary>
	private void LockCharacter ()
	{
		AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = false;
		AnimationController.Instance.BehaviourAnimationSettings.EnableGestures = false;
		AnimationController.Instance.FrogBehaviour.AllowAnimationInterruption = false;
	}
	
	/// <summary>
	/// The unlock is deferred to the coroutine; repeated calls while it runs do nothing.
	/// </summary>
	public void UnlockCharacter ()
	{
		if (!doUnlockCharWhenBackToIdle) {
			StartCoroutine (UnlockCharWhenBackToIdle ());
		}
	}

	/// <summary>
	/// Polls at each frame end. It leaves without unlocking if a timebreaker becomes active.
	/// Otherwise it waits until the tutorial is over and the animator is in idle or moving to it,
	/// then restores behaviour animations (with at least 5 s before the next one), gestures,
	/// interruption, bubbles and look-at.
	/// </summary>
	private IEnumerator UnlockCharWhenBackToIdle ()
	{
		doUnlockCharWhenBackToIdle = true;
		while (true) {
			yield return new WaitForEndOfFrame ();
            if (TimebreakerController.Instance && TimebreakerController.Instance.IsInTimebreaker) {
                yield break;
            }
            if (!IsInTutorial() && AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.IdleState))
			{
				break;
			}
		}
		AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = true;
		AnimationController.Instance.BehaviourAnimationSettings.EnableGestures = true;
		AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay (5f);
		AnimationController.Instance.FrogBehaviour.AllowAnimationInterruption = true;
		IdleController.Instance.SetNewIdleIndexForMood (Enums.Mood.None, Enums.LockMode.None, false);
		BubbleFeedbackAnimationController.Instance.ActivateBubbleSystem = true;
		LookController.Instance.LookAtSettings.EnableLookAt = true;
		doUnlockCharWhenBackToIdle = false;
		if (IsFirstStart) {
			FrogIk.Instance.SetupPreInteractionTransformsAfterTutorial();
		}
	}
	
	/// <summary>
	/// Checkpoints 0–8 count as tutorial; 9 and 10 (the value SkipTutorial writes) do not. Update
	/// and UnlockCharWhenBackToIdle depend on this.
	/// </summary>
	public bool IsInTutorial ()
	{
		return (currentCheckPoint < 9);
	}

	#region ISaveController implementation

	/// <summary>
	/// Writes the pref without calling PlayerPrefs.Save, so it persists only when a later save
	/// runs.
	/// </summary>
	public void SaveValues ()
	{
		PlayerPrefs.SetInt ("CheckPoint", currentCheckPoint);
	}
	
	/// <summary>
	/// afterPause is not used; it always re-reads the pref and rebuilds the checkpoint state.
	/// </summary>
	public void LoadValues (bool afterPause=false)
	{
		currentCheckPoint = PlayerPrefs.GetInt ("CheckPoint", 0);
		GoToCheckPointAfterLoad ();
	}

	/// <summary>
	/// Serializes the stored pref, not the cached field.
	/// </summary>
	public void SerializeValues (ref JSONObject json)
	{
		json.AddField ("CheckPoint", PlayerPrefs.GetInt ("CheckPoint", 0));
	}

	/// <summary>
	/// Only writes the pref; LoadValues must run afterwards to apply it. The JSON number is cast to
	/// int, which truncates any fraction.
	/// </summary>
	public void DeserializeValues (JSONObject json)
	{
		if (json.HasField ("CheckPoint")) {
			PlayerPrefs.SetInt ("CheckPoint", (int)json.GetField ("CheckPoint").n);
		}
	}

	#endregion
}
