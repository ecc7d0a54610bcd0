/*
 * Runs a whack-a-worm minigame. Holes are spawned at preset positions, and each round fills some
 * of them with good worms, bad worms or a hedgehog. Those characters rise and sink on a timer, and
 * player taps are scored against them. A PlayState value drives Update: Waiting spawns a round,
 * Play animates it and decides when it ends, Tutorial runs a fixed three-hole lesson, and Exit
 * tears the scene down. Round outcome feeds back through CheckForMoreGoodWorms, which either
 * raises Level (adding holes and shortening timing) or counts a miss and restarts via
 * StartNewRound. Shared counters (tapTime, hitsCounter, goodWormCounter, correctChain) tie taps to
 * round results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Mini game 2 controller.
/// </summary>
public class MG2_Controller : MiniGameManager {
	
	
	/// <summary>
	/// Selects the spawn offsets, rise height and scale-in behaviour that ShowCharacter applies to
	/// a newly placed character.
	/// </summary>
	public enum Character { GoodWorm, BadWorm, Hedgehog}
	/// <summary>
	/// Update acts only in Waiting, Tutorial, Play and Exit; the other states leave the frame idle
	/// until a method switches state.
	/// </summary>
	public enum PlayState { Init, InitTimer, Waiting, Play, Pause, Miss, Stop, Tutorial, Exit }
	
	/// <summary>
	/// The three Scale fields are read only by WobbleWormHoles: they set the punch strength, its
	/// duration and the random extra strength added per hole.
	/// </summary>
	[Range(0, 3)]
	public float ScaleAmount = 0.5f;
	[Range(0, 2)]
	public float ScaleTime = 1.0f;
	[Range(0, 1)]
	public float ScaleVariance = 0.3f;
	
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened controller.
	/// </summary>
	public static MG2_Controller Instance;

	/// <summary>
	/// Number of holes placed so far; it also serves as the id passed to the next AddMole call and
	/// bounds the per-round reset loops.
	/// </summary>
	private int CurrentNumberOfMoles;
	private List<GameObject> Moles;
	private int StartNumberOfMoles = 3;
	/// <summary>
	/// Holes grow from this near-invisible scale to holeEndScale when shown, and shrink back to it
	/// when hidden.
	/// </summary>
	private Vector3 holeStartScale = Vector3.one * 0.0005f;
	private Vector3 holeEndScale = Vector3.one * 0.5f;
	private float timeForTweening = 0.6f;
	private Vector3 fxExplosionPositionOffset = new Vector3(0.0f, 0.14f, 0.0f);
	private Vector3 fxHitPositionOffset = new Vector3(0.0f, 0.3f, 0.0f);
	
	/// <summary>
	/// Seconds the Waiting state lasts before characters spawn: 2 in the tutorial, 1 otherwise, as
	/// set by InitGameStartCounter.
	/// </summary>
	private float waitingTimer = 1.0f;
	/// <summary>
	/// One-shot guard, so each Waiting phase spawns characters only once; StartNewRound and
	/// InitStartGame re-arm it.
	/// </summary>
	private bool waiting = true;
	
	private bool isFirstStart = true;

	public List<Transform> PossibleMolePositions;
	/// <summary>
	/// Indices into PossibleMolePositions that already hold a hole; its Count equals the number of
	/// holes placed, and the Play loops use it as the hole count.
	/// </summary>
	private List<int> usedMolePositions;
	/// <summary>
	/// Hole indices that already received a character in the current round; GetNewHole uses it to
	/// avoid giving one hole two characters.
	/// </summary>
	private List<int> usedMoles;

	public GameObject TimeBonusFx;
	public GameObject CatchFlyFx;

	private MG2_Hole[] mg2Holes;
	
	private GameObject goodWorm;
	private GameObject badWorm;
	private GameObject hedgehog;
	
	private GameObject bonusFly;
	
	private GameObject moleToLoad;

	private GameObject currentBonusFly;

	public List<string> AudioClipsHitGoods;
	public List<string> AudioClipHitBads;
	public List<string> AudioClipMissGoods;
	public List<string> AudioClipWormShows;
	public List<string> AudioClipWormGone;
	public List<string> AudioClipDeaths;
	public List<string> AudioClipMoleShows;

	public GameObject FxExplosion;
	public GameObject FxFailExplosion;
	public GameObject FxHitGoodWormExplosion;
	public GameObject FxHitBad;

	/// <summary>
	/// tapTimer is how long characters keep rising each round; tapTime is the moment the round (or
	/// the current tutorial step) started, and rise/sink timing is measured from it.
	/// </summary>
	private float tapTimer = 0.0f;
	private float tapTime = 0.0f;
	/// <summary>
	/// True while the current round has no miss; SetMiss and SecondChance clear it, and the round
	/// start sets it again.
	/// </summary>
	private bool testOfHitCounter = true;

	private float waitingTime = 0.0f;

	private float scaleFactor;

	private int hitCounter = 0;
	private int missCounter = 0;
	private float lastMultiplierLostStartTime;

	/// <summary>
	/// Grows with Level and shortens tapTimer through GetNewTapTimer; it also appears in the rise
	/// and sink speed factor.
	/// </summary>
	private float tapTimeIncrement = 0.0f;
	/// <summary>
	/// hitsCounter counts SetHit calls this round; CheckForMoreGoodWorms compares it with
	/// goodWormCounter to decide whether the round was cleared.
	/// </summary>
	private int hitsCounter = 0;
	/// <summary>
	/// Set by SetMiss, so the round ends as a restart instead of a level-up.
	/// </summary>
	private bool hitMiss = false;
	/// <summary>
	/// Raised by Update once no hittable character remains, and consumed in the same frame to end
	/// the round.
	/// </summary>
	private bool checkWormTaps = false;
	private bool initNewRound = false;
	/// <summary>
	/// Base spacing in seconds between successive characters emerging; AddWorm shrinks it as Level
	/// rises.
	/// </summary>
	float wormDelay = 0.35f;
	
	private PlayState currentPlayState = PlayState.Init;
	/// <summary>
	/// World point where HitFly shows its bonus score.
	/// </summary>
	private Vector3 middlePosition;
	
	private bool isInTutorialMode = false;

	private GameObject coinAnimator;

	/// <summary>
	/// Length of the current run of worms tapped in spawn order; it multiplies points in SetHit and
	/// feeds combo tasks in IncreaseHitCounter.
	/// </summary>
	private int correctChain;

	/// <summary>
	/// Keeps the Exit branch of Update from starting the exit sequence more than once.
	/// </summary>
	private bool exitAnimationIsRunning;
	
	/// <summary>
	/// Creates the working lists and loads every character prefab from Resources before any round
	/// can spawn them.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		Moles = new List<GameObject>();
		loadedWorms = new List<GameObject>();
		usedMolePositions = new List<int>();
		usedMoles = new List<int>();
		goodWorm = Resources.Load("Prefabs/MiniGames/WhackAMole/WormGood") as GameObject;
		badWorm = Resources.Load("Prefabs/MiniGames/WhackAMole/WormBad") as GameObject;
		hedgehog = Resources.Load("Prefabs/MiniGames/WhackAMole/Hedgehog_WhackAMole_Pref") as GameObject;
		bonusFly = Resources.Load("Prefabs/MiniGames/WhackAMole/WhackAMole_Fly") as GameObject;
		moleToLoad = Resources.Load("Prefabs/MiniGames/WhackAMole/Mole") as GameObject;
		
		
		// The tutorial runs when the flag was never stored, or when the stored high score is under
		// 200; the flag is then written so the first condition holds only once.
		if (isInTutorialMode || PlayerPrefs.GetInt("TutorialWormSeen", 0) == 0 || 
			HighScoreController.Instance.GetHighScore(MiniGame.Worm) < 200) {
			PlayerPrefs.SetInt("TutorialWormSeen", 1);
			isInTutorialMode = true;
		}
	}
	
	// Update is called once per frame
	private void Update()
	{			
		// Frame-driven state machine; the rise/sink motion lives here, while taps arrive
		// separately through CheckTap.
		switch(currentPlayState)
		{
			case PlayState.Init:
				break;
			case PlayState.InitTimer:

				break;
			case PlayState.Waiting:
				// Waits waitingTimer seconds from waitingTime, then spawns either the fixed
				// tutorial layout or a level-based round.
				if (Time.time - waitingTime > waitingTimer && waiting){
					waiting = false;
					if (isInTutorialMode){
						InitTutorialWorms();
					}
					else
					{
						InitNewWorms();
					}
				}
				break;

			case PlayState.Tutorial:

				// Every 3 seconds, the hint for the current tutorial step is repeated; CheckTap
				// zeroes showFingerIn so the next step's hint shows immediately.
				if (showFingerIn <= 0) {
					if (tutorialStep == 0) {
						// Converts the hole's position to viewport coordinates and then to screen
						// pixels, scaled by the UI offset factors; the finger appears 50 pixels to
						// the right.
						Vector3 posInViewport = Camera.main.WorldToViewportPoint(PossibleMolePositions[0].localPosition);
						posInViewport.x = posInViewport.x * UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
						posInViewport.y = posInViewport.y * UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
						FingerAnimationController.Instance.ShowFingerAnimationForMinigame(0, posInViewport + new Vector3(50.0f, 0.0f, 0.0f));
						MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Tutorial.Minigame.ShortTap"), 1.0f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
					}
					if (tutorialStep == 1) {
						Vector3 posInViewport = Camera.main.WorldToViewportPoint(PossibleMolePositions[1].localPosition);
						posInViewport.x = posInViewport.x * UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
						posInViewport.y = posInViewport.y * UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
						FingerAnimationController.Instance.ShowFingerAnimationForMinigame(0, posInViewport + new Vector3(50.0f, 0.0f, 0.0f));
						MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Tutorial.Minigame.DoubleTap"), 1.5f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
					}
					if (tutorialStep == 2) {
						Vector3 posInViewport = Camera.main.WorldToViewportPoint(PossibleMolePositions[2].localPosition);
						posInViewport.x = posInViewport.x * UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
						posInViewport.y = posInViewport.y * UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
						MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Tutorial.Minigame.DontTap"), 2.0f, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
						// Moving to step 3 makes the do-not-tap message show only once, while the
						// hedgehog motion below still treats steps 2 and 3 alike.
						tutorialStep = 3;
					}

					showFingerIn = 3.0f;
				} else {
					showFingerIn -= Time.deltaTime;
				}

				// Step 0 makes the good worm in hole 0 rise for tapTimer seconds and then sink;
				// once it is back near its start, tapTime resets so it rises again until tapped.
				if (tutorialStep == 0 && Time.time - tapTime < tapTimer) {
					mg2Holes[0].AddedWorm.transform.position = new Vector3(mg2Holes[0].AddedWorm.transform.position.x, Mathfx.Berp(mg2Holes[0].AddedWorm.transform.position.y, mg2Holes[0].EndPosition.y, Time.deltaTime * ((tapTimer+tapTimeIncrement*1.3f) * 2.5f) / 2.0f), mg2Holes[0].AddedWorm.transform.position.z);
				} else if (tutorialStep == 0 && !mg2Holes[0].Tapped && mg2Holes[0].AddedWorm != null && Time.time - tapTime >= tapTimer) {
					mg2Holes[0].AddedWorm.transform.position = Vector3.Lerp(mg2Holes[0].AddedWorm.transform.position, mg2Holes[0].StartPosition, Time.deltaTime * ((tapTimer + tapTimeIncrement * 1.3f) * 2.5f) / 2.0f);
					if (mg2Holes[0].AddedWorm.transform.position.y - mg2Holes[0].StartPosition.y < 0.1 && tutorialStep == 0) {
						tapTime = Time.time;
					}
				}

				if (tutorialStep == 1 && Time.time - tapTime < tapTimer) {
					mg2Holes[1].AddedWorm.transform.position = new Vector3(mg2Holes[1].AddedWorm.transform.position.x, Mathfx.Berp(mg2Holes[1].AddedWorm.transform.position.y, mg2Holes[1].EndPosition.y, Time.deltaTime * ((tapTimer + tapTimeIncrement * 1.3f) * 2.5f) / 2.0f), mg2Holes[1].AddedWorm.transform.position.z);
				} else if (tutorialStep == 1 && !mg2Holes[1].Tapped && mg2Holes[1].AddedWorm != null && Time.time - tapTime >= tapTimer) {
					mg2Holes[1].AddedWorm.transform.position = Vector3.Lerp(mg2Holes[1].AddedWorm.transform.position, mg2Holes[1].StartPosition, Time.deltaTime * ((tapTimer + tapTimeIncrement * 1.3f) * 2.5f) / 2.0f);
					if (mg2Holes[1].AddedWorm.transform.position.y - mg2Holes[1].StartPosition.y < 0.1 && tutorialStep == 1) {
						// Each time the bad worm sinks untapped, its two lives and both renderers
						// are restored, so a single earlier hit does not carry over to the next
						// rise.
						mg2Holes[1].Lives = 2;
						mg2Holes[1].AddedWorm.GetComponent<WormBad1AnimationController>().StartWormIdle();
						mg2Holes[1].AddedWorm.GetComponentsInChildren<SkinnedMeshRenderer>()[0].enabled = true;
						mg2Holes[1].AddedWorm.GetComponentsInChildren<SkinnedMeshRenderer>()[1].enabled = true;
						tapTime = Time.time;
					}
				}

				// The hedgehog in hole 2 rises once. When it sinks back untapped, the tutorial
				// ends and StartGame begins the real game.
				if (tutorialStep == 2 || tutorialStep == 3) {
					if (Time.time - tapTime < tapTimer) {
						mg2Holes[2].AddedWorm.transform.position = new Vector3(mg2Holes[2].AddedWorm.transform.position.x, Mathfx.Berp(mg2Holes[2].AddedWorm.transform.position.y, mg2Holes[2].EndPosition.y, Time.deltaTime * ((tapTimer + tapTimeIncrement * 1.3f) * 2.5f) / 2.0f), mg2Holes[2].AddedWorm.transform.position.z);
						
					} 
				} 
				if (tutorialStep == 2 || tutorialStep == 3) {
					if (!mg2Holes[2].Tapped && mg2Holes[2].AddedWorm != null && Time.time - tapTime >= tapTimer) {
						mg2Holes[2].AddedWorm.transform.position = Vector3.Lerp(mg2Holes[2].AddedWorm.transform.position, mg2Holes[2].StartPosition, Time.deltaTime * ((tapTimer + tapTimeIncrement * 1.3f) * 2.5f) / 2.0f);
						
						if (mg2Holes[2].AddedWorm.transform.position.y - mg2Holes[2].StartPosition.y < 0.1) {
							
							mg2Holes[2].CanBeHit = false;
							currentPlayState = PlayState.Init;
							isInTutorialMode = false;
							MinigameUiEffects.Instance.ShowTutorialEndMessage(3);
							StartGame();
						}
					}
				} 


				break;

			case PlayState.Play:

				for (int i = 0; i < usedMolePositions.Count; i++) {
					// Characters emerge in spawn order: a character spawned k-th waits k times its
					// hole's Delay. For example, with Delay 0.3 the third character starts at
					// tapTime + 0.9 s and rises until tapTime + 0.9 + tapTimer.
					float timeToWait = Time.time - tapTime - mg2Holes[i].Delay * Math.Abs(mg2Holes[i].AddedWormInteger);
					if (timeToWait > 0.0f && timeToWait < tapTimer) {
						if (!mg2Holes[i].Tapped && mg2Holes[i].AddedWorm != null) {
							// The speed factor is deltaTime × (tapTimer + 1.3 × increment) × 1.25.
							// With increment 0 it is 2.5 × deltaTime; with increment 0.5, tapTimer
							// is 1.5 and the factor is about 2.69 × deltaTime.
							mg2Holes[i].AddedWorm.transform.position = new Vector3(mg2Holes[i].AddedWorm.transform.position.x, Mathfx.Berp(mg2Holes[i].AddedWorm.transform.position.y, mg2Holes[i].EndPosition.y, Time.deltaTime * ((tapTimer + tapTimeIncrement * 1.3f) * 2.5f) / 2.0f), mg2Holes[i].AddedWorm.transform.position.z);
						}
					} else if (timeToWait >= tapTimer) {
						if (!mg2Holes[i].Tapped && mg2Holes[i].AddedWorm != null) {
							mg2Holes[i].AddedWorm.transform.position = Vector3.Lerp(mg2Holes[i].AddedWorm.transform.position, mg2Holes[i].StartPosition, Time.deltaTime * ((tapTimer + tapTimeIncrement * 1.3f) * 2.5f) / 2.0f);
							// A character counts as gone once it is within 0.1 of its start
							// height, and it stops blocking the end of the round.
							if (mg2Holes[i].AddedWorm.transform.position.y - mg2Holes[i].StartPosition.y < 0.1) {
								mg2Holes[i].CanBeHit = false;
							} 
						}
					} 
					
				}

				// The round ends when no hole still has an untapped, present, hittable character.
				bool checkForItemLeft = false;
				
				for (int i = 0; i < usedMolePositions.Count; i++) {
					if (!mg2Holes[i].Tapped && mg2Holes[i].AddedWorm != null && mg2Holes[i].CanBeHit) {
						checkForItemLeft = true;
					}
				}

				if (!checkForItemLeft) {
					checkWormTaps = true;
				}

				
				if (checkWormTaps) {
					checkWormTaps = false;
					currentPlayState = PlayState.Waiting;
					CheckForMoreGoodWorms();
				}
				
				// Three misses stop the game; SecondChance can reset the count and resume.
				if (missCounter >= 3) {
					currentPlayState = PlayState.Stop;
				}

				break;
			case PlayState.Miss:
				break;	
			case PlayState.Stop:
				break;
			case PlayState.Exit:
				
				// Runs the exit once: it pauses the timer, removes the holes and plays the
				// player's return before ExitMiniGameInTutorial leaves the minigame.
				if (this.exitAnimationIsRunning) {
					return;
				}
				
				this.exitAnimationIsRunning = true;
				
				MiniGameController.Instance.ResumeTimer(false, false);


				for (int i = 0; i < Moles.Count; i++) {
					Destroy (Moles[i]);
				}
				
				// In the first-minutes tutorial, the player is crawled back at double animation
				// speed, and the exit waits 3 seconds; otherwise it jumps back and exits at once.
				if (FirstThreeMinutesController.Instance.IsInTutorial()) {
					Animator animator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
					animator.speed = 2;
					Crawler.Instance.CrawlToCenter(Enums.LockMode.Locked);
					StartCoroutine(ExitMiniGameInTutorial(3));
				} else {
					Walker.Instance.JumpBackIntoScene(false, Enums.Direction.Left);
					StartCoroutine(ExitMiniGameInTutorial(0));
				}
				
				break;
				
		}
	}
	
	public void InitGameAfterTutorial()
	{
		InitGameStartCounter();
	}
	
	/// <summary>
	/// Only the grow-finished case (down false) starts the counter.
	/// </summary>
	private void StopScaling(bool down)
	{
		if (!down)
		{
			InitGameStartCounter();
		}
	}
	
	/// <summary>
	/// Restores the normal animator speed set during the exit, then reports the reached Level
	/// before resetting Level and the session coins.
	/// </summary>
	private IEnumerator ExitMiniGameInTutorial(float delay)
	{
		yield return new WaitForSeconds(delay);
		Animator animator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
		animator.speed = 1;
		MiniGameController.Instance.ExitMinigame(Level);
		MiniGameController.Instance.SessionCoinCounter = 0;
		Level = 0;
	}

	/// <summary>
	/// Enters InitTimer. The tutorial switches to Waiting after 4 seconds by Invoke; the normal
	/// game starts the shared countdown.
	/// </summary>
	private void InitGameStartCounter()
	{
		currentPlayState = PlayState.InitTimer;
		if (isInTutorialMode)
		{
			MinigameUiEffects.Instance.ShowTutorialStartMessage(3);
			Invoke("ChangePlayStateInTutorial", 4);
			waitingTimer = 2.0f;
			
		}
		else
		{
			MiniGameController.Instance.StartMiniGameCounter();
			waitingTimer = 1.0f;
		}
	}
	
	private void ChangePlayStateInTutorial()
	{
		currentPlayState = PlayState.Waiting;
	}
	
	private void IncreaseMissCounter() 
	{
		// The counter is incremented before it is passed, so the miss animation receives the new
		// total (1, 2, 3).
		MiniGameController.Instance.PlayMissAnimation(++missCounter);
	}
	
	/// <summary>
	/// Starts the next round: it wobbles full-size holes, records waitingTime, and re-arms waiting
	/// so Update spawns after waitingTimer.
	/// </summary>
	public override void StartNewRound()
	{
		WobbleWormHoles();
		initNewRound = true;
		waitingTime = Time.time;
		waiting = true;
		currentPlayState = PlayState.Waiting;
	}
	
	/// <summary>
	/// Clears the characters and misses, then pauses for 3 seconds before InitNewWorms refills
	/// holes and sets Play.
	/// </summary>
	public override void SecondChance()
	{
		HideWorms();
		missCounter = 0;
		currentPlayState = PlayState.Pause;
		testOfHitCounter = false;
		Invoke("InitNewWorms", 3.0f);
	}
	
	public override void PrepareForGameOverScreen()
	{
	}
	
	/// <summary>
	/// Only fully grown holes without a running iTween wobble; both factors 0.75 cancel, so the
	/// test is simply magnitude below the full-size magnitude.
	/// </summary>
	private void WobbleWormHoles()
	{
		foreach (GameObject hole in Moles)
		{
			if (hole.transform.localScale.magnitude * 0.75f < holeEndScale.magnitude * 0.75f)
			{
				continue;
			}
			if (hole.GetComponent<iTween>() != null)
			{
				continue;
			}
			// Each hole gets its own random strength and start delay of up to 0.4 s, so the holes
			// do not pulse in sync.
			iTween.PunchScale(hole, iTween.Hash("z", UnityEngine.Random.Range(ScaleAmount, ScaleAmount + ScaleVariance),
												"time", ScaleTime, "ignoretimescale", true, "delay", UnityEngine.Random.Range(0.0f, 0.4f)));
		}
	}

	/// <summary>
	/// Fixed tutorial layout: a good worm in hole 0, a bad worm in hole 1 and a hedgehog in hole 2.
	/// The loops assume at least three holes.
	/// </summary>
	private void InitTutorialWorms() {
		goodWormCounter = 0;
		activeWorms = 0;
		isHedgehogShown = false;
		HideWorms();
		for (int i = 0; i < CurrentNumberOfMoles; i++)
		{
			mg2Holes[i].AddedWormInteger = 0;
			mg2Holes[i].AddedWorm = null;
		}
		tapTimer = GetNewTapTimer();
		usedMoles.Clear();
		AddGoodWorm(0);
		AddBadWorm(1);
		AddHedgehog(2);
		for (int i = 0; i < CurrentNumberOfMoles; i++) {
			mg2Holes[i].Tapped = false;
		}
		SetTutorialParamsAndStart();
	}

	private void SetTutorialParamsAndStart() {
		testOfHitCounter = true;
		hitMiss = false;
		
		hitsCounter = 0;
		
		tapTime = Time.time;
		
		currentPlayState = PlayState.Tutorial;
		
	}

	/// <summary>
	/// Clears the previous round, then fills holes according to Level and starts play through
	/// SetCheckForWormCounter.
	/// </summary>
	private void InitNewWorms()
	{
		goodWormCounter = 0;
		activeWorms = 0;
		isHedgehogShown = false;
		HideWorms();
		// Reseeds the generator from the current millisecond, so layouts depend on the wall-clock
		// time of each round.
		UnityEngine.Random.seed = DateTime.Now.Millisecond;
		for (int i = 0; i < CurrentNumberOfMoles; i++)
		{
			mg2Holes[i].AddedWormInteger = 0;
			mg2Holes[i].AddedWorm = null;
		}
		tapTimer = GetNewTapTimer();
		
		usedMoles.Clear();

		// Level 0 places one good worm. From Level 1, each threshold adds a random character: 1 at
		// Level 1, 2 at Levels 2–3, 3 at 4–5, 4 at 6, 5 at 7, 6 at 8 and 7 from Level 9.
		if(Level == 0)
		{
			AddGoodWorm(GetNewHole());
		}
		
		if (Level >= 1)
		{
			AddWorm();
		}
		if (Level >= 2)
		{
			AddWorm();
		}
		if(Level >= 4)
		{
			AddWorm();
		}
		if(Level >= 6)
		{
			AddWorm();
		}
		if (Level >= 7)
		{
			AddWorm();
		}
		if (Level >= 8)
		{
			AddWorm();
		}
		if (Level >= 9)
		{
			AddWorm();
		}
		SetCheckForWormCounter();
	}
	
	/// <summary>
	/// Per-round tallies: activeWorms counts spawned characters, goodWormCounter counts hits needed
	/// (2 per bad worm, 1 per good), and isHedgehogShown limits a round to one hedgehog.
	/// </summary>
	int activeWorms = 0;
	int goodWormCounter = 0;
	bool isHedgehogShown = false;

	private void AddWorm()
	{
		int tmpInt = GetNewHole();
		
		
		// The first character of a round is good with 50% chance, bad with 30% and a hedgehog with
		// 20%. After a hedgehog, the non-good half always yields a bad worm.
		if (UnityEngine.Random.Range(0,10) < 5)
		{
			if (isHedgehogShown) {
				AddBadWorm(tmpInt);
			} else if (UnityEngine.Random.Range(0,10) < 6) {
				AddBadWorm(tmpInt);
			} else {
				AddHedgehog(tmpInt);
			}
			
		}
		else
		{
			AddGoodWorm(tmpInt);
		}
		// Delay is set only once more than one character is loaded. It is (0.35 + random 0–0.25)
		// minus 0.015 × Level, clamped to 0.1–10; at Level 10 it ranges 0.2–0.45 s.
		if (loadedWorms.Count - 1 > 0)
			mg2Holes[tmpInt].Delay = Mathf.Clamp((wormDelay + UnityEngine.Random.Range(0.0f, 0.25f)) -
			Mathf.Clamp(0.015f * Level, 0.0f, wormDelay), 0.1f, 10);
		
	}
	
	/// <summary>
	/// A bad worm takes two hits, so it adds 2 to goodWormCounter; its hole stores the 1-based
	/// spawn order.
	/// </summary>
	private void AddBadWorm(int moleID)
	{
		GameObject addedWorm = Instantiate(badWorm) as GameObject;
		
		loadedWorms.Add(addedWorm);
		ShowCharacter(Moles[moleID], addedWorm, Character.BadWorm);
		mg2Holes[moleID].AddedWormInteger = loadedWorms.Count;
		mg2Holes[moleID].AddedWorm = addedWorm;
		mg2Holes[moleID].CanBeHit = true;
		mg2Holes[moleID].Lives = 2;
		goodWormCounter += 2;
		++activeWorms;
		
	}

	/// <summary>
	/// A good worm takes one hit and adds 1 to the hits needed for the round.
	/// </summary>
	private void AddGoodWorm(int moleID)
	{
		GameObject addedWorm = Instantiate(goodWorm) as GameObject;
		loadedWorms.Add(addedWorm);
		ShowCharacter(Moles[moleID], addedWorm, Character.GoodWorm);
		mg2Holes[moleID].AddedWormInteger = loadedWorms.Count;
		mg2Holes[moleID].AddedWorm = addedWorm;
		mg2Holes[moleID].CanBeHit = true;
		mg2Holes[moleID].Lives = 1;
		goodWormCounter++;
		++activeWorms;
		
	}

	/// <summary>
	/// The hedgehog is scaled to 0.01 first, so ShowCharacter can grow it in; it adds nothing to
	/// goodWormCounter because tapping it is a miss.
	/// </summary>
	private void AddHedgehog(int moleID)
	{
		isHedgehogShown = true;
		GameObject addedWorm = Instantiate(hedgehog) as GameObject;
		addedWorm.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		loadedWorms.Add(addedWorm);
		ShowCharacter(Moles[moleID], addedWorm, Character.Hedgehog);
		// A negative spawn order marks the hole as a hedgehog: CheckTap treats non-positive values
		// as misses, and Update uses the absolute value for timing.
		mg2Holes[moleID].AddedWormInteger = -1 * loadedWorms.Count;
		mg2Holes[moleID].AddedWorm = addedWorm;
		mg2Holes[moleID].CanBeHit = true;
		mg2Holes[moleID].Lives = 1;
		++activeWorms;
		
	}
	
	/// <summary>
	/// Clears Tapped on every hole so CheckTap and the end-of-round checks see a fresh round.
	/// </summary>
	private void SetCheckForWormCounter()
	{
		for (int i = 0; i < CurrentNumberOfMoles; i++) {
			mg2Holes[i].Tapped = false;
		}				
		SetPlayParamsAndStart();
	}

	/// <summary>
	/// Marks the round start. There is a 1-in-15 chance to launch a bonus fly, but only when none
	/// is currently flying.
	/// </summary>
	private void SetPlayParamsAndStart() {
		
		testOfHitCounter = true;
		hitMiss = false;
		
		hitsCounter = 0;
		
		tapTime = Time.time;
		if (!isInTutorialMode) {
			
			currentPlayState = PlayState.Play;
		} else {
			
			currentPlayState = PlayState.Tutorial;
		}
		if (UnityEngine.Random.Range(0, 15) == 0)
		{
			if (currentBonusFly == null || !currentBonusFly.GetComponent<WhackAMoleFly>().Flying)
			{
				currentBonusFly = Instantiate(bonusFly, new Vector3(-2, 0.5f, -4.5f), Quaternion.identity) as GameObject;
			}
			
		}
	}

	/// <summary>
	/// Rebuilds the board from scratch with three holes; mg2Holes is sized for every possible
	/// position so later AddMole calls can fill further slots.
	/// </summary>
	private void PlaceStartMoles()
	{
		
		for (int i = 0; i < Moles.Count; i++)
		{
			Destroy(Moles[i]);
		}
		Moles.Clear();
		correctChain = 0;
		
		CurrentNumberOfMoles = 0;
		StartNumberOfMoles = 3;
		usedMolePositions.Clear ();
		mg2Holes = new MG2_Hole[PossibleMolePositions.Count];
		for (int i = 0; i < StartNumberOfMoles; i++)
		{
			AddMole (i);
		}

		HideWorms ();
	}


	
	private void InitValues()
	{
		middlePosition = new Vector3(0, 1f, -6);
		currentPlayState = PlayState.Init;
	}
	
	/// <summary>
	/// Plays a hole sound, then after the grow tween time runs StartGameCounterAnimation, which
	/// leads to InitGameStartCounter.
	/// </summary>
	private void StartGameCounter()
	{
		SoundController.Instance.PlayOneShot(AudioClipMoleShows[UnityEngine.Random.Range(0,AudioClipMoleShows.Count)], SoundController.SoundLayer.Fx);
		Invoke("StartGameCounterAnimation", timeForTweening);
	}
	
	private IEnumerator ShowMole(GameObject mole, float delayInSeconds)
	{
		yield return new WaitForSeconds(delayInSeconds);
		
		iTween.ScaleTo(mole, iTween.Hash("scale", holeEndScale, "easetype", iTween.EaseType.easeOutElastic , "looptype", iTween.LoopType.none , "time", timeForTweening));
	}
	
	private IEnumerator HideMole(GameObject mole, float delayInSeconds)
	{
		yield return new WaitForSeconds(delayInSeconds);
		
		iTween.ScaleTo(mole, iTween.Hash("scale", holeStartScale, "easetype", iTween.EaseType.easeInElastic , "looptype", iTween.LoopType.none , "time", timeForTweening));
	}
	
	/// <summary>
	/// Adds one hole, choosing a free position, and grows it in after a staggered delay. It returns
	/// early once every position is used.
	/// </summary>
	private void AddMole(int id)
	{
		if (usedMolePositions.Count >= PossibleMolePositions.Count) return;

		bool newHoleFound = true;
		int newHoleId;
		Vector3 holePos = new Vector3();
		Quaternion holeRot = new Quaternion();
		
		while (newHoleFound)
		{
			
			// The first three holes take positions 0, 1 and 2 in order; later holes draw random
			// positions until an unused one is found.
			if (usedMolePositions.Count < (3)) {
				newHoleId = usedMolePositions.Count;
			}
			else
			newHoleId = UnityEngine.Random.Range(0, PossibleMolePositions.Count);
			
			if (!usedMolePositions.Contains(newHoleId))
			{
				newHoleFound = false;
				holePos = PossibleMolePositions[newHoleId].localPosition;
				holeRot = PossibleMolePositions[newHoleId].localRotation;
				usedMolePositions.Add(newHoleId);
			}
		}
		
		GameObject mole = Instantiate (moleToLoad, holePos, holeRot) as GameObject;		
		// Index 1 is the first child transform (index 0 is the hole itself), and it gets a random
		// spin so holes look different.
		mole.GetComponentsInChildren<Transform>()[1].localEulerAngles = new Vector3(0,0,UnityEngine.Random.Range(0.0f,360.0f));
		Moles.Add(mole);
		mg2Holes[id] = mole.GetComponent<MG2_Hole>();
		mg2Holes[id].MoleID = id;
		mole.SetActive(true);
		mole.transform.localScale = holeStartScale;
		
		
		
		// The first three holes appear staggered: id 0 waits 0.75 s minus up to 0.5 s, while id 2
		// waits 0.25 s minus up to 0.5 s. Holes added later appear immediately.
		float delayTime = (StartNumberOfMoles - id)/4.0f - UnityEngine.Random.Range(0,0.5f);
		if (id > 2)
			delayTime = 0.0f;
		
		CurrentNumberOfMoles += 1;
		
		// Reaching the last free position reports the last-level task.
		if (usedMolePositions.Count >= PossibleMolePositions.Count)
		{
			TaskQuestController.Instance.CheckTask(TaskType.WhackAWormReachLastLevel, 0, 1);
		}
		StartCoroutine(ShowMole(mole, delayTime));
	}
	
	private void PlayMoleAppearsSound()
	{
		SoundController.Instance.PlayOneShot(AudioClipWormShows[UnityEngine.Random.Range(0,AudioClipWormShows.Count)], SoundController.SoundLayer.Fx);
	}
	
	private void StartGameCounterAnimation()
	{
		StopScaling(false);
	}
	
	/// <summary>
	/// Draws hole indices until one is not yet in usedMoles, so a round must ask for fewer
	/// characters than there are holes, or this loop cannot finish.
	/// </summary>
	private int GetNewHole() {
		bool newHollyFound = true;
		int newHolyId = 0;

		while (newHollyFound)
		{
			newHolyId = UnityEngine.Random.Range(0, usedMolePositions.Count);
			if (!usedMoles.Contains(newHolyId))
			{
				newHollyFound = false;
				usedMoles.Add(newHolyId);
			}
		}

		return newHolyId;
	}
	
	/// <summary>
	/// Round length shrinks with difficulty: increment 0 gives 2.0 s, and increment 0.25 gives 1.75
	/// s.
	/// </summary>
	private float GetNewTapTimer()
	{
		return 2.0f - tapTimeIncrement;
	}
	
	/// <summary>
	/// Handles a tap on hole index hole; out-of-range or empty slots are ignored.
	/// </summary>
	public void CheckTap(int hole)
	{
		if (hole >= mg2Holes.Length || mg2Holes[hole] == null)
			return;
		
		if (currentPlayState == PlayState.Tutorial) {
			// The tutorial accepts only the tap the current step asks for. Hole 0 advances after
			// one hit; hole 1 advances only once the bad worm's second hit brings Lives to 0.
			if (tutorialStep == 0 && hole == 0) {
				SetHit(mg2Holes[hole], mg2Holes[hole].AddedWorm);
				tutorialStep = 1;
				tapTime = Time.time;
				showFingerIn = 0;
				FingerAnimationController.Instance.RemoveFingerAnimation();
			}
				
			if (tutorialStep == 1 && hole == 1) {
				SetHit(mg2Holes[hole], mg2Holes[hole].AddedWorm);
				if (mg2Holes[hole].Lives == 0) {
					tutorialStep = 2;
					tapTime = Time.time;
					FingerAnimationController.Instance.RemoveFingerAnimation();
				}
				showFingerIn = 0;
			}
		}
			
		if (currentPlayState == PlayState.Play && !mg2Holes[hole].Tapped)
		{
			
			if (mg2Holes[hole].AddedWormInteger > 0) 
			{

				// find the worm with the lowest addedWormInteger to check, if the player has tapped in correct order.
				int lowestValue = 100;
				foreach (MG2_Hole mg2Hole in mg2Holes) {
					if (mg2Hole != null && !mg2Hole.Tapped  && lowestValue > mg2Hole.AddedWormInteger && mg2Hole.AddedWormInteger > 0){
						lowestValue = mg2Hole.AddedWormInteger;
					}
				}
				// The chain grows only when the tapped worm is the earliest-spawned untapped worm
				// and this tap finishes it (Lives 1); an out-of-order tap resets the chain.
				if (lowestValue == mg2Holes[hole].AddedWormInteger && mg2Holes[hole].AddedWormInteger > 0) {
					
					if (mg2Holes[hole].Lives == 1) {
						
						correctChain += 1;
					}
				} else {
					
					correctChain = 0; 
				}
					
				if (mg2Holes[hole].Lives > 0 && mg2Holes[hole].AddedWormInteger > 0) {
					SetHit(mg2Holes[hole], mg2Holes[hole].AddedWorm);
				} else {
					SetMiss(mg2Holes[hole].AddedWorm);
				}

			} else {
				// Hedgehogs and holes with no character in this round both count as misses. The
				// hole index lets SetMiss place the effect when there is no character object.
				SetMiss(mg2Holes[hole].AddedWorm, hole);
				
				correctChain = 0;
			}
				
			// SetMiss does not change Lives, so only a finishing hit marks the hole Tapped.
			if (mg2Holes[hole].Lives <= 0)
				mg2Holes[hole].Tapped = true;
		
			// Any tap during Play clears the tutorial flag.
			isInTutorialMode = false;
		}
		// Ends the round from the tap side when no untapped hole with a character remains and
		// checkWormTaps is set.
		bool checkForItemLeft = false;
		foreach (MG2_Hole mg2Hole in mg2Holes) {
			if (mg2Hole != null && !mg2Hole.Tapped && mg2Hole.AddedWormInteger != 0){
				checkForItemLeft = true;
			}
		}

		if (!checkForItemLeft && checkWormTaps) {
			checkWormTaps = false;
			currentPlayState = PlayState.Waiting;
			CheckForMoreGoodWorms();
		}

	}
	
	/// <summary>
	/// Records a miss and flags the round as missed. With a character, it shows a hit effect and
	/// shrinks the object; otherwise it shows an explosion on the tapped hole.
	/// </summary>
	private void SetMiss(GameObject go, int hole = 0)
	{
		IncreaseMissCounter();
		testOfHitCounter = false;
		hitMiss = true;
		
		
		
		if (go)
		{
			Instantiate(FxHitBad, go.transform.position + fxHitPositionOffset, FxHitBad.transform.rotation);
			SoundController.Instance.PlayOneShot(AudioClipHitBads[UnityEngine.Random.Range(0,AudioClipHitBads.Count)], SoundController.SoundLayer.Fx);
			iTween.ScaleTo(go, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "easetype", iTween.EaseType.easeInSine , "looptype", iTween.LoopType.none , "time", timeForTweening/2.0f));
		}
		else 
		{
			Instantiate(FxExplosion, Moles[hole].transform.position + fxExplosionPositionOffset, FxExplosion.transform.rotation);
			SoundController.Instance.PlayOneShot(AudioClipsHitGoods[UnityEngine.Random.Range(0,AudioClipsHitGoods.Count)], SoundController.SoundLayer.Fx);
		}
	}
	
	/// <summary>
	/// Applies one hit. A bad worm's first hit plays a damage animation and hides one renderer; a
	/// finishing hit removes the worm and awards points. Lives drops by one at the end in both
	/// cases.
	/// </summary>
	private void SetHit(MG2_Hole mole, GameObject worm)
	{
		hitsCounter++;
		
		if (mole.Lives > 1)
		{
			TaskQuestController.Instance.CheckTask(TaskType.WhackAWormHitWormsWithHelmet, 0, 1);
			
			Instantiate (FxHitBad, worm.transform.position+fxHitPositionOffset, FxHitBad.transform.rotation);
			SoundController.Instance.PlayOneShot(AudioClipHitBads[UnityEngine.Random.Range(0,AudioClipHitBads.Count)], SoundController.SoundLayer.Fx);
			worm.GetComponent<WormBad1AnimationController>().StopWormIdle();
			switch (UnityEngine.Random.Range(0, 3))
			{
			case 0:
				worm.GetComponent<WormBad1AnimationController>().StartWormHit1();
				break;
			case 1:
				worm.GetComponent<WormBad1AnimationController>().StartWormHit2();
				break;
			case 2:
				worm.GetComponent<WormBad1AnimationController>().StartWormHit3();
				break;
			}
			worm.GetComponentsInChildren<SkinnedMeshRenderer>()[0].enabled = false;
		}
		else
		{
			Instantiate (FxHitGoodWormExplosion, worm.transform.position+fxHitPositionOffset, FxHitGoodWormExplosion.transform.rotation);
			iTween.ScaleTo(worm, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "easetype", iTween.EaseType.easeInSine , "looptype", iTween.LoopType.none , "time", timeForTweening/2.0f));
		
			UnityEngine.Random.seed = DateTime.Now.Millisecond;
		
			// The loop also counts the current hole, because its Lives is decremented only at the
			// end of this method.
			bool allWormsTapped = true;
			for (int i = 0; i < mg2Holes.Length; i++)
			{
				if (mg2Holes[i] != null && mg2Holes[i].Lives > 0)
				{
					allWormsTapped = false;
				}
			}
		
			if (allWormsTapped)
			{
				correctChain++;
			}
		
			// A worm whose object name contains WormBad is worth 10 points, otherwise 5. With a
			// chain, points are multiplied: a good worm at chain 3 gives 15.
			int addingValue = (worm.name.Contains("WormBad"))?10: 5;

			int value = correctChain > 0? addingValue * correctChain : addingValue;
		
			if (!allWormsTapped && !IsInTutorialMode)
			{
				// Chains below 2 show a plain hit; longer chains also show the chain label.
				if (correctChain < 2) {
					MiniGameController.Instance.PlayHitAnimation(mole.transform.position, value, true);
				} else {
					MiniGameController.Instance.PlayHitAnimation(mole.transform.position, value, false);
				MinigameUiEffects.Instance.ShowPointChainAtWorldPoint(mole.transform.position, addingValue, correctChain, 0.05f, 0.4f, 1.5f, MinigameUiEffects.MinigameUiEffectColorStyle.HitLabel);
						if (correctChain == 4) {

							// Picks a cheer id from 1–4 that differs from the last one: a repeat
							// of 3 becomes 4%4 = 0, then 1, and a repeat of 4 becomes 1.
							int cheerId = UnityEngine.Random.Range(1, 5);
							
							if (cheerId == lastCheerId) {
								
								cheerId = (cheerId + 1) % 4;
								
								if (cheerId == 0) {
									cheerId = 1;
								}
								
							}
							
							lastCheerId = cheerId;
							if (Helpers.RollTwoFaceDiceWithChance(0.2f)) {
								MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Minigame.Motivation."+cheerId), 2, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
							}

						}
				}
			}
			
			
			SoundController.Instance.PlayOneShot(AudioClipDeaths[UnityEngine.Random.Range(0,AudioClipDeaths.Count)], SoundController.SoundLayer.Fx);
			SoundController.Instance.PlayOneShot(AudioClipsHitGoods[UnityEngine.Random.Range(0,AudioClipsHitGoods.Count)], SoundController.SoundLayer.Fx);
		}
		mole.Lives = mole.Lives - 1;	
	}
	
	/// <summary>
	/// Destroys the caught fly after its quick shrink via the oncomplete callback, awards 50 points
	/// at middlePosition and shows the bonus effect.
	/// </summary>
	public void HitFly()
	{
		Instantiate (CatchFlyFx, currentBonusFly.transform.position, FxHitGoodWormExplosion.transform.rotation);
		iTween.ScaleTo(currentBonusFly, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "easetype", iTween.EaseType.easeInSine , 
												   "looptype", iTween.LoopType.none , "time", timeForTweening/4.0f,
												   "oncompletetarget", gameObject, "oncomplete", "DestroyBonusFly"));
		MiniGameController.Instance.PlayHitAnimation(middlePosition, 50, true);
		NGUITools.AddChild(MiniGameGui.Instance.PointCounter.gameObject, TimeBonusFx);
		MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Bonus.ScoreBonus"), string.Empty, 0, 3, MinigameUiEffects.MinigameUiEffectColorStyle.GameMessage);
	}
	
	private void DestroyBonusFly()
	{
		if (currentBonusFly != null)
			Destroy(currentBonusFly);
	}
	
	/// <summary>
	/// Decides the round outcome. A clean round with every good worm tapped and hitsCounter equal
	/// to goodWormCounter levels up; a missed worm or too few hits counts a miss; a round with a
	/// miss simply restarts.
	/// </summary>
	private void CheckForMoreGoodWorms()
	{

		
		if (currentPlayState != PlayState.Tutorial) {
			if (testOfHitCounter && !hitMiss)
			{
			bool noHitHole = false;
			for (int i = 0; i < usedMolePositions.Count; i++) {
				if (mg2Holes[i].AddedWormInteger > 0 && !mg2Holes[i].Tapped) {
					noHitHole = true;
				}
			}
			if (noHitHole) {
				SoundController.Instance.PlayOneShot(AudioClipMissGoods[UnityEngine.Random.Range(0,AudioClipMissGoods.Count)], SoundController.SoundLayer.Fx);
				SoundController.Instance.PlayOneShot(AudioClipWormGone[UnityEngine.Random.Range(0,AudioClipWormGone.Count)], SoundController.SoundLayer.Fx);
				IncreaseMissCounter();
				PrepareForNewRound();
				return;
			} else {
				// For example, one good and one bad worm need 1 + 2 = 3 hits; after all three,
				// IncreaseHitCounter runs.
				if (goodWormCounter == hitsCounter) {
				IncreaseHitCounter();
				return;
				} else {
				IncreaseMissCounter();	
				PrepareForNewRound();
				return;
				}
			}
			
			
			}
			else if (hitMiss)
				
				PrepareForNewRound();
				
			else
			{
				PrepareForNewRound();
				
			}
		} else
			PrepareForNewRound();
		
	}
	
	private void PrepareForNewRound()
	{
		initNewRound = false;
		StartNewRound();
	}
	
	/// <summary>
	/// Reports combo tasks for the chain length, then resets the chain and starts the next round.
	/// </summary>
	private void IncreaseHitCounter()
	{
		if (correctChain >= 3) {
			TaskQuestController.Instance.CheckTask(TaskType.WhackAWormCombo3, 0, 1);
		} 
		
		if (correctChain >= 5) {
			TaskQuestController.Instance.CheckTask(TaskType.WhackAWormCombo5, 0, 1);
		} 
		
		if (correctChain >= 7){
			TaskQuestController.Instance.CheckTask(TaskType.WhackAWormCombo7, 0, 1);
		}
		correctChain = 0;
		// Every fifth cleared round raises Level: for example, the 5th gives Level 1 and adds a
		// fourth hole, and the 10th gives Level 2 with no new hole.
		if (++hitCounter % 5 == 0)
		{
			// increase Level by one.
			Level++;
			if (Level % 2 == 1) {
			AddMole(CurrentNumberOfMoles);
			}
			// From Level 5 on, each level-up shortens tapTimer by 0.05 s while the increment is
			// below 2.
			if (Level > 4 && tapTimeIncrement < 2.0f)
			{
				tapTimeIncrement += 0.05f;
			}
		}
		
		initNewRound = false;
		StartNewRound();
	}
	
	private List<GameObject> loadedWorms;
	
	/// <summary>
	/// Places the character 0.8 below the hole and records where it hides (StartPosition) and how
	/// high it rises (EndPosition); both depend on the character type.
	/// </summary>
	private void ShowCharacter(GameObject hole, GameObject frog, Character currentCharacter)
	{
		if (currentCharacter == Character.Hedgehog) {
			// The hedgehog is shifted slightly in x and grows from its tiny spawn scale to 0.7
			// over twice the tween time.
			frog.transform.position = new Vector3(hole.GetComponent<MG2_Hole>().Position.x - 0.03f, hole.GetComponent<MG2_Hole>().Position.y - 0.8f, hole.GetComponent<MG2_Hole>().Position.z);
			iTween.ScaleTo(frog, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 0.7f), "easetype", iTween.EaseType.easeOutElastic , "looptype", iTween.LoopType.none , "time", timeForTweening*2.0f));
		} else {
			frog.transform.position = new Vector3(hole.GetComponent<MG2_Hole>().Position.x, hole.GetComponent<MG2_Hole>().Position.y - 0.8f, hole.GetComponent<MG2_Hole>().Position.z);
		}
		switch (currentCharacter)
		{
		case Character.BadWorm:
			// The hidden resting height differs per type (0.15, 0.2 or 0.35 above spawn), and that
			// height is where Update's 0.1 threshold treats the character as gone.
			hole.GetComponent<MG2_Hole>().StartPosition = frog.transform.position + new Vector3(0,0.15f,0);
			break;
		case Character.GoodWorm:
			hole.GetComponent<MG2_Hole>().StartPosition = frog.transform.position + new Vector3(0,0.2f,0);
			break;
		case Character.Hedgehog:
			hole.GetComponent<MG2_Hole>().StartPosition = frog.transform.position + new Vector3(0,0.35f,0);
			break;
		}
		// A small random rise height keeps characters from peaking at exactly the same level; the
		// hedgehog rises slightly higher.
		if (currentCharacter == Character.Hedgehog) {
			hole.GetComponent<MG2_Hole>().EndPosition = frog.transform.position + new Vector3(0,UnityEngine.Random.Range(0.7f,0.75f),0);
		} else {
			hole.GetComponent<MG2_Hole>().EndPosition = frog.transform.position + new Vector3(0,UnityEngine.Random.Range(0.65f,0.7f),0);
		}
		
		if (frog.GetComponent<WormGood1AnimationController>())
		{
			frog.GetComponent<WormGood1AnimationController>().StartWormIdle();
			frog.GetComponentsInChildren<SkinnedMeshRenderer>()[0].enabled = true;
		}
		if (frog.GetComponent<WormBad1AnimationController>())
		{
			frog.GetComponent<WormBad1AnimationController>().StartWormIdle();
			frog.GetComponentsInChildren<SkinnedMeshRenderer>()[0].enabled = true;
			frog.GetComponentsInChildren<SkinnedMeshRenderer>()[1].enabled = true;
		}

		PlayMoleAppearsSound();
	}
	
	/// <summary>
	/// Destroys every character spawned since the last clear; holes keep their stale AddedWorm
	/// references until the next round resets them.
	/// </summary>
	private void HideWorms()
	{
		for (int i = 0; i < loadedWorms.Count; i++)
		{
			Destroy (loadedWorms[i]);
		}
		
		loadedWorms.Clear();
	}
	
	/// <summary>
	/// Restart sequence. It hides characters and shrinks existing holes staggered, moves the player
	/// aside on the first start, rebuilds three holes, resets scores and difficulty, and then
	/// starts the counter.
	/// </summary>
	private IEnumerator InitStartGame()
	{
		
		
		HideWorms();
		
		if (Moles.Count > 0)
		{
			for (int i = 0; i < Moles.Count; i++)
			{
				
				// Later holes shrink first: with 3 holes, hole 0 waits about 0.75 s and hole 2
				// about 0.25 s, and the total wait of 1.75 s covers them.
				StartCoroutine(HideMole(Moles[i], (Moles.Count - i)/4.0f - UnityEngine.Random.Range(0,0.1f)));
			}
			yield return new WaitForSeconds(Moles.Count/4.0f + 1.0f);
		}
		
		
		// The player is moved out of the play area only on the first start of a session; restarts
		// skip this.
		if (isFirstStart)
		{
			if (FirstThreeMinutesController.Instance.IsInTutorial()) {
				Crawler.Instance.CrawlToPoint(-2.5f, Enums.LockMode.Locked);
			} else 
			{
				yield return new WaitForSeconds(0.5f);
				Walker.Instance.JumpOutOfScene(1, true, -8.0f);
			}
			
			yield return new WaitForSeconds(1);
		}

		isFirstStart = false;
		
		
		PlaceStartMoles();

		yield return new WaitForSeconds(1);
		
		// Counters are reset after the board is rebuilt, so a restart begins at Level 0 with full
		// round time.
		MiniGameController.Instance.ResetGUI();
		hitCounter = 0;
		missCounter = 0;
		Level = 0;
		tapTimeIncrement = 0.0f;
		
		currentPlayState = PlayState.Init;
		
		waiting = true;
		
		InitGameAfterTutorial();
	}
	
	public override void StartGame()
	{
		if (isFirstStart)
		{
			InitValues();
		}

		StartCoroutine(InitStartGame());
	}

	int lastCheerId = 0;
	float showFingerIn = 0;
	int tutorialStep = 0;

	/// <summary>
	/// Pausing freezes the state and timer. Resuming resets waitingTime and tapTime, so the current
	/// round's timing restarts from the resume moment.
	/// </summary>
	public override void ResumeGame(bool resume, bool enablePausePanel = true)
	{
		if (!resume)
		{
			currentPlayState = PlayState.Pause;
			MiniGameController.Instance.ResumeTimer(false, false);
			if (IsInTutorialMode) {
				FingerAnimationController.Instance.RemoveFingerAnimation();
			}
		}
		else
		{
			if (IsInTutorialMode)
			{
				currentPlayState = PlayState.Tutorial;
			}
			else
			{
				currentPlayState = PlayState.Play;
			}
			waitingTime = Time.time;
			tapTime = Time.time;
			MiniGameController.Instance.ResumeTimer(true, false);			
		}
	}
	
	/// <summary>
	/// Once a game has started, the teardown is handed to Update's Exit state; before that, it
	/// exits immediately. Setting isFirstStart lets the next StartGame move the player again.
	/// </summary>
	public override void ExitMiniGame()
	{
		
		hitCounter = 0;
		missCounter = 0;
		tapTimeIncrement = 0.0f;
		
		if (!isFirstStart)
		{
			isFirstStart = true;
			HideWorms();
			this.exitAnimationIsRunning = false;
			currentPlayState = PlayState.Exit;
		}
		else
		{
			ExitMiniGameBeforeStart();
		}
		if (Moles.Count > 0)
		{
			for (int i = 0; i < Moles.Count; i++)
			{
				Destroy (Moles[i]);
			}
		}
	}
	
	/// <summary>
	/// Leaves without the exit animation, still reporting Level and resetting the session coins.
	/// </summary>
	private void ExitMiniGameBeforeStart()
	{
		MiniGameController.Instance.ResumeTimer(false, false);
		if (Moles.Count > 0)
		{
			for (int i = 0; i < Moles.Count; i++)
			{
				Destroy (Moles[i]);
			}
		}
		MiniGameController.Instance.ExitMinigame(Level);
		MiniGameController.Instance.SessionCoinCounter = 0;
		Level = 0;
		
	}
	
	public bool InitNewRound
	{
		get { return initNewRound; }
		set { initNewRound = value; }
	}
	
	public bool IsInTutorialMode
	{
		get { return isInTutorialMode; }
		set { isInTutorialMode = value; }
	}
	
	public override bool IsPause()
	{
		return currentPlayState == PlayState.Pause;		
	}

	public override bool IsPlay()
	{
		return currentPlayState == PlayState.Play;	
	}

	public override bool IsStop ()
	{
		return currentPlayState == PlayState.Stop;	
	}

}
