/*
 * Runs a swipe-to-shoot soccer mini-game. Drag samples and a swipe are turned into a three-point
 * ball path, a goalkeeper motion is scheduled from where that path ends, and goal, bar and keeper
 * events score the shot. A shot flows OnDrag, OnSwipe, ProcessInput, CalculateFlyPathByGesture,
 * PlayToCharacter(Start) and then StartMoving, which moves the ball and invokes ResetBall four
 * seconds later. ResetBall takes a ball away only while goalScored is still false, so code that
 * resets the ball without a shot sets goalScored to true first. The next shot is readied only in
 * Play, once the camera has finished orbiting to the new shot angle and the keeper is back on its
 * spot; Update, the camera coroutine and OnIdleStateReached each check this. Tutorial mode ignores
 * swipes, plays four scripted shots and then restarts the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IEnumerator = System.Collections.IEnumerator;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class MiniGameSoccerController : MiniGameManager
{
	/// <summary>
	/// Number of balls per game. ballCount counts down from it only on shots that end without a
	/// goal, so goals do not use up balls.
	/// </summary>
	private const int ballLimit = 10;
	/// <summary>
	/// Set in Awake; it refers to the last instance that woke.
	/// </summary>
	public static MiniGameSoccerController Instance;
	public bool _debug = false;
	public GameObject Ball;
	public GameObject CrossbarGo;
	public GameObject GoalpostLeft;
	public GameObject Goal;
	public GameObject GoalTriggerZone;
	public GameObject ScoreAreas;

	/// <summary>
	/// Filled once in Awake from collider bounds. goalBoxWidth, the width between the posts, is the
	/// span the scoring zones divide up.
	/// </summary>
	private float goalpostWidth;
	private float goalWidth;
	private MiniGameSoccerBall soccerBall;
	private float goalHeight;
	private float goalBoxWidth;
	/// <summary>
	/// PointZenith and PointCharacter are markers placed by CalculateFlyPathByGesture: the middle
	/// and end points of the path handed to MiniGameSoccerBall.MoveTo.
	/// </summary>
	public GameObject PointZenith;
	public GameObject PointCharacter;
	/// <summary>
	/// Becomes true with the first shot; ProcessInput uses it to choose PlayToCharacterStart over
	/// PlayToCharacter.
	/// </summary>
	private bool gameStarted = false;

	public GameObject GoalTextFx;

	public PlayState playState = PlayState.Play;
	private bool isInitialized = false;
	/// <summary>
	/// Cleared when a shot starts and set again by ResetBall; swipes and drags are ignored while it
	/// is false.
	/// </summary>
	private bool myTurn = true;
	/// <summary>
	/// Guards OnGoalShoot so that one shot scores at most once, and tells ResetBall whether the
	/// ball was a miss. Awake, StartGame and SecondChance set it to true so that their ball resets
	/// cost nothing.
	/// </summary>
	private bool goalScored = false;
	/// <summary>
	/// Per-shot bonus flags, set by the bar and keeper hit events and cleared in ResetBall.
	/// </summary>
	private bool isBarHit = false;
	private bool isGoalkeeperHit = false;
	/// <summary>
	/// Shots taken since StartGame or EndTutorial, raised in StartMoving; tutorial mode picks its
	/// lesson from it.
	/// </summary>
	int shotCounter = 0;

	/// <summary>
	/// Vector3.one marks the value as not yet captured; the first time OnIdleStateReached sees it,
	/// it replaces it with the keeper's position.
	/// </summary>
	public Vector3 KeeperDefaultPos = Vector3.one;

	DragRecognizer dragRecognizer = null;
	SwipeRecognizer swipeRecognizer = null;

	/// <summary>
	/// Device scale factor read in Awake. It appears both above and below the line of the velocity
	/// formula, so it cancels out.
	/// </summary>
	float scaleFactor = 0f;
	/// <summary>
	/// True until the first shot's path is calculated. While it is true, Update does not ready a
	/// shot itself; StartNewRound readies the first one.
	/// </summary>
	bool isFirstShot = true;

	/// <summary>
	/// Native resolution, used to turn gesture pixels into viewport coordinates.
	/// </summary>
	private float nativeScreenHeight;
	private float nativeScreenWidth;
	/// <summary>
	/// Set by CheckLevel after a goal that raised the level, read by OnGoalkeeperMovingBackToStart
	/// and cleared in ResetBall.
	/// </summary>
	private bool showLevelUp = false;
	/// <summary>
	/// True when the Soccer high score is below 200. Player swipes are then ignored and scripted
	/// shots are played instead.
	/// </summary>
	private bool isTutorial = false;
	private bool exitGame = false;
	private int ballCount = ballLimit;

	public float BallDistFromGoal;

	/// <summary>
	/// Its integer value is the orbit angle, in degrees, of the camera and ball around the goal.
	/// </summary>
	public ShootPosAngle CurrentShootSide = ShootPosAngle.Center;

	/// <summary>
	/// Raised from StartMoving each time a ball is sent off.
	/// </summary>
	public static event SoccerPlayerShoot OnPlayerShoot;

	#region Sounds

	public string SoundsPath;
	public string[] SoundsEckieJumpSounds;
	public string[] SoundsCrossbarHit;
	public string SoundShot;
	public string SoundPeopleChear;
	public string SoundPeopleOhhh; //Stadium Bah
	public string SoundWhistle;
	public string SoundAthmo;
	public string SoundGoalFxSound;
	public string SoundKeeperContact;
	#endregion

	// Sequence:
	// Start game
	// 1. Put ball the player must shot
	// 2. swipe shot
	// 3. ball flys until is stopped or a goal is shot
	// 4. Put the new ball to the origin point and goto 1

	void Awake()
	{
		Instance = this;

		dragRecognizer = GetComponent<DragRecognizer>();
		swipeRecognizer = GetComponent<SwipeRecognizer>();
		soccerBall = Ball.GetComponent<MiniGameSoccerBall>();

		// Goal width comes from the crossbar and height from the left post. For example, a 6-unit
		// crossbar and 0.5-unit posts give goalBoxWidth = 6 - 2 × 0.5 = 5.
		goalWidth = CrossbarGo.collider.bounds.size.x;
		goalHeight = GoalpostLeft.collider.bounds.size.y;
		goalpostWidth = GoalpostLeft.collider.bounds.size.x;
		goalBoxWidth = goalWidth - (2f * goalpostWidth);

		// Moves the walker out and sets up the hedgehog as goalkeeper on the mini-game layer;
		// ExitMiniGame reverses these steps.
		Walker.Instance.JumpOutOfScene(1, true, -8f);
		HedgehogController.Instance.SetStandingHedgehogVisualState(HedgehogController.StandingHedgehogVisualState.Goalkeeper);
		HedgehogController.Instance.SetLayer("MiniGameObject");
		HedgehogController.Instance.ShowHedgehog(2.0f, 0.0f, HedgehogController.HedgehogState.Customization);

		// Bonus fly prefab, spawned by ResetBall from level 3 on.
		bonusFly = Resources.Load("Prefabs/MiniGames/Soccer/Soccer_Fly") as GameObject;
		goalScored = true;

		// The camera pose is set after 1.5 seconds. MoveCameraToBall then marks the camera ready,
		// which is one of the conditions for readying a shot.
		Invoke("MoveCameraToBall", 1.5f);

		MyQualitySetting deviceQualitySetting = DeviceSettings.Instance.GetDeviceQualitySettings();
		scaleFactor = deviceQualitySetting.GetScaleFactor();
		nativeScreenWidth = DeviceSettings.Instance.GetNativeResolution().x;
		nativeScreenHeight = DeviceSettings.Instance.GetNativeResolution().y;

		WaterfallHills.Instance.SetStagesForFootball(true);

		// Players whose Soccer high score is below 200 get the tutorial.
		if(HighScoreController.Instance.GetHighScore(MiniGame.Soccer) < 200)
		{
			isTutorial = true;
		}

		if(_debug) DebugController.Log("Scale Factor is: " + scaleFactor + " | NativeScreenRes is " + nativeScreenWidth + "x" + nativeScreenHeight);
	}

	/// <summary>
	/// Each subscription here has a matching removal in OnDisable, and the two lists have to change
	/// together. Resume and Retry both lead to OnShowMinigameUi.
	/// </summary>
	void OnEnable()
	{
		dragRecognizer.OnGesture += OnDrag;
		swipeRecognizer.OnGesture += OnSwipe;
		MiniGameSoccerGoal.OnGoalShoot += OnGoalShoot;
		MiniGameSoccerGoalBorder.OnHitBar += OnHitBar;
		MiniGameSoccerGoalkeeper.OnHitGoalkeeper += OnHitGoalkeeper;

		HedgehogController.OnIdleStateReached += OnIdleStateReached;

		MiniGameButtons.OnExitButtonClicked += OnMinigameExitButtonClicked;
		MiniGameButtons.OnPauseButtonClicked += OnHideMinigameUi;
		MiniGameButtons.OnResumeButtonClicked += OnShowMinigameUi;
		MiniGameButtons.OnRetryButtonClicked += OnShowMinigameUi;
	}

	void OnDisable()
	{
		dragRecognizer.OnGesture -= OnDrag;
		swipeRecognizer.OnGesture -= OnSwipe;
		MiniGameSoccerGoal.OnGoalShoot -= OnGoalShoot;
		MiniGameSoccerGoalBorder.OnHitBar -= OnHitBar;
		MiniGameSoccerGoalkeeper.OnHitGoalkeeper -= OnHitGoalkeeper;

		HedgehogController.OnIdleStateReached -= OnIdleStateReached;

		MiniGameButtons.OnExitButtonClicked -= OnMinigameExitButtonClicked;
		MiniGameButtons.OnPauseButtonClicked -= OnHideMinigameUi;
		MiniGameButtons.OnResumeButtonClicked -= OnShowMinigameUi;
		MiniGameButtons.OnRetryButtonClicked -= OnShowMinigameUi;
	}

	/// <summary>
	/// Scores a goal reported at ballPosition. The zone of the goal the ball crossed picks a points
	/// value and a message, bar and keeper bonuses are added, and the UI, sound and level check
	/// follow.
	/// </summary>
	private void OnGoalShoot(Vector3 ballPosition)
	{
		// Later goal events from the same shot are dropped until ResetBall clears the flag.
		if(goalScored)
		{
			return;
		}
			
		goalScored = true;

		float[] goalTargetArea = CalculateGoalTargetArea();
		float x = ballPosition.x;
		// Height is compared with the top of the keeper's collider, so upper here means above the
		// keeper.
		bool isOnUpperBar = ballPosition.y > GetGoalieHeight();

		// ---------- LEFT SIDE ------------
		// Calculate based on goalieMotion
		GoalieMotion actualGoalieMotion = GoalieMotion.Frontal;
		// The ifs are not chained with else, so where ranges meet the later block wins: at x
		// exactly goalTargetArea[1] the result is JumpLeft, not a corner. Any x left of
		// goalTargetArea[0] still counts as the left corner, and any x at or past
		// goalTargetArea[4] counts as the right one.
		if(x <= goalTargetArea[1]) // Left upper corner
		{
			if(!isOnUpperBar)
			{
				actualGoalieMotion = GoalieMotion.RollLeftCorner;
			}
			else
			{
				actualGoalieMotion = GoalieMotion.JumpLeftUpperCorner;
			}
		}
			
		// Left from half
		if(x >= goalTargetArea[1] && x < goalTargetArea[2])
		{
			if(!isOnUpperBar)
			{
				actualGoalieMotion = GoalieMotion.JumpLeft;
			}
			else
			{
				actualGoalieMotion = GoalieMotion.JumpLeftMiddleUp;
			}

		}

		// ---------- CENTER ------------
		// Left side from middle
		if(x >= goalTargetArea[2] && x < goalTargetArea[3])
		{
			if(!isOnUpperBar)
			{
				actualGoalieMotion = GoalieMotion.Frontal;
			}
			else
			{
				actualGoalieMotion = GoalieMotion.JumpUp;
			}

		}

		// Right side from middle
		if(x >= goalTargetArea[3] && x < goalTargetArea[4])
		{
			if(!isOnUpperBar)
			{
				actualGoalieMotion = GoalieMotion.JumpRight;
			}
			else
			{
				actualGoalieMotion = GoalieMotion.JumpRightMiddleUp;
			}

		}

		// ---------- RIGHT SIDE ------------
		// Right from half
		if(x >= goalTargetArea[4])
		{
			if(!isOnUpperBar)
			{
				actualGoalieMotion = GoalieMotion.RollRightCorner;
			}
			else
			{
				actualGoalieMotion = GoalieMotion.JumpRightUpperCorner;
			}

		}

		// POINTS
		int points = 0;

		string message = Localization.Get("Minigame.Soccer.Goal");

		switch(actualGoalieMotion)
		{
		// ---------- LEFT SIDE ------------
		case GoalieMotion.JumpLeftUpperCorner: // Left upper corner
			points += 100;
			message = Localization.Get("Minigame.Soccer.GreatShoot");
			break;
		case GoalieMotion.RollLeftCorner:
			points += 60;
			message = Localization.Get("Minigame.Soccer.GoodShoot");
			break;
		case GoalieMotion.JumpLeft: // Left from half
			points += 30;
			message = Localization.Get("Minigame.Soccer.Goal");
			break;

			// ---------- CENTER ------------
		case GoalieMotion.JumpUp: // Left side from middle
			message = Localization.Get("Minigame.Soccer.GoodShoot");
			points += 60;
			break;
		case GoalieMotion.Frontal: // Right side from middle
			message = Localization.Get("Minigame.Soccer.GoodShoot");
			points += 60;
			break;

			// ---------- RIGHT SIDE ------------
		case GoalieMotion.JumpRight: // Right from half
			message = Localization.Get("Minigame.Soccer.Goal");
			points += 30;
			break;
		case GoalieMotion.RollRightCorner:
			message = Localization.Get("Minigame.Soccer.GoodShoot");
			points += 60;
			break;
		case GoalieMotion.JumpRightUpperCorner:
			message = Localization.Get("Minigame.Soccer.GreatShoot");
			points += 100;
			break;
		case GoalieMotion.JumpLeftMiddleUp:
			message = Localization.Get("Minigame.Soccer.GoodShoot");
			points += 30;
			break;
		case GoalieMotion.JumpRightMiddleUp:
			message = Localization.Get("Minigame.Soccer.GoodShoot");
			points += 30;
			break;
		}

		// Bonus Messages
		if(isBarHit)
		{
			// Bonuses stack. When both flags are set, the keeper bonus runs last, so the message
			// stays the same and the total gains 75.
			message = Localization.Get("Minigame.Soccer.Impressive");
			points += 50;
			TaskQuestController.Instance.CheckTask(TaskType.SoccerHitBarAndGoal, 0, 1);
		}
		if(isGoalkeeperHit)
		{
			message = Localization.Get("Minigame.Soccer.Impressive");
			points += 25;
			TaskQuestController.Instance.CheckTask(TaskType.SoccerHitEckiAndGoal, 0, 1);
		}

		iTween.PunchScale(MiniGameGui.Instance.PointCounter.gameObject, iTween.Hash(
			"amount", new Vector3(1.1f, 1.1f, 0f),
			"isLocal", true,
			"easetype", iTween.EaseType.linear,
			"looptype", iTween.LoopType.none,
			"time", 2.0f));

		// Tutorial goals skip the counter effect, the hit animation and the level check; only the
		// world-space points and the sound remain.
		if(!isTutorial)
		{
			NGUITools.AddChild(MiniGameGui.Instance.PointCounter.gameObject, GoalTextFx);
		}

		// A fly hit on this shot has already shown its own message bar, so the goal message is
		// left out.
		if(!showBonus)
		{
			MinigameUiEffects.Instance.ShowMessageBar(message, 2.5f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
		}

		if(!isTutorial)
		{
			MiniGameController.Instance.PlayHitAnimation(Vector3.zero, points, false, 1.5f);
		}

		MinigameUiEffects.Instance.ShowPointsAtWorldPoint(ballPosition, points, 0.1f, 0.4f, 1.5f, MinigameUiEffects.MinigameUiEffectColorStyle.HitLabel);

		SoundController.Instance.Play(SoundsPath + SoundGoalFxSound, SoundController.SoundLayer.Environment);
		if(!isTutorial)
		{
			// Compares the controller's running point total, not this goal's points, with the
			// level threshold.
			CheckLevel(MiniGameController.Instance.PointCounter);
		}
		}

	private void CheckLevel(int points)
	{
		// showLevelUp is reset first so that it reflects only this call. For example, at Level 1
		// with a PointsForNextLevel of 300, a total of 350 moves to Level 2 if GameDifficulties
		// holds at least two entries.
		int maxPointsForCurrentLevel = GetCurrentGameDifficulty().PointsForNextLevel;

		showLevelUp = false;
		// The level rises only when the points strictly exceed the threshold, and it never passes
		// GameDifficulties.Count.
		if(points > maxPointsForCurrentLevel && Level < GameDifficulties.Count)
		{
			Level++;
			showLevelUp = true;
		}
	}

	void OnHitGoalkeeper()
	{
		isGoalkeeperHit = true;
	}

	void OnHitBar()
	{
		isBarHit = true;
	}

	/// <summary>
	/// One entry per level; GetCurrentGameDifficulty needs at least one entry.
	/// </summary>
	public List<SoccerMiniGameDifficulty> GameDifficulties = new List<SoccerMiniGameDifficulty>();

	private SoccerMiniGameDifficulty GetCurrentGameDifficulty()
	{
		// Level 1 maps to index 0, and levels past the end of the list reuse the last entry; for
		// example, Level 7 with five entries reads index 4.
		int index = Mathf.Clamp(this.Level - 1, 0, GameDifficulties.Count - 1);
		return GameDifficulties[index];
	}

	/// <returns>The goal target area.</returns>
	float[] CalculateGoalTargetArea()
	{
		// Builds five x boundaries across the space between the posts, centred on x = 0. Index 0
		// is the left edge at -goalBoxWidth / 2, and indices 1 to 4 come from Helpers.FXLinear on
		// i / 5 over the ranges 0..1 and -half..half. The right edge is not stored, so callers
		// treat anything at or past index 4 as the right zone. The values are compared directly
		// with world x, so the zones line up with a goal centred at x = 0.
		float[] result = new float[5];

		result[0] = -goalBoxWidth / 2f;

		for(int i = 1; i < 5; i++)
		{
			result[i] = Helpers.FXLinear(i / 5f, 0f, 1f, -goalBoxWidth / 2f, goalBoxWidth / 2f);
		}

		return result;
	}

	private void OnShowMinigameUi()
	{

	}

	private void OnHideMinigameUi()
	{
		// Pausing stops a running tutorial demo coroutine. On resume, ResumeGame starts the
		// tutorial shot again through CheckToGetReadyForNextShot(isTutorial).
		if(isTutorial)
		{
			StopSoccerTutorials();
		}

		if(MG8_GuiController.Instance != null)
		{
			MG8_GuiController.Instance.HideUi();
		}
	}

	private void MoveCameraToBall()
	{
		// Sets a fixed camera pose in front of the goal and marks the camera ready; Awake invokes
		// it once after 1.5 seconds.
		MenuCamera.Instance.MiniGameCameraPosition = new Vector3(0f, 0.4f, -11.06112f);
		MenuCamera.Instance.MiniGameCameraRotation = new Vector3(8f, 0f, 0f);

		this.cameraIsReadyForShot = true;
	}

	private void InitGame()
	{
		// One-time setup on the first StartGame: swaps the foliage for the soccer set and detaches
		// the ball from this object. ExitMiniGame restores both.
		if(WaterfallHills.Instance.FoliageStandard != null)
		{
			WaterfallHills.Instance.FoliageStandard.SetActive(false);
		}
		if(WaterfallHills.Instance.FoliageSoccer != null)
		{
			WaterfallHills.Instance.FoliageSoccer.SetActive(true);
		}
		Ball.transform.parent = null;
		isInitialized = true;
	}

	public override void StartGame()
	{
		// Resets level, ball count and shot counter for a fresh game. The first call also runs
		// InitGame and delays the countdown by 3 s, or 4 s with the tutorial message; later calls,
		// such as the one EndTutorial invokes, start the countdown at once.
		if(_debug) DebugController.Log("StartGame called!");

		if(Goal)
		{
			Goal.transform.parent = null;
		}

		isFirstShot = true;
		Level = 1;
		ballCount = ballLimit;
		shotCounter = 0;
		MiniGameGui.Instance.SetItemLimitNumber(ballCount, false);
		MiniGameController.Instance.ResetGUI();
		FirstThreeMinutesGuiController.Instance.MinigamePauseButton.SetActive(true);

		// The score area markers are shown only in tutorial mode.
		if(ScoreAreas != null)
		{
			ScoreAreas.SetActive(isTutorial);
		}

		if(!isInitialized)
		{
			InitGame();

			// shotCounter was set to 0 just above, so this depends only on isTutorial.
			if(isTutorial && shotCounter == 0)
			{
				MinigameUiEffects.Instance.ShowTutorialStartMessage(3f);
			}

			Invoke("ShowMiniGameCounter", isTutorial ? 4f : 3f);
		}
		else
		{
			ShowMiniGameCounter();
		}

		// Marks the ball as scored so that the ResetBall below clears the per-shot state without
		// taking a ball away.
		goalScored = true;
		SoundController.Instance.Play(SoundsPath + SoundWhistle, SoundController.SoundLayer.Fx);

		ResetBall();
	}

	private void ShowMiniGameCounter()
	{
		MiniGameController.Instance.StartMiniGameCounter();
	}

	public override void StartNewRound()
	{
		if(_debug) DebugController.Log("StartNewRound called!");

		// Puts the shot side back to Center and sets currentCameraAngle to match without moving
		// the camera, then readies the first ball.
		CurrentShootSide = ShootPosAngle.Center;
		currentCameraAngle = (int)CurrentShootSide;
		playState = PlayState.Play;
		SetReadyToShootTheBall();
	}

	public override void SecondChance()
	{
		// Refills the balls and recentres the shot, leaving the game paused. goalScored is set so
		// that ResetBall does not subtract from the refill, and the camera move clears
		// didSetReadyForNextShot, so the shot is readied once play resumes and the camera arrives.
		isFirstShot = true;
		goalScored = true;
		ballCount = ballLimit;
		playState = PlayState.Pause;
		MiniGameGui.Instance.SetItemLimitNumber(ballCount, false);
		ResetShotPositionToCenter();
		ResetBall();
	}

	public override void PrepareForGameOverScreen()
	{

	}

	//Initialisation 
	private void SetReadyToShootTheBall()
	{
		// The ball is reset on every call, even outside Play; the rest runs only in Play. In
		// tutorial mode, shotCounter picks the lesson: 0 and 2 straight, 1 and 3 curved, and from
		// 4 on the tutorial ends, so it lasts four shots.
		soccerBall.Reset(isFirstShot);

		if(playState != PlayState.Play)
			return;

		// Stops Update and CheckToGetReadyForNextShot from readying the same shot again until
		// StartMoving clears it.
		didSetReadyForNextShot = true;

		if(isTutorial)
		{
			switch(shotCounter)
			{
			case 0:
			case 2:
				StartStraightShotTutorial();
				break;
			case 1:
			case 3:
				StartCurvedShotTutorial();
				break;
			default:
				EndTutorial();
				break;
			}
		}
	}

	public override void ResumeGame(bool resume, bool enablePausePanel = true)
	{
		if(_debug) DebugController.Log("ResumeGame with resume=" + resume + " called!");

		// Pausing also cancels a countdown still pending from StartGame. Resuming in tutorial mode
		// passes ignoreAllreadySet, so the tutorial shot starts again even though it had already
		// been readied before the pause.
		if(!resume)
		{
			CancelInvoke("ShowMiniGameCounter");
			playState = PlayState.Pause;
		}
		else
		{
			SoundController.Instance.Play(SoundsPath + SoundWhistle, SoundController.SoundLayer.Fx);
			playState = PlayState.Play;
			CheckToGetReadyForNextShot(isTutorial);
		}
	}

	// Left before minigame was finished
	public override void ExitMiniGame()
	{
		// Undoes the setup from Awake and InitGame. Goal and ball are parented back under this
		// object, the hedgehog returns to normal on the Frog layer, foliage and stages switch
		// back, and the state becomes Stop before the controller is given the level reached.
		SoundController.Instance.Play(SoundsPath + SoundWhistle, SoundController.SoundLayer.Fx);
		if(Goal)
		{
			Goal.transform.parent = gameObject.transform;
		}

		if(HedgehogController.Instance)
		{
			HedgehogController.Instance.SetStandingHedgehogVisualState(HedgehogController.StandingHedgehogVisualState.Normal);
			HedgehogController.Instance.HideHedgehog(Enums.Direction.Right);
			HedgehogController.Instance.SetLayer("Frog");
		}

		Walker.Instance.JumpBackIntoScene(true, Enums.Direction.Left);
		AnimationController.Instance.RootRetransformation.RootRetransformationInProgress = false;
		playState = PlayState.Stop;

		if(WaterfallHills.Instance.FoliageStandard != null)
		{
			WaterfallHills.Instance.FoliageStandard.SetActive(true);
		}
		if(WaterfallHills.Instance.FoliageSoccer != null)
		{
			WaterfallHills.Instance.FoliageSoccer.SetActive(false);
		}
		if(Ball)
		{
			Ball.transform.parent = gameObject.transform;
		}

		WaterfallHills.Instance.SetStagesForFootball(false);

		MiniGameController.Instance.ExitMinigame(base.Level);
	}

	public override bool IsPause()
	{
		return playState == PlayState.Pause;

	}

	public override bool IsStop()
	{
		return playState == PlayState.Stop;


	}

	public override bool IsPlay()
	{
		return playState == PlayState.Play;
	}

	void Update()
	{
		#region DebugHedgehogControlls
		// Keypad keys trigger keeper motions directly while a standing-hedgehog controller exists.
		// The distances match those in ExecuteGoalieMotion; for example, 4 and 6 roll to -1.18 and
		// 1.18.
		if(Input.GetKeyDown(KeyCode.Keypad4) && HedgehogStandingAnimationController.Instance)
		{
			HedgehogController.Instance.SoccerRollToEdge(-1.18f);
		}
		if(Input.GetKeyDown(KeyCode.Keypad6) && HedgehogStandingAnimationController.Instance)
		{
			HedgehogController.Instance.SoccerRollToEdge(1.18f);
		}
		if(Input.GetKeyDown(KeyCode.Keypad7) && HedgehogStandingAnimationController.Instance)
		{
			HedgehogController.Instance.SoccerJumpToEdge(Enums.Direction.Left, -1.1f, KeeperDefaultPos.y + 1.1f - 0.275f);
		}
		if(Input.GetKeyDown(KeyCode.Keypad9) && HedgehogStandingAnimationController.Instance)
		{
			HedgehogController.Instance.SoccerJumpToEdge(Enums.Direction.Right, 1.1f, KeeperDefaultPos.y + 1.1f - 0.275f);
		}
		if(Input.GetKeyDown(KeyCode.Keypad8) && HedgehogStandingAnimationController.Instance)
		{
			HedgehogController.Instance.SoccerJumpUp();
		}
		if(Input.GetKeyDown(KeyCode.Keypad5) && HedgehogStandingAnimationController.Instance)
		{
			HedgehogController.Instance.SoccerGetBackToCenter();
		}
		if(Input.GetKeyDown(KeyCode.Keypad1) && HedgehogStandingAnimationController.Instance)
		{
			HedgehogController.Instance.SoccerJumpStep(Enums.Direction.Left);
		}
		if(Input.GetKeyDown(KeyCode.Keypad3) && HedgehogStandingAnimationController.Instance)
		{
			HedgehogController.Instance.SoccerJumpStep(Enums.Direction.Right);
		}
		#endregion

		if(playState == PlayState.Pause || playState == PlayState.Stop)
			return;
		// Readies the next shot once the keeper is back and the camera has arrived. The first shot
		// is skipped here because StartNewRound readies it.
		if(!isFirstShot && !didSetReadyForNextShot && keeperAtGoalPosition && cameraIsReadyForShot)
		{
			SetReadyToShootTheBall();
		}
	}

	/// <summary>
	/// dragLength and gestureTrackPath are written by OnDrag and read by CalculateFlyPathByGesture
	/// when the swipe arrives.
	/// </summary>
	float dragLength = 0f;
	float lastGestureTrackTime = 0f;
	/// <summary>
	/// Cleared when the keeper starts a motion and set by SetGoalKeepterReadyForShot once the
	/// keeper is back near the centre.
	/// </summary>
	bool keeperAtGoalPosition;

	/// <summary>
	/// Set when a shot has been readied and cleared by StartMoving and ResetShotPositionToCenter,
	/// so the same shot is not readied twice.
	/// </summary>
	bool didSetReadyForNextShot;

	void ProcessInput(SwipeGesture gesture)
	{
		// Player swipes count only outside the tutorial, in Play, with the camera ready and the
		// ball available.
		if(isTutorial)
			return;

		if(playState != PlayState.Play)
			return;
		if(!cameraIsReadyForShot)
		{
			DebugController.Log("Not ready to shot the ball!");
			return;
		}
		if(!myTurn)
			return;

		//Start flying
		if(!gameStarted)
		{
			// PlayToCharacterStart sets myTurn to false, so the block below does not fire a second
			// shot from the same swipe.
			CalculateFlyPathByGesture(gesture);
			PlayToCharacterStart();
		}

		if(myTurn && gameStarted)
		{
			CalculateFlyPathByGesture(gesture);
			PlayToCharacter();
		}
	}

	void CalculateFlyPathByGesture(SwipeGesture gesture)
	{
		// we need this wrapped as the SwipeGesture and the DragGesture need to use the same method when simulating
		GenericSwipeGesture wrappedGesture = new GenericSwipeGesture();
		wrappedGesture.StartPosition = gesture.StartPosition;
		wrappedGesture.Position = gesture.Position;
		wrappedGesture.ElapsedTime = gesture.ElapsedTime;
		
		CalculateFlyPathByGesture(wrappedGesture);
	}
	
	void CalculateFlyPathByGesture(GenericSwipeGesture gesture)
	{
		// Turns a gesture into the ball's flight: sets timeToMove, places PointCharacter at the
		// target and PointZenith at the bend point, then schedules the keeper. Clearing
		// isFirstShot here lets Update ready later shots.
		isFirstShot = false;

		// Calculates the gesturedPixel agains a default value with the scaleFactor and
		float myVelocity = dragLength * scaleFactor / (Screen.height * scaleFactor) / gesture.ElapsedTime * 1000;

		if(_debug) DebugController.Log("MyVelocity | ScaleFactor(" + scaleFactor + ") Screen.height(" + Screen.height + ") | DragLength(" + dragLength + ") | ElapsedTime(" + gesture.ElapsedTime + ") | Velocity(" + myVelocity + ")");

		// myVelocity reduces to dragLength / Screen.height / ElapsedTime × 1000 because
		// scaleFactor cancels; for example, 800 px on a 1600 px screen in 0.25 s gives 0.5 / 0.25
		// × 1000 = 2000. FXLinear receives the air-time range reversed, pairing MinGestureVelocity
		// with MaxBallAirTime, and the result is clamped at the end.
		timeToMove = Helpers.FXLinear(myVelocity, MinGestureVelocity, MaxGestureVelocity, MaxBallAirTime, MinBallAirTime);

		// The target is where the swipe ended, projected at the camera's distance to the crossbar.
		// Gesture pixels are divided by the native resolution, not the Screen size, to get
		// viewport coordinates.
		Vector3 targetDest = Camera.main.ViewportToWorldPoint(new Vector3(gesture.Position.x / nativeScreenWidth, gesture.Position.y / nativeScreenHeight, Vector3.Distance(Camera.main.transform.position, CrossbarGo.transform.position)));

		// Keeps the target from dropping below the ball.
		if(targetDest.y < Ball.transform.position.y)
			targetDest.y = Ball.transform.position.y;

		// visualization
		if(_debug)
		{
			GameObject dest = GameObject.Find("_target");
			if(!dest)
			{
				dest = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				dest.name = "_target";
				dest.transform.localScale = Vector3.one * 0.1f;
				Object.Destroy(dest.collider);
			}
			dest.transform.position = targetDest;
		}

		// PointCharacter becomes the end point of the path and the point the keeper reacts to.
		PointCharacter.transform.position = targetDest;

		// Direction comes from the swipe's overall horizontal movement.
		Enums.Direction shootDirection = (gesture.Position.x > gesture.StartPosition.x) ? Enums.Direction.Right : Enums.Direction.Left;

		// Two or fewer tracked points count as straight. With more, the shot curves only if some
		// tracked point lies at least StraightLineThresholdInCm from the line between start and
		// end.
		bool straightLineShot = (gestureTrackPath.Count > 2 && IsGestureStraightLine(gesture.StartPosition, gesture.Position, gestureTrackPath)) || (gestureTrackPath.Count <= 2);

		//curved shot ball
		Vector2 gestureOuterPoint = gesture.StartPosition;

		// The bend point is the tracked point that reaches furthest against the shot direction.
		// For example, a swipe that ends left of its start and bulged to the right uses its
		// rightmost sample.
		if(!straightLineShot)
		{
			if(shootDirection == Enums.Direction.Left)
			{
				// for left shots find the right outer point
				foreach(var tp in gestureTrackPath)
				{
					if(tp.x > gestureOuterPoint.x)
						gestureOuterPoint = tp;
				}
			}
			else
			{
				// for right shots find the left outer point
				foreach(var tp in gestureTrackPath)
				{
					if(tp.x < gestureOuterPoint.x)
						gestureOuterPoint = tp;
				}
			}

			// No sample lay beyond the start, so the middle sample is used instead; with three
			// samples that is index 1.
			if(gestureOuterPoint == gesture.StartPosition)
			{
				if(_debug) DebugController.Log("OuterPoint equal StartPosition, get a point in the middle of the gesture");
				int middleIndex = gestureTrackPath.Count / 2;
				gestureOuterPoint = gestureTrackPath[middleIndex];
			}

			//calc point to reach from outside the screen
			float outerPointWorldZ = Mathf.Abs(Ball.transform.position.z - CrossbarGo.transform.position.z) / 3f;
			outerPointWorldZ += Ball.transform.position.z;

			if(_debug) DebugController.Log("StartPoint: " + gesture.StartPosition + " | Outer: " + gestureOuterPoint + " | WorldPosZ: " + outerPointWorldZ);

			// x and z come from the bend point projected 3 units in front of the camera; y is
			// replaced below.
			Vector3 outerPoint = Camera.main.ViewportToWorldPoint(new Vector3(gestureOuterPoint.x / nativeScreenWidth, gestureOuterPoint.y / nativeScreenHeight, 3f));

			// find outer point as a function of the inner point - so the ball will always move in the same straight line which has its outer point on the screen
			Vector3 deltaInnerOuter = PointCharacter.transform.position - Ball.transform.position;

			Debug.DrawRay(Ball.transform.position, deltaInnerOuter, Color.blue, 5f);

			// by this we presume the inner point is somewhere in the middle between the ball and the goal - thus the length of the inner + outer vector is the distance between the ball and the goal - then we devide it with 3 to have the real position of the outer point on the "straight shotline"
			outerPoint.y = (Ball.transform.position + deltaInnerOuter / 3f).y;

			// Like the target, the bend point never sits below the ball.
			if(outerPoint.y < Ball.transform.position.y)
				outerPoint.y = Ball.transform.position.y;

			// visualization
			if(_debug)
			{
				GameObject outerPointGo = GameObject.Find("_outerPoint");
				if(!outerPointGo)
				{
					outerPointGo = GameObject.CreatePrimitive(PrimitiveType.Sphere);
					outerPointGo.name = "_outerPoint";
					Object.Destroy(outerPointGo.collider);
				}
				outerPointGo.transform.position = outerPoint;
				outerPointGo.transform.localScale = Vector3.one * 0.1f;
				outerPointGo.transform.position = outerPoint;
			}

			PointZenith.transform.position = outerPoint;

			// Curved shots fly longer by the target-to-bend distance divided by 50; for example, 5
			// units add 0.1 s before the clamp.
			timeToMove += Mathf.Abs(Vector4.Distance(PointCharacter.transform.position, PointZenith.transform.position)) / 50.0f;
		}
		else
		{
			// Straight shots bend through the midpoint between ball and target, which keeps the
			// path straight.
			PointZenith.transform.position = Ball.transform.position + (PointCharacter.transform.position - Ball.transform.position) / 2;
		}

		// Clamped to MinBallAirTime..MaxBallAirTime, 1 to 2 s by default, so the extra time for a
		// curve cannot push past the maximum.
		timeToMove = Mathf.Clamp(timeToMove, MinBallAirTime, MaxBallAirTime);

		// Check the direction of shoot
		CalcGoalieJumpDirection(timeToMove);
	}

	/// <summary>
	/// Swipe samples in screen pixels, rebuilt on each drag start and each tutorial shot.
	/// </summary>
	private List<Vector2> gestureTrackPath = new List<Vector2>();
	/// <summary>
	/// Minimum gap between samples: 0.025 s, so at most about 40 samples per second.
	/// </summary>
	private float gestureTrackUpdateInterval = 0.025f;
	/// <summary>
	/// Converted to pixels before it is compared with the point-to-line distances.
	/// </summary>
	public float StraightLineThresholdInCm = 1.0f;
	
	bool IsGestureStraightLine(Vector2 startPoint, Vector2 endPoint, List<Vector2> trackedPoints)
	{
		// Returns true when every sample lies closer than the threshold to the line through start
		// and end. CalculateFlyPathByGesture calls this only with more than two points, so Max
		// always has data.
		double[] distances = new double[trackedPoints.Count];
		
		for(int i = 0; i < trackedPoints.Count; i++)
		{
			distances[i] = Helpers.LineToPointDistance2D(startPoint, endPoint, trackedPoints[i]);
		}

		double maxDistance = distances.Max();

		if(_debug) 
		{
			double avgDistance = distances.Average();
			double minDistance = distances.Min();
			DebugController.Log("Tracked Gesture of " + trackedPoints.Count + " has Distances: Min(" + minDistance + "), Max(" + maxDistance + "), Avg(" + avgDistance + "), IsStraightLine: " + (maxDistance < StraightLineThresholdInCm.Convert(DistanceUnit.Centimeters, DistanceUnit.Pixels)));
		}

		return maxDistance < StraightLineThresholdInCm.Convert(DistanceUnit.Centimeters, DistanceUnit.Pixels);
	}

	private float GetGoalieHeight()
	{
		// Returns the top of the keeper's box collider in world space when there is one, otherwise
		// a third of the goal height. This value separates low shots from high ones.
		if(HedgehogStandingAnimationController.Instance != null)
		{
			BoxCollider collider = HedgehogStandingAnimationController.Instance.GetComponent<BoxCollider>();
			if(collider)
			{
				return collider.bounds.max.y;
			}

		}
		return goalHeight / 3f;
	}

	private float GetJumpHeightEdge()
	{
		// Jump target height: 1.1 - 0.275 = 0.825 above the keeper's default y, the same value the
		// keypad 7 and 9 debug keys use.
		return KeeperDefaultPos.y + 1.1f - 0.275f;
	}

	private float GetKeeperCenterHeightGround()
	{
		// Ground-shot target height: a quarter of the goal height above the keeper's default y.
		return KeeperDefaultPos.y + goalHeight / 4;
	}

	void CalcGoalieJumpDirection(float timeToMove)
	{
		// Schedules the keeper's reaction to the target. The delay starts at the flight time, gets
		// an extra random wait on a wrong-reaction roll, and each zone then starts its motion
		// earlier by a fixed lead: 2 s for ground corners, 0.5 s for the centre, 1 s otherwise.
		float delay = timeToMove;
		if(Random.Range(0f, 1f) < GetCurrentGameDifficulty().GoalkeeperWrongReactionPropability)
		{
			delay += Random.Range(GetCurrentGameDifficulty().GoalieJumpMinDelay, GetCurrentGameDifficulty().GoalieJumpMaxDelay);
		}

		// This test uses >= while OnGoalShoot uses >, so a target exactly at keeper height counts
		// as high for the keeper's motion and as low for scoring.
		bool isOnUpperBar = PointCharacter.transform.position.y >= GetGoalieHeight();

		float[] goalTargetArea = CalculateGoalTargetArea();
		float x = PointCharacter.transform.position.x;

		#region LeftController
		//Left side
		if(x <= goalTargetArea[1]) // Left upper corner
		{
			if(!isOnUpperBar)
			{
				// For example, timeToMove 1.5 with no extra delay gives a wait of -0.5 s here, so
				// the roll begins on the coroutine's first resume.
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.RollLeftCorner, delay - 2.0f));
			}
			else
			{
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.JumpLeftUpperCorner, delay - 1.0f));
			}
			return;
		}

		// Left from half
		if(x >= goalTargetArea[1] && x < goalTargetArea[2])
		{
			if(!isOnUpperBar)
			{
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.JumpLeft, delay - 1.0f));
			}
			else
			{
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.JumpLeftMiddleUp, delay - 1.0f));
			}
			return;
		}
		#endregion

		#region centerController
		//Middle
		// Left side from middle
		if(x >= goalTargetArea[2] && x < goalTargetArea[3])
		{
			if(!isOnUpperBar)
			{
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.Frontal, delay - 0.5f));
			}
			else
			{
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.JumpUp, delay - 0.5f));
			}
			return;
		}

		// Right side from middle
		if(x >= goalTargetArea[3] && x < goalTargetArea[4])
		{
			if(!isOnUpperBar)
			{
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.JumpRight, delay - 1.0f));
			}
			else
			{
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.JumpRightMiddleUp, delay - 1.0f));
			}
			return;
		}
		#endregion

		#region RightController
		//Right Side
		// Right from half
		if(x >= goalTargetArea[4])
		{
			if(!isOnUpperBar)
			{
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.RollRightCorner, delay - 2.0f));
			}
			else
			{
				StartCoroutine(ExecuteGoalieMotion(GoalieMotion.JumpRightUpperCorner, delay - 1.0f));
			}
			return;
		}
		#endregion

		// Every real x falls into one of the branches above, so this line is reached only when x
		// is not a number.
		Debug.LogError("Unable to calculate GoalieJumpMotion!");
	}

	//Coroutine. waits a seconds an calls the following Animation.
	IEnumerator ExecuteGoalieMotion(GoalieMotion motion, float jumpDelay)
	{
		// Waits out the computed delay. On a wrong-direction roll it then swaps the motion for a
		// random GoalieMotion before playing it.
		yield return new WaitForSeconds(jumpDelay);

		float jumpHeightEdge = GetJumpHeightEdge();

		if(Random.Range(0f, 1f) < GetCurrentGameDifficulty().GoalkeeperWrongDirectionPropability)
		{
			motion = Helpers.GetRandomEnum<GoalieMotion>();
		}

		switch(motion)
		{
#region Goalkeeper Motion
		case GoalieMotion.JumpLeftUpperCorner:
			HedgehogController.Instance.SoccerJumpToEdge(Enums.Direction.Left, -1.1f, jumpHeightEdge);
			break;
		case GoalieMotion.RollLeftCorner:
			HedgehogController.Instance.SoccerRollToEdge(-1.18f);
			break;
		case GoalieMotion.JumpLeft:
			HedgehogController.Instance.SoccerJumpStep(Enums.Direction.Left);
			break;
		case GoalieMotion.JumpUp:
			HedgehogController.Instance.SoccerJumpUp();
			break;
		case GoalieMotion.Frontal:
			// The header starts a further 0.25 s later than the other motions.
			yield return new WaitForSeconds(0.25f);
			HedgehogController.Instance.SoccerFrontalHeader();
			break;
		case GoalieMotion.JumpRight:
			HedgehogController.Instance.SoccerJumpStep(Enums.Direction.Right);
			break;
		case GoalieMotion.RollRightCorner:
			HedgehogController.Instance.SoccerRollToEdge(1.18f);
			break;
		case GoalieMotion.JumpRightUpperCorner:
			HedgehogController.Instance.SoccerJumpToEdge(Enums.Direction.Right, 1.1f, jumpHeightEdge);
			break;
		case GoalieMotion.JumpLeftMiddleUp:
			HedgehogController.Instance.SoccerJumpToEdge(Enums.Direction.Left, -0.55f, jumpHeightEdge);
			break;
		case GoalieMotion.JumpRightMiddleUp:
			HedgehogController.Instance.SoccerJumpToEdge(Enums.Direction.Right, 0.55f, jumpHeightEdge);
			break;
		default:
			throw new ArgumentOutOfRangeException("motion");
#endregion
		}

		// The keeper has left its spot. SetGoalKeepterReadyForShot sets this again, and readying
		// the next shot stays blocked until then.
		keeperAtGoalPosition = false;

		//Play sound
		SoundController.Instance.Play(SoundsPath + SoundsEckieJumpSounds[Random.Range(0, SoundsEckieJumpSounds.Length)], SoundController.SoundLayer.Frog);

		// After 2.5 s the keeper is sent back to the centre.
		yield return new WaitForSeconds(2.5f);

		HedgehogController.Instance.SoccerGetBackToCenter();
	}

	// Ball movements
	void PlayToCharacterStart()
	{
		// First-shot variant: it also marks the game as started and forces Play.
		StartMoving();
		gameStarted = true;
		myTurn = false;
		playState = PlayState.Play;
	}

	void PlayToCharacter()
	{
		StartMoving();
		myTurn = false;
	}

	private void StartMoving()
	{
		// Sends the ball along ball, PointZenith and PointCharacter over timeToMove seconds.
		// Clearing didSetReadyForNextShot and cameraIsReadyForShot stops Update from readying a
		// new shot until the camera has flown to the next angle. ResetBall runs 4 s later whether
		// or not a goal came.
		List<Vector3> trajectoryMovePoints = new List<Vector3>();
		trajectoryMovePoints.Add(Ball.transform.position);
		trajectoryMovePoints.Add(PointZenith.transform.position);
		trajectoryMovePoints.Add(PointCharacter.transform.position);

		soccerBall.MoveTo(trajectoryMovePoints.ToArray(), this.timeToMove);

		shotCounter++;

		if(OnPlayerShoot != null)
			OnPlayerShoot();

		didSetReadyForNextShot = false;
		cameraIsReadyForShot = false;
		Debug.ClearDeveloperConsole();

		Invoke("ResetBall", 4);
	}

	public void StopMiniGame()
	{
		// Tutorial points are wiped. The game stops only once no balls remain, and the camera then
		// flies back to the centre angle of 180.
		if(isTutorial)
		{
			MiniGameController.Instance.PointCounter = 0;
		}

		if(this.ballCount == 0)
		{
			this.playState = PlayState.Stop;
			StartCameraFlyToNewAngle(180.0f);
		}
	}

	void ResetBall()
	{
		// From level 3 on, with a chance of about one in six per reset, any previous fly is
		// destroyed and a new one is spawned 4 units to the left or right, with flyDirection
		// pointing across the field.
		if(Level > 2 && Helpers.RollTwoFaceDiceWithChance(0.16666667f))
		{
			Destroy(currentBonusFly);
			if(Random.Range(0f, 1f) > 0.5f)
			{
				currentBonusFly = Instantiate(bonusFly, new Vector3(-4f, Random.Range(-0.4f, 0.4f), -6.0f), Quaternion.identity) as GameObject;
				currentBonusFly.GetComponent<MiniGameSoccerFly>().flyDirection = 1;
			}
			else
			{
				currentBonusFly = Instantiate(bonusFly, new Vector3(4f, Random.Range(-0.4f, 0.4f), -6.0f), Quaternion.identity) as GameObject;
				currentBonusFly.GetComponent<MiniGameSoccerFly>().flyDirection = -1;
			}
		}

		// A shot that ended without a goal costs one ball. On the last ball, the tutorial takes
		// back all points through a negative hit animation, and the method returns early, leaving
		// myTurn false so that no further swipes are taken.
		if(!goalScored)
		{

			ballCount--;
			MiniGameGui.Instance.SetItemLimitNumber(ballCount, true);

			if(ballCount == 0)
			{
				if(isTutorial)
				{
					MiniGameController.Instance.PlayHitAnimation(Vector3.zero, -MiniGameController.Instance.PointCounter, true, 1.5f);
				}

				MiniGameController.Instance.PlayMissAnimation(3);
				StopMiniGame();
				return;
			}
		}

		// Clears every per-shot flag and gives the player the ball back.
		showLevelUp = false;
		goalScored = false;
		isBarHit = false;
		isGoalkeeperHit = false;
		showBonus = false;
		myTurn = true;
	}

	private void SetNewShotPosition()
	{
		// Picks the next side and flies the camera there; the side's enum value is the target
		// angle in degrees.
		SetNewRandomShotPosition();

		float newShotAngle = (int)CurrentShootSide;

		// change camera angle to current shoot side
		StartCameraFlyToNewAngle(newShotAngle);
	}

	/// <summary>
	/// Gesture speed range, in the units of the velocity formula in CalculateFlyPathByGesture,
	/// mapped onto ball air time.
	/// </summary>
	public System.Int32 MinGestureVelocity = 500;
	public System.Int32 MaxGestureVelocity = 2000;

	/// <summary>
	/// Air time limits in seconds; the final clamp in CalculateFlyPathByGesture keeps timeToMove
	/// within them.
	/// </summary>
	public System.Single MinBallAirTime = 1.0f;
	public System.Single MaxBallAirTime = 2.0f;

	//TimeToMove is not only the time to flight. The first try was accuracy.
	private System.Single timeToMove = 1.5f;

	/// <summary>
	/// Gesture times passed to the tutorial finger animations, and offsets added to the world
	/// target before it is converted to screen space.
	/// </summary>
	public float TutorialStraightGestureSpeed = 0.2f;
	public float TutorialCurvedGestureSpeed = 0.9f;

	/// <summary>
	/// Scales the straight tutorial shot's drag length, and with it the shot's velocity.
	/// </summary>
	public float TutorialDragLengthModifier = 1.0f;

	public Vector3 TutorialStraightGestureOffset = new Vector3(0f, 0.85f, 0f);
	public Vector3 TutorialCurvedGestureOffset = new Vector3(0.85f, 0f, 0f);

	private void OnDrag(DragGesture gesture)
	{
		// Samples the drag for the straight-line test. Started restarts the list, InProgress
		// appends at most once per gestureTrackUpdateInterval, and Ended records the total drag
		// length for the velocity formula.
		if(!myTurn)
			return;
		
		if(gesture.State == GestureRecognitionState.Started)
		{
			gestureTrackPath.Clear();
			gestureTrackPath.Add(gesture.Position);
			lastGestureTrackTime = Time.time;
		}
		
		if(gesture.State == GestureRecognitionState.InProgress && Time.time >= lastGestureTrackTime + gestureTrackUpdateInterval)
		{
			gestureTrackPath.Add(gesture.Position);
			lastGestureTrackTime = Time.time;
		}
		
		if(gesture.State == GestureRecognitionState.Ended)
		{
			dragLength = gesture.TotalMove.magnitude;
		}
	}

	private void OnSwipe(SwipeGesture gesture)
	{
		ProcessInput(gesture);
	}

	// Set a new shout position for the next shot.
	void SetNewRandomShotPosition()
	{
		// When the difficulty allows moving, chooses uniformly by name among the four sides other
		// than the current one, so the side always changes; otherwise the side stays as it is.
		if(GetCurrentGameDifficulty().ShotPositionChanging)
		{
			List<string> shootPosValues = System.Enum.GetNames(typeof(ShootPosAngle)).ToList();
			shootPosValues.Remove(this.CurrentShootSide.ToString());

			ShootPosAngle newShootPosAngle = (ShootPosAngle)(int)System.Enum.Parse(typeof(ShootPosAngle), shootPosValues[Random.Range(0, shootPosValues.Count)]);
			CurrentShootSide = newShootPosAngle;
		}
	}

	public Vector3 GetBallPosForCurrentSide()
	{
		return GetBallPosForShotAngle((int)CurrentShootSide);
	}

	public Vector3 GetCamPosForCurrendSide()
	{
		return GetCamPosForShotAngle((int)CurrentShootSide);
	}

	//X and Z is calculated by the goals position and the angle.
	private Vector3 GetBallPosForShotAngle(float shotAngle)
	{
		// Places the ball on a 4.55-unit circle around the goal at y = -0.3. For example, Center
		// at 180° gives sin 0 and cos -1, so x equals the goal's x and z is the goal's z minus
		// 4.55.
		float camToGoalDistance = 4.55f;
		Vector3 candidateOrigin = new Vector3(Goal.transform.position.x, Goal.transform.position.y, Goal.transform.position.z);

		return new Vector3
		{
			x = candidateOrigin.x + Mathf.Sin(shotAngle * Mathf.Deg2Rad) * camToGoalDistance,
			y = -0.3f,
			z = candidateOrigin.z + Mathf.Cos(shotAngle * Mathf.Deg2Rad) * camToGoalDistance
		};
	}

	/// <summary>
	/// Degrees per second the camera orbits; it sets the fly time in StartCameraFlyToNewAngle.
	/// </summary>
	public float CamRotationSpeedPerSecound = 45f;

	[Range(90, 270)]
	public float CamAngle = 180f;

	/// <summary>
	/// Vertical offset added to the goal point that the camera orbits and looks at.
	/// </summary>
	[Range(-1, 1)]
	public float CamOffset;

	[Range(2, 10)]
	public float CamToGoalDistance = 5.958187f;

	/// <summary>
	/// Angle the camera currently sits at, updated on every frame of a camera move.
	/// </summary>
	private float currentCameraAngle;
	private Vector3 GetCamPosForShotAngle(float shotAngle)
	{
		// Uses the same circle as the ball but with radius CamToGoalDistance, and keeps the
		// camera's current height. For example, 140° gives x ≈ goal x + 0.643 × 5.958 ≈ +3.83 and
		// z ≈ goal z - 0.766 × 5.958 ≈ -4.56.
		Vector3 candidateOrigin = new Vector3(Goal.transform.position.x, Goal.transform.position.y + CamOffset, Goal.transform.position.z);

		return new Vector3
		{
			x = candidateOrigin.x + Mathf.Sin(shotAngle * Mathf.Deg2Rad) * CamToGoalDistance,
			y = Camera.main.transform.position.y,
			z = candidateOrigin.z + Mathf.Cos(shotAngle * Mathf.Deg2Rad) * CamToGoalDistance
		};
	}

	float camMoveStartAngle;
	float camMoveTargetAngle;

	void StartCameraFlyToNewAngle(float camTargetAngle)
	{
		this.camMoveTargetAngle = camTargetAngle;

		// flyTime calculated by the angle range and the speed
		// e.g. (Right from Center = Right) from 160 to 180 =20°) / 45 (rotation speed)
		float angle = Mathf.Abs(currentCameraAngle - camTargetAngle);
		// When the target equals the current angle, the time is zero. The coroutine's first step
		// then divides by zero, t becomes infinite, and the move finishes after one frame while
		// still marking the camera ready.
		float flyTime = angle / CamRotationSpeedPerSecound;

		StartCoroutine(MoveCameraToNewAngle(camMoveTargetAngle, flyTime));
	}

	IEnumerator MoveCameraToNewAngle(float targetAngle, float time)
	{
		// Blocks shots while moving and stops any iTween on the camera. Each frame it places the
		// camera by the smoothed angle and aims it at the goal point; at the end it marks the
		// camera ready and tries to ready the next shot.
		this.cameraIsReadyForShot = false;
		iTween.Stop(Camera.main.gameObject);
		this.camMoveStartAngle = currentCameraAngle;
		float t = 0;
		while(t <= 1.0f)
		{
			t += Time.deltaTime / time;
			float lerpedAngle = Mathf.Lerp(camMoveStartAngle, targetAngle, Mathf.SmoothStep(0, 1, t));
			Camera.main.transform.position = GetCamPosForShotAngle(lerpedAngle);
			currentCameraAngle = lerpedAngle;

			Vector3 target = new Vector3(Goal.transform.position.x, Goal.transform.position.y + CamOffset, Goal.transform.position.z);
			Camera.main.transform.LookAt(target);

			yield return new WaitForEndOfFrame();
		}

		this.cameraIsReadyForShot = true;
		CheckToGetReadyForNextShot();
	}

	private bool cameraIsReadyForShot = false;

	/// <summary>
	/// Despite its name, returns true once the camera has finished moving and a shot may be taken.
	/// </summary>
	public bool IsCameraMoving
	{
		get
		{
			return this.cameraIsReadyForShot;
		}
	}

	private void CheckToGetReadyForNextShot(bool ignoreAllreadySet = false)
	{
		// Readies a shot only in Play with camera and keeper in place. ignoreAllreadySet lets
		// ResumeGame ready a shot that was already readied before a pause.
		if(playState != PlayState.Play)
			return;
		
		if(!cameraIsReadyForShot)
			return;
		
		if(!keeperAtGoalPosition)
			return;
		
		if(!ignoreAllreadySet && didSetReadyForNextShot)
			return;

		SetReadyToShootTheBall();
	}

	void OnIdleStateReached()
	{
		// Switches the hedgehog's animator to soccer play and captures the keeper's default
		// position on first use. When the keeper is within 0.5 of x = 0, snaps it to that position
		// and tries to ready the shot.
		HedgehogStandingAnimationController.Instance.Animator.SetBool("DoPlaySoccer", true);

		if(KeeperDefaultPos == Vector3.one)
		{
			KeeperDefaultPos = HedgehogStandingAnimationController.Instance.transform.position;
		}
			
		if(IsGoalKeeperAtGoalPosition())
		{
			SetGoalKeepterReadyForShot();
			CheckToGetReadyForNextShot();
		}
	}

	public void OnGoalkeeperMovingBackToStart()
	{
		// Plays the level-up effect only above level 2; the overlay also needs to be outside the
		// tutorial and after at least one shot. Then picks the next shot position, which starts
		// the camera move.
		if(showLevelUp && Level > 2)
		{
			NGUITools.AddChild(MiniGameGui.Instance.PointCounter.gameObject, GoalTextFx);

			if(!isTutorial && shotCounter > 0)
			{
				MinigameUiEffects.Instance.ShowLevelUpMessageOverlay(1.5f);
			}
				
		}

		SetNewShotPosition();
	}

	public void SetGoalKeepterReadyForShot()
	{
		// Snaps the keeper exactly onto KeeperDefaultPos before marking it ready.
		HedgehogStandingAnimationController.Instance.transform.position = KeeperDefaultPos;
		keeperAtGoalPosition = true;
	}

	private bool IsGoalKeeperAtGoalPosition()
	{
		// Only x is checked: within 0.5 of 0 counts as back in goal.
		return Mathf.Abs(HedgehogStandingAnimationController.Instance.transform.position.x) <= 0.5f;
	}

	private void ResetShotPositionToCenter()
	{
		// Clearing didSetReadyForNextShot lets the camera's arrival ready the shot again.
		CurrentShootSide = ShootPosAngle.Center;
		didSetReadyForNextShot = false;
		StartCameraFlyToNewAngle(180);
	}

	public void OnMinigameExitButtonClicked()
	{
		// Exiting from the tutorial discards its points, and the shot side is recentred if it had
		// moved.
		if(isTutorial)
		{
			MiniGameController.Instance.PointCounter = 0;
		}
		
		if(CurrentShootSide != ShootPosAngle.Center)
		{
			ResetShotPositionToCenter();
		}
	}

	public GameObject CatchFlyFx;
	private GameObject currentBonusFly = null;
	private bool isBonusFlyShown = false;
	/// <summary>
	/// Set by HitFly and read by OnGoalShoot to skip the goal message; cleared in ResetBall.
	/// </summary>
	private bool showBonus = false;

	private GameObject bonusFly;

	public void HitFly()
	{
		// Expects currentBonusFly to exist. The fly shrinks over 0.25 s, after which iTween calls
		// DestroyBonusFly on this object; the bonus is shown as 100 points through the hit
		// animation.
		showBonus = true;
		Instantiate(CatchFlyFx, currentBonusFly.transform.position, CatchFlyFx.transform.rotation);
		iTween.ScaleTo(currentBonusFly, iTween.Hash(
			"scale", new Vector3(0.001f, 0.001f, 0.001f),
			"easetype", iTween.EaseType.easeInSine,
			"looptype", iTween.LoopType.none,
			"time", 0.25f,
			"oncompletetarget", gameObject,
			"oncomplete", "DestroyBonusFly"));

		iTween.PunchScale(MiniGameGui.Instance.PointCounter.gameObject, iTween.Hash(
			"amount", new Vector3(1.1f, 1.1f, 0f),
			"isLocal", true,
			"easetype", iTween.EaseType.linear,
			"looptype", iTween.LoopType.none,
			"time", 2.0f));

		NGUITools.AddChild(MiniGameGui.Instance.PointCounter.gameObject, GoalTextFx);
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Bonus.ScoreBonus"), 2.5f, MinigameUiEffects.MinigameUiEffectColorStyle.HitLabel);
		MiniGameController.Instance.PlayHitAnimation(new Vector3(0.05f, 2.05f, -5f), 100, true, 1.5f);
		SoundController.Instance.Play(SoundsPath + SoundGoalFxSound, SoundController.SoundLayer.Environment);
	}

	void DestroyBonusFly()
	{
		if(currentBonusFly != null)
		{
			Destroy(currentBonusFly);
		}
	}

	#region Debug Tutorials
	void DebugStartTutorial()
	{
		DebugController.Log("Debug Tutorial-start called!");
		isTutorial = true;
		ScoreAreas.SetActive(isTutorial);
		StartStraightShotTutorial();
	}
	#endregion

	#region Straight Tutorial Shot

	private void StartStraightShotTutorial()
	{
		// Shows the finger hint at the ball's screen position and starts the demo coroutine by
		// name, so StopSoccerTutorials can stop it by name.
		if(playState != PlayState.Play)
			return;

		isTutorial = true;
		ScoreAreas.SetActive(isTutorial);

		Vector3 screenPos = Helpers.WorldToScreenPointRenderTexture(this.Ball.transform.position);
		FingerAnimationController.Instance.ShowFingerAnimationForMinigame(0, screenPos);
		StartCoroutine("StartSoccerAnimationStraightShot");
	}

	private System.Collections.IEnumerator StartSoccerAnimationStraightShot()
	{
		// After 0.7 s, picks a random target area, stores it in actualGoalieMotion and starts the
		// finger animation towards that area's screen point plus TutorialStraightGestureOffset.
		float gestureTime = TutorialStraightGestureSpeed;

		yield return new WaitForSeconds(0.7f);

		this.actualGoalieMotion = Helpers.GetRandomEnum<GoalieMotion>();

		Vector3 targetViewportPoint = GetGoalHitAreaPosition(actualGoalieMotion);

		targetViewportPoint = Helpers.WorldToScreenPointRenderTexture(targetViewportPoint + TutorialStraightGestureOffset);

		StartCoroutine(FingerAnimationController.Instance.StartSoccerFingerAnimationForStraightShot(targetViewportPoint, gestureTime));
	}

	/// <summary>
	/// Target area shared between the demo coroutines and the perform methods.
	/// </summary>
	GoalieMotion actualGoalieMotion;

	public void StartPerformStraightTutorialShotAfterFingerAnimation(float gestureTime)
	{
		// Fires the straight shot at the area the coroutine picked.
		PerformStraightTutorialShot(this.actualGoalieMotion, gestureTime);
	}

	#endregion
	#region Curved Tutorial Shot

	private void StartCurvedShotTutorial()
	{
		if(playState != PlayState.Play)
			return;

		isTutorial = true;
		ScoreAreas.SetActive(isTutorial);

		Vector3 screenPos = Helpers.WorldToScreenPointRenderTexture(this.Ball.transform.position);
		FingerAnimationController.Instance.ShowFingerAnimationForMinigame(1, screenPos);

		StartCoroutine("StartSoccerAnimationCurvedBallShot");
	}

	private System.Collections.IEnumerator StartSoccerAnimationCurvedBallShot()
	{
		float gestureTime = TutorialCurvedGestureSpeed;

		yield return new WaitForSeconds(0.7f);

		// Curved demos aim only at the two upper corners.
		this.actualGoalieMotion = (UnityEngine.Random.value < 0.5f ? GoalieMotion.JumpLeftUpperCorner : GoalieMotion.JumpRightUpperCorner);

		Vector3 targetViewportPoint = GetGoalHitAreaPosition(actualGoalieMotion);

		targetViewportPoint = Helpers.WorldToScreenPointRenderTexture(targetViewportPoint + TutorialCurvedGestureOffset);

		Vector3 pointVectorToOuterPoint = Vector3.zero;
		// Without a finger instance the vector starts at zero, leaving only the sideways shift.
		if(FingerAnimationController.Instance.GetFingerInstance() != null)
		{
			pointVectorToOuterPoint = targetViewportPoint - FingerAnimationController.Instance.GetFingerInstance().transform.localPosition;
		}

		// Half the vector from finger to target, pushed half a screen width away from the chosen
		// corner, gives the bend; a left corner shifts it to the right. For example, on a
		// 1080-pixel-wide screen the shift is 540 pixels.
		pointVectorToOuterPoint /= 2;

		if(actualGoalieMotion == GoalieMotion.JumpLeftUpperCorner)
		{
			pointVectorToOuterPoint.x += Screen.width * 0.5f;
		}
		else
		{
			pointVectorToOuterPoint.x -= Screen.width * 0.5f;
		}

		StartCoroutine(FingerAnimationController.Instance.StartSoccerFingerAnimationForCurvedShot(targetViewportPoint, pointVectorToOuterPoint, gestureTime));
	}

	public void StartPerformCurvedTutorialShotAfterFingerAnimation(float gestureTime, Vector3[] path)
	{
		PerformCurvedBallTutorialShot(gestureTime, path);
	}

	private void StopSoccerTutorials()
	{
		StopCoroutine("StartSoccerAnimationStraightShot");
		StopCoroutine("StartSoccerAnimationCurvedBallShot");
	}

	#endregion
	
	/// <summary>
	/// Returns the coordinates of the hit area for the given goal keeper movement on the screen.
	/// </summary>
	/// <returns>The goal hit area position.</returns>
	public Vector3 GetGoalHitAreaPosition(GoalieMotion targetArea)
	{
		// Returns the centre of a motion's target cell. x is the mean of the cell's two
		// boundaries, y is the jump or ground height, and z comes from the goal trigger zone. The
		// right-side corners have no stored outer edge, so it is extrapolated one zone width past
		// index 4; for example, boundaries 0.5 and 1.5 at indices 3 and 4 give positions 1.5 and
		// 2.5 and x = 2.0.
		float[] goalTargetArea = CalculateGoalTargetArea();
		Vector3 result = Vector3.zero;
		result.z = GoalTriggerZone.transform.position.z;

		float[] positions = new float[2];

		switch(targetArea)
		{
// ---------- LEFT SIDE ------------
		case GoalieMotion.JumpLeftUpperCorner: // Left upper corner
			positions[0] = goalTargetArea[0];
			positions[1] = goalTargetArea[1];
			result.x = positions.Average();
			result.y = GetJumpHeightEdge();
			break;
		case GoalieMotion.RollLeftCorner:
			positions[0] = goalTargetArea[0];
			positions[1] = goalTargetArea[1];
			result.x = positions.Average();
			result.y = GetKeeperCenterHeightGround();
			break;
		case GoalieMotion.JumpLeft: // Left from half
			positions[0] = goalTargetArea[1];
			positions[1] = goalTargetArea[2];
			result.x = positions.Average();
			result.y = GetKeeperCenterHeightGround();
			break;
		
// ---------- CENTER ------------
		case GoalieMotion.JumpUp: // Left side from middle
			positions[0] = goalTargetArea[2];
			positions[1] = goalTargetArea[3];
			result.x = positions.Average();
			result.y = GetJumpHeightEdge();
			break;
		case GoalieMotion.Frontal: // Right side from middle
			positions[0] = goalTargetArea[2];
			positions[1] = goalTargetArea[3];
			result.x = positions.Average();
			result.y = GetKeeperCenterHeightGround();
			break;
	
// ---------- RIGHT SIDE ------------
		case GoalieMotion.JumpRight: // Right from half
			positions[0] = goalTargetArea[3];
			positions[1] = goalTargetArea[4];
			result.x = positions.Average();
			result.y = GetKeeperCenterHeightGround();
			break;
		case GoalieMotion.RollRightCorner:
			positions[0] = goalTargetArea[4];
			positions[1] = goalTargetArea[4] + (goalTargetArea[4] - goalTargetArea[3]);
			result.x = positions.Average();
			result.y = GetKeeperCenterHeightGround();
			break;
		case GoalieMotion.JumpRightUpperCorner:
			positions[0] = goalTargetArea[4];
			positions[1] = goalTargetArea[4] + (goalTargetArea[4] - goalTargetArea[3]);
			result.x = positions.Average();
			result.y = GetJumpHeightEdge();
			break;
			
// ---------- LEFT SIDE Middle Up ------------
		case GoalieMotion.JumpLeftMiddleUp:
			positions[0] = goalTargetArea[1];
			positions[1] = goalTargetArea[2];
			result.x = positions.Average();
			result.y = GetJumpHeightEdge();
			break;
			
// ---------- RIGHT SIDE Middle Up ------------
		case GoalieMotion.JumpRightMiddleUp:
			positions[0] = goalTargetArea[3];
			positions[1] = goalTargetArea[4];
			result.x = positions.Average();
			result.y = GetJumpHeightEdge();
			break;
		}
		
		return result;
	}

	public void PerformStraightTutorialShot(GoalieMotion targetArea, float elapsedTime)
	{
		// Simulates a straight swipe from the ball's screen point to the target's. Only two points
		// are tracked, so the straight-line test treats the swipe as straight, and dragLength
		// comes from their distance.
		if(playState != PlayState.Play)
			return;

		GenericSwipeGesture gesture = new GenericSwipeGesture();
		gesture.StartPosition = Camera.main.WorldToScreenPoint(Ball.transform.position);
		gesture.Position = Camera.main.WorldToScreenPoint(GetGoalHitAreaPosition(targetArea) + TutorialStraightGestureOffset);
		gesture.ElapsedTime = elapsedTime;

		gestureTrackPath.Clear();
		gestureTrackPath.Add(gesture.StartPosition);
		gestureTrackPath.Add(gesture.Position);

		this.dragLength = Vector3.Distance(gesture.Position, gesture.StartPosition) * TutorialDragLengthModifier;

		CalculateFlyPathByGesture(gesture);
		PlayToCharacterStart();
	}

	public void PerformCurvedBallTutorialShot(float elapsedTime, Vector3[] path)
	{
		// Simulates a curved swipe from a three-point path of start, bend and end, so path must
		// hold at least three entries. dragLength is the length along the path, and the three
		// samples go through the curve test.
		if(playState != PlayState.Play)
			return;

		GenericSwipeGesture gesture = new GenericSwipeGesture();
		gesture.StartPosition = path[0];
		gesture.Position = path[2];
		gesture.ElapsedTime = elapsedTime;

		gestureTrackPath.Clear();
			
		gestureTrackPath.Add(path[0]);
		gestureTrackPath.Add(path[1]);
		gestureTrackPath.Add(path[2]);

		this.dragLength = 0;
		
		for(int i = 0; i < gestureTrackPath.Count - 1; i++)
		{
			this.dragLength += Vector3.Distance(gestureTrackPath[i], gestureTrackPath[i + 1]);
		}

		CalculateFlyPathByGesture(gesture);
		PlayToCharacterStart();
	}

	private void EndTutorial()
	{
		// Leaves tutorial mode, resets shotCounter, recentres the shot side and restarts through
		// StartGame after 3 s; the game is initialised by then, so the countdown starts at once.
		isTutorial = false;
		shotCounter = 0;

		if(ScoreAreas)
		{
			ScoreAreas.SetActive(isTutorial);	
		}
		
		if(CurrentShootSide != ShootPosAngle.Center)
		{
			ResetShotPositionToCenter();
		}

		MinigameUiEffects.Instance.ShowTutorialEndMessage(3f);
		Invoke("StartGame", 3f);
	}

	public int GetBallLimit()
	{
		return ballLimit;
	}

	public enum Coordinatesystem
	{
		World = 0,
		Screen = 1,
		Viewport = 2
	}

	/// <summary>
	/// Target cells and keeper motions share this enum; GetRandomEnum picks from it for
	/// wrong-direction rolls and for straight tutorial targets.
	/// </summary>
	public enum GoalieMotion
	{
		JumpLeftUpperCorner = 0,
		RollLeftCorner = 1,
		JumpLeft = 2,
		JumpUp = 3,
		Frontal = 4,
		JumpRight = 5,
		RollRightCorner = 6,
		JumpRightUpperCorner = 7,
		JumpLeftMiddleUp = 8,
		JumpRightMiddleUp = 9
	}

	public enum PlayState
	{
		Stop = 0,
		Play = 1,
		Pause = 2
	}

	/// <summary>
	/// Values are orbit angles in degrees around the goal. 180 is straight in front, and lower
	/// values move towards +x; for example, Right at 140 sits 40° from Center.
	/// </summary>
	public enum ShootPosAngle
	{
		Left = 220,
		CenterLeft = 200,
		Center = 180, // base value, only change for creating a new level
		CenterRight = 160,
		Right = 140
	}

	/// <summary>
	/// Handler type for OnPlayerShoot.
	/// </summary>
	public delegate void SoccerPlayerShoot();
}
