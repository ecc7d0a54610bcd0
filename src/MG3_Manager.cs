/*
 * Runs the clap-hands minigame as a state machine polled in Update. StartGame gathers scene
 * references and resets counters, and InitGame starts the shared minigame counter. While the state
 * is Play, each return of the avatar to its idle animation starts a round: SetNextRound picks a
 * clap pattern by Level, and ActivateCollider schedules Invoke calls that arm the tap triggers,
 * disarm them and judge the round. The MG3_TapTrigger objects report taps through BubbleHit and
 * BubbleMissed, which set the miss flag and hit count that CheckHitIfTwoBubbles reads. Every tenth
 * hit speeds play up, and the third miss stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MG3_Manager : MiniGameManager
{
    /// <summary>
    /// Update acts only on Play and Exit; InitTimer, Pause, Miss and Stop leave each frame idle, so
    /// rounds resume only once something sets Play, such as StartNewRound, ResumeGame or the end of
    /// the tutorial.
    /// </summary>
    public enum PlayState
    {
        InitTimer,
        Play,
        Pause,
        Miss,
        Stop,
        Exit
    }

    /// <summary>
    /// Set in Awake; MG3_TapTrigger reads it in OnEnable to reach this manager.
    /// </summary>
    public static MG3_Manager Instance;

    private MG3_TapTrigger tapTriggerLeft;
    private MG3_TapTrigger tapTriggerRight;
    /// <summary>
    /// Vertical offsets added to the base heights in MG3_TapTrigger.ActivateTrigger; the bottom
    /// ones are passed negated. SetColliderPositionOffsetDependingOnEvolution fills them in.
    /// </summary>
    private float colliderPositionOffsetLeftTop;
    private float colliderPositionOffsetLeftBottom;
    private float colliderPositionOffsetRightTop;
    private float colliderPositionOffsetRightBottom;
    private float colliderPositionOffsetCenter;

	public List<string> AudioClipClaps;
	private SoundController soundController;

    // AnimatorController
    private Animator avatar;
    /// <summary>
    /// The avatar speed is timeFactor + animFactor, and animFactor is also subtracted from
    /// animationLength in every scheduled delay, so a faster clap gets a shorter window. Example:
    /// with animFactor 0.08 the speed is 1.08 and the round is judged 1.3 - 0.08 - 0.1 = 1.12 s
    /// after it starts.
    /// </summary>
    private float timeFactor = 1f;
    private float animFactor = 0f;
    private float animationLength = 1.3f;
    /// <summary>
    /// timeForSaveLoad is the start time of the current round; saveActiveTime is how far into the
    /// round a pause came, and ResumeGame subtracts it from the rescheduled delays.
    /// </summary>
    private float timeForSaveLoad;
    private float saveActiveTime;

    private int animationType;
    
    /// <summary>
    /// Stays true until the first SetColliderParams call; while it is true, IncreaseMissCounter
    /// ignores misses.
    /// </summary>
    private bool initGame = true;
    private bool miss = false;
    /// <summary>
    /// twoBubbles is set by the patterns with two targets, and twoBubblesHit counts this round's
    /// hits; Update clears both before each new round.
    /// </summary>
    private bool twoBubbles = false;
    private int twoBubblesHit = 0;  
    private int hitCounter = 0;
    private int missCounter = 0;
    /// <summary>
    /// Running sum of points since the last miss; IncreaseMissCounter and the resets set it back to
    /// 0.
    /// </summary>
    private int pointsHitWithinOneLife = 0;

    public GameObject TimeBonusFx;
    public GameObject CatchFlyFx;

    /// <summary>
    /// bonusFly is the prefab loaded in Awake; currentBonusFly is the latest copy spawned from it,
    /// which HitFly acts on.
    /// </summary>
    private GameObject bonusFly;
    private GameObject currentBonusFly;
    private bool isBonusFlyShown;

	private GameObject UICamera;

    public PlayState CurrentPlayState;
	public TapState CurrentTapState;

	/// <summary>
	/// Pattern of the previous round, checked at level 3 so that NoHands is never chosen twice in a
	/// row.
	/// </summary>
	private TapState lastTapState;

	/// <summary>
	/// Names which tap zones a round arms. NoHands arms both center zones, but MG3_TapTrigger
	/// counts any tap during NoHands as a miss.
	/// </summary>
	public enum TapState
	{
		CenterRight,
		CenterLeft,
		CenterLeftCenterRight,
		TopLeftBottomRight,
		TopRightBottomLeft,
        NoHands
	}

    /// <summary>
    /// False while the stored high score is below 200, until the first tap ends the tutorial; until
    /// then no round judgement is scheduled.
    /// </summary>
    private bool tutorialFinished = false;

    // Use this for initialization
    private void Awake()
    {
        Instance = this;

        // Loaded once here; SetBonusFly spawns copies of it.
        bonusFly = Resources.Load("Prefabs/MiniGames/ClapHands/ClapHands_BonusFly") as GameObject;
    }
    
    // Update is called once per frame
    private void Update()
    {
        switch(CurrentPlayState)
        {
            case PlayState.InitTimer:
                
                break;

            case PlayState.Play:
                // Rounds are paced by the animator: a new one begins only when layer 0 is in the
                // clap idle state and not blending, so a pattern is never chosen in the middle of
                // a clap.
                if (AnimatorController.Instance.AnimatorInState(AnimatorStates.ClapHandsIdleState, 0) && !this.avatar.IsInTransition(0))
                {
                    // Per-round judging state is cleared before the next pattern sets it again.
                    this.miss = false;
                    this.twoBubbles = false;
                    this.twoBubblesHit = 0;

                    this.avatar.speed = this.timeFactor + this.animFactor;
                    // Marks the round start so that a pause can measure how much of the round
                    // already ran.
                    this.timeForSaveLoad = Time.time;

                    this.SetNextRound();
                }
                break;

            case PlayState.Miss:
                break;

            case PlayState.Stop:
                break;

            case PlayState.Exit:
                // Exit is handled once, then the state moves to the idle InitTimer state.
                // ResetAllSettings must stay repeatable.
                this.ResetAllSettings();
                MiniGameController.Instance.ResumeTimer(false, false);
                this.CurrentPlayState = PlayState.InitTimer;
                break;
        }
    }

    public void InitGame()
    {
        this.CurrentPlayState = PlayState.InitTimer;
        this.lastTapState = TapState.CenterLeftCenterRight;

        // Players whose stored high score is below 200 get the tutorial, and the counter starts 3
        // s later instead of at once.
        if (HighScoreController.Instance.GetHighScore(MiniGame.ClapHands) < 200)
        {
            this.tutorialFinished = false;

            this.Invoke("StartCounter", 3f);
        }
        else
        {
            this.tutorialFinished = true;
            this.StartCounter();
        }
    }

    private void StartCounter()
    {
        MiniGameController.Instance.StartMiniGameCounter();
    }

    private void SetNextRound()
    {
        // Random.Range with ints excludes the upper bound. Level 0 offers only the two single-hand
        // patterns at 50/50 each, with finger hints during the tutorial, and spawns no bonus fly;
        // higher levels add both-center, then the diagonals, then NoHands.
        switch(this.Level)
        {
            case 0:
                if (Random.Range(0, 2) == 0)
                {
                    if (!this.tutorialFinished)
                    {
                        this.StartCoroutine(this.Tutorial_ShowLeftAnimationAndStartFingerAnimation());
                        this.Invoke("ShowLeftFinger", 0.2f);
                    }
                    this.SetClapHandsCenterRight();
                }
                else
                {
                    if (!this.tutorialFinished)
                    {
                        this.StartCoroutine(this.Tutorial_ShowRightAnimationAndStartFingerAnimation());
                        this.Invoke("ShowRightFinger", 0.2f);
                    }
                    this.SetClapHandsCenterLeft();
                }
                break;

            case 1:
                this.animationType = Random.Range(0, 3);
                switch (this.animationType)
                {
                    case 0:
                        this.SetClapHandsCenterRight();
                        break;

                    case 1:
                        this.SetClapHandsCenterLeft();
                        break;

                    case 2:
                        this.SetClapHandsCenterLeftCenterRight();
                        break;
                }
                this.SetBonusFly();
                break;

            case 2:
                this.animationType = Random.Range(0, 5);
                switch (this.animationType)
                {
                    case 0:
                        this.SetClapHandsCenterRight();
                        break;

                    case 1:
                        this.SetClapHandsCenterLeft();
                        break;

                    case 2:
                        this.SetClapHandsCenterLeftCenterRight();
                        break;

                    case 3:
                        this.SetClapHandsTopRightBottomLeft();
                        break;

                    case 4:
                        this.SetClapHandsTopLeftBottomRight();
                        break;
                }
                              
                this.SetBonusFly();
                break;

            case 3:
                // Nine rolls weight the level 3 patterns: each single hand 1/9, both center 2/9,
                // each diagonal 2/9, NoHands 1/9.
                this.animationType = Random.Range(0, 9);
                switch (this.animationType)
                {
                    case 0:
                        this.SetClapHandsCenterRight();
                        break;

                    case 1:
                        this.SetClapHandsCenterLeft();
                        break;

                    case 2:
                    case 3:
                        this.SetClapHandsCenterLeftCenterRight();
                        break;

                    case 4:
                    case 5: 
                        this.SetClapHandsTopRightBottomLeft();
                        break;

                    case 6:
                    case 7:
                        this.SetClapHandsTopLeftBottomRight();
                        break;

                    case 8:
                        // A second NoHands in a row is replaced by both center, which then has a
                        // 3/9 chance.
                        if (this.lastTapState != TapState.NoHands)
                        {
                            this.SetClapHandsNoHands();
                        }
                        else
                        {
                            this.SetClapHandsCenterLeftCenterRight();
                        }
                        break;
                }

                this.SetBonusFly();
                break;
        }

        // Must come after the pattern is chosen so the next level 3 round compares against this
        // one.
        this.lastTapState = this.CurrentTapState;

        // Arms the triggers and schedules the end of the window for the pattern just set.
        this.ActivateCollider();
    }

    /// <summary>
    /// Each SetClapHands method starts the avatar animation and records CurrentTapState, which
    /// SetColliderParams and IncreaseHitCounter read later in the round.
    /// </summary>
    private void SetClapHandsCenterRight()
    {
        AnimationController.Instance.ClapHandsLeft();
        this.CurrentTapState = TapState.CenterRight;
    }

    private void SetClapHandsCenterLeft()
    {
        AnimationController.Instance.ClapHandsRight();
        this.CurrentTapState = TapState.CenterLeft;
    }

    /// <summary>
    /// Two-target patterns set twoBubbles, so CheckHitIfTwoBubbles requires exactly two hits.
    /// </summary>
    private void SetClapHandsCenterLeftCenterRight()
    {
        this.twoBubbles = true;
        AnimationController.Instance.ClapHandsBoth();
        this.CurrentTapState = TapState.CenterLeftCenterRight;
    }

    private void SetClapHandsTopLeftBottomRight()
    {
        this.twoBubbles = true;
        AnimationController.Instance.ClapHandsDiagonal02();
        this.CurrentTapState = TapState.TopLeftBottomRight;
    }

    private void SetClapHandsTopRightBottomLeft()
    {
        this.twoBubbles = true;
        AnimationController.Instance.ClapHandsDiagonal01();
        this.CurrentTapState = TapState.TopRightBottomLeft;
    }

    /// <summary>
    /// NoHands keeps twoBubbles false; CheckHitIfTwoBubbles accepts zero hits for it.
    /// </summary>
    private void SetClapHandsNoHands()
    {
        AnimationController.Instance.ClapNoHands();
        this.CurrentTapState = TapState.NoHands;
    }

    /// <summary>
    /// A fly appears with a 1-in-15 chance per round, and only when none exists or the existing one
    /// has stopped flying.
    /// </summary>
    private void SetBonusFly()
    {
        if (Random.Range(0, 15) == 0)
        {
            if (this.currentBonusFly == null || !this.currentBonusFly.GetComponent<ClapHands_BonusFly>().Flying)
            {
                // Evolution indices 1, 2 and 4 spawn at height 1.3 and index 3 at 1.6; any other
                // index spawns no fly.
                switch (LevelController.Instance.GetEvolutionStateIndex())
                {
                    case 1:
                    case 4:
                        this.currentBonusFly = Instantiate(this.bonusFly, new Vector3(-2f, 1.3f, -4.5f), Quaternion.identity) as GameObject;
                        break;

                    case 2:
                        this.currentBonusFly = Instantiate(this.bonusFly, new Vector3(-2f, 1.3f, -4.5f), Quaternion.identity) as GameObject;
                        break;

                    case 3:
                        this.currentBonusFly = Instantiate(this.bonusFly, new Vector3(-2f, 1.6f, -4.5f), Quaternion.identity) as GameObject;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Timeline of one round: the zones are armed 0.2 s in, and disarmed at animationLength -
    /// animFactor - 0.1; with animFactor 0 that is 1.2 s.
    /// </summary>
    private void ActivateCollider()
    {
        this.Invoke("SetColliderParams", 0.2f);
        this.Invoke("ResetColliderParams", this.animationLength - this.animFactor - 0.1f);

        if (this.tutorialFinished)
        {
            // Cancelling first leaves at most one pending judgement, so a check left over from an
            // earlier round cannot fire as well.
            this.CancelInvoke("CheckHitIfTwoBubbles");
            this.Invoke("CheckHitIfTwoBubbles", this.animationLength - this.animFactor - 0.1f);
        }

		// Needs at least one clip name: Random.Range(0, 0) returns 0, which is out of range for an
		// empty list.
		this.soundController.PlayOneShot(this.AudioClipClaps[Random.Range(0, this.AudioClipClaps.Count)]);
    }

    /// <summary>
    /// Each pattern arms the matching zones: left, right or both at center height, or one zone top
    /// and the other bottom for the diagonals.
    /// </summary>
    private void SetColliderParams()
    {
        // From the first armed round on, misses count.
        this.initGame = false;

        // Clearing both zones first means a single-hand pattern leaves the other side inactive, so
        // a tap there reports a miss.
        this.DeactivateCollider();

        switch (this.CurrentTapState)
        {
            case MG3_Manager.TapState.CenterLeft:
                this.tapTriggerLeft.ActivateTrigger(MG3_TapTrigger.TapPosition.Center, this.colliderPositionOffsetCenter, true);
                break;

            case MG3_Manager.TapState.CenterRight:
                this.tapTriggerRight.ActivateTrigger(MG3_TapTrigger.TapPosition.Center, this.colliderPositionOffsetCenter, true);
                break;

            case MG3_Manager.TapState.CenterLeftCenterRight:
                this.tapTriggerLeft.ActivateTrigger(MG3_TapTrigger.TapPosition.Center, this.colliderPositionOffsetCenter, true);
                this.tapTriggerRight.ActivateTrigger(MG3_TapTrigger.TapPosition.Center, this.colliderPositionOffsetCenter, true);
                break;

            case MG3_Manager.TapState.TopLeftBottomRight:
                this.tapTriggerLeft.ActivateTrigger(MG3_TapTrigger.TapPosition.Top, this.colliderPositionOffsetLeftTop, true);
                // Bottom offsets are negated: the Knirbs value of -15 becomes +15, placing the
                // zone at -205 + 15 = -190.
                this.tapTriggerRight.ActivateTrigger(MG3_TapTrigger.TapPosition.Bottom, -this.colliderPositionOffsetRightBottom, true);
                break;

            case MG3_Manager.TapState.TopRightBottomLeft:
                this.tapTriggerLeft.ActivateTrigger(MG3_TapTrigger.TapPosition.Bottom, -this.colliderPositionOffsetLeftBottom, true);
                this.tapTriggerRight.ActivateTrigger(MG3_TapTrigger.TapPosition.Top, this.colliderPositionOffsetRightTop, true);
                break;
                
            // Any tap during NoHands counts as a miss in MG3_TapTrigger, so arming here only
            // resets the zones' Hit flags.
            case MG3_Manager.TapState.NoHands:
                this.tapTriggerLeft.ActivateTrigger(MG3_TapTrigger.TapPosition.Center, this.colliderPositionOffsetCenter, true);
                this.tapTriggerRight.ActivateTrigger(MG3_TapTrigger.TapPosition.Center, this.colliderPositionOffsetCenter, true);
                break;
        }
    }

    /// <summary>
    /// Tutorial offsets take precedence over evolution. An evolution not listed in the switch keeps
    /// the previous offsets. Example: Adult sets the center offset to 25, so center zones sit at
    /// -150 + 25 = -125.
    /// </summary>
    private void SetColliderPositionOffsetDependingOnEvolution()
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            this.colliderPositionOffsetCenter      = -45f;
            this.colliderPositionOffsetLeftTop     = -25f;
            this.colliderPositionOffsetLeftBottom  =  50f;
            this.colliderPositionOffsetRightTop    = -25f;
            this.colliderPositionOffsetRightBottom =  50f;
        }
        else
        {
            switch (LevelController.Instance.GetEvolutionState())
            {
                case Evolution.Baby:
                case Evolution.Dragon:
                    this.colliderPositionOffsetCenter      =  -5f;
                    this.colliderPositionOffsetLeftTop     =   0f;
                    this.colliderPositionOffsetLeftBottom  =   0f;
                    this.colliderPositionOffsetRightTop    =   0f;
                    this.colliderPositionOffsetRightBottom =   0f;
                    break;

                case Evolution.Knirbs:
                    this.colliderPositionOffsetCenter      =  15f;
                    this.colliderPositionOffsetLeftTop     =  20f;
                    this.colliderPositionOffsetLeftBottom  = -15f;
                    this.colliderPositionOffsetRightTop    =  20f;
                    this.colliderPositionOffsetRightBottom = -15f;
                    break;

                case Evolution.Adult:
                    this.colliderPositionOffsetCenter      =  25f;
                    this.colliderPositionOffsetLeftTop     =  30f;
                    this.colliderPositionOffsetLeftBottom  = -20f;
                    this.colliderPositionOffsetRightTop    =  30f;
                    this.colliderPositionOffsetRightBottom = -20f;
                    break;
            }

        }

    }

    private void DeactivateCollider()
    {
        this.tapTriggerLeft.DeactivateTrigger();
        this.tapTriggerRight.DeactivateTrigger();
    }

    /// <summary>
    /// Moves both zones back to center and marks them inactive with Hit cleared, so a late tap in
    /// this round reports a miss.
    /// </summary>
    private void ResetColliderParams()
    {
        this.tapTriggerLeft.ActivateTrigger(MG3_TapTrigger.TapPosition.Center, this.colliderPositionOffsetCenter, false);
        this.tapTriggerRight.ActivateTrigger(MG3_TapTrigger.TapPosition.Center, this.colliderPositionOffsetCenter, false);
    }

    /// <summary>
    /// The scene lookups come first because the round methods reached after InitGame use these
    /// fields.
    /// </summary>
    public override void StartGame()
    {
        AnimationController.Instance.PlayClapHands(true);

        AnimationController.Instance.LockFrog();

        this.soundController = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundController>();

        this.tapTriggerLeft  = MinigameClapHandsGUI.Instance.TapColliderLeft.GetComponent<MG3_TapTrigger>();
        this.tapTriggerRight = MinigameClapHandsGUI.Instance.TapColliderRight.GetComponent<MG3_TapTrigger>();

        this.InitValues();

        this.InitGame();
    }

    /// <summary>
    /// Restores a fresh game: speed 1, Level 0, no speed bonus and zero counters, and offsets
    /// chosen for the current evolution.
    /// </summary>
    private void InitValues()
    {
        this.initGame = true;

        // Animator-Controller
        this.avatar = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
        this.avatar.speed = 1f;

        this.UICamera = GameObject.FindGameObjectWithTag("GUI Camera");
        // Multi-touch lets both hand zones be tapped at the same time; ResetAllSettings turns it
        // off again.
        this.UICamera.GetComponentInChildren<UICamera>().allowMultiTouch = true;

		MiniGameController.Instance.ResetGUI ();

        MinigameClapHandsGUI.Instance.ActivateTapTrigger(true);

        this.SetColliderPositionOffsetDependingOnEvolution();

        this.twoBubbles = false;
        this.twoBubblesHit = 0;
        this.hitCounter = 0;
        this.missCounter = 0;
        this.Level = 0;
        this.animFactor = 0f;

        this.pointsHitWithinOneLife = 0;        
    }

    /// <summary>
    /// Clears the previous hint, waits 0.3 s, then projects the head bone into viewport space and
    /// scales each axis by the screen size times the UIHelper factor, shifting the horizontal
    /// factor by +230 here and by -230 in the right-hand version.
    /// </summary>
    private IEnumerator Tutorial_ShowLeftAnimationAndStartFingerAnimation()
    {
        FingerAnimationController.Instance.DeleteMinigameCycleInstance();

        yield return new WaitForSeconds(0.3f);

        Vector3 pos1 = Camera.main.WorldToViewportPoint(GameObject.Find("head_bone").transform.position);

        pos1.x *= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width) + 230f;
        pos1.y *= (UIHelper.Instance.GetHeightOffsetFactor() * Screen.height) - 120f;

        pos1.z = 0f;
        FingerAnimationController.Instance.ShowCycleAnimationForMinigame(pos1);

        yield return new WaitForSeconds(0.2f);
    }

    private IEnumerator Tutorial_ShowRightAnimationAndStartFingerAnimation()
    {
        FingerAnimationController.Instance.DeleteMinigameCycleInstance();

        yield return new WaitForSeconds(0.3f);

        Vector3 pos1 = Camera.main.WorldToViewportPoint(GameObject.Find("head_bone").transform.position);

        pos1.x *= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width) - 230f;
        pos1.y *= (UIHelper.Instance.GetHeightOffsetFactor() * Screen.height) - 120f;

        pos1.z = 0f;
        FingerAnimationController.Instance.ShowCycleAnimationForMinigame(pos1);

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Arms the zones for the current pattern at once and disarms them after 1.5 s.
    /// </summary>
    private void ActivateTutorialCollider(int direction)
    {
        this.SetColliderParams();
        this.Invoke("ResetColliderParams", 1.5f);
    }

    /// <summary>
    /// Setting Play lets Update start rounds on the next idle frame.
    /// </summary>
    public void Tutorial_FinishFingerAnimationAndStartGame()
    {
        this.CurrentPlayState = PlayState.Play;
    }

    private void ShowLeftFinger()
    {
        Vector3 pos1 = Camera.main.WorldToViewportPoint(GameObject.Find("head_bone").transform.position);

        pos1.x *= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width) + 300f;
        pos1.y *= (UIHelper.Instance.GetHeightOffsetFactor() * Screen.height) - 180f;

        pos1.z = -1f;
        FingerAnimationController.Instance.ShowFingerAnimationForMinigame(0, pos1);
    }

    private void ShowRightFinger()
    {
        Vector3 pos1 = Camera.main.WorldToViewportPoint(GameObject.Find("head_bone").transform.position);

        pos1.x *= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width) - 180f;
        pos1.y *= (UIHelper.Instance.GetHeightOffsetFactor() * Screen.height) - 180f;

        pos1.z = -1f;
        FingerAnimationController.Instance.ShowFingerAnimationForMinigame(0, pos1);
    }

    /// <summary>
    /// The first tap of the tutorial, hit or miss, ends it; rounds are judged from then on.
    /// </summary>
    private void FinishTutorial()
    {
        this.tutorialFinished = true;
        this.Tutorial_FinishFingerAnimationAndStartGame();
    }

    /// <summary>
    /// Once the tutorial is finished, both remaining branches only set the miss flag, so several
    /// misses in one round still count as one when CheckHitIfTwoBubbles runs. Before that, a miss
    /// just ends the tutorial.
    /// </summary>
    public void BubbleMissed()
    {
        if (!FirstThreeMinutesController.Instance.IsInTutorial() && this.tutorialFinished)
        {
            if (!this.miss)
            {
                this.miss = true;
            }
        }
        else if (!this.tutorialFinished)
        {
            this.FinishTutorial();
        }
        else
        {
            this.miss = true;
        }
    }

    /// <summary>
    /// During the tutorial a tap scores nothing and only ends it; afterwards each hit is counted
    /// and scored. The clap sound plays in both cases.
    /// </summary>
    public void BubbleHit(Vector3 hitPosition)
    {
        if (!FirstThreeMinutesController.Instance.IsInTutorial() && this.tutorialFinished)
        {
            this.twoBubblesHit++;
            this.IncreaseHitCounter(hitPosition);
        }
        else if (!this.tutorialFinished)
        {
            this.FinishTutorial();
        }
        else
        {
            this.twoBubblesHit++;
            this.IncreaseHitCounter(hitPosition);
        }

		this.soundController.PlayOneShot(this.AudioClipClaps[Random.Range(0, this.AudioClipClaps.Count)]);
    }

    /// <summary>
    /// Judges the round just ended, adding at most one miss. A reported miss always counts.
    /// Two-target patterns need exactly 2 hits, so 1 of 2 is a miss. Other patterns need exactly 1
    /// hit, except NoHands, which passes with 0.
    /// </summary>
    private void CheckHitIfTwoBubbles()
    {
        if (this.miss)
        {
            this.IncreaseMissCounter();
        }
        else if (this.twoBubbles)
        {
            if (this.twoBubblesHit != 2)
            {
                this.IncreaseMissCounter();
            }
        }
        else
        {
            if (this.twoBubblesHit != 1 && !(this.twoBubblesHit == 0 && this.CurrentTapState == TapState.NoHands))
            {
                this.IncreaseMissCounter();
            }
        }
    }

    /// <summary>
    /// Any miss breaks the points streak. The third miss sets Stop, so Update starts no more
    /// rounds, and StopMiniGame runs 1.5 s later.
    /// </summary>
    private void IncreaseMissCounter()
    {
        if(!this.initGame)
        {
            this.pointsHitWithinOneLife = 0;

            this.missCounter++;
            MiniGameController.Instance.PlayMissAnimation(missCounter);

            if (this.missCounter >= 3)
            {
                this.CurrentPlayState = PlayState.Stop;
                this.Invoke("StopMiniGame", 1.5f);
            }
        }
    }

    /// <summary>
    /// If SecondChance ran within those 1.5 s, missCounter is back at 0 and the avatar speed is
    /// left alone.
    /// </summary>
    private void StopMiniGame()
    {
        if (this.missCounter == 3)
        {
            this.avatar.speed = 1f;
        }
    }
         
    /// <summary>
    /// Points per hit: 20 for a single center hand, 15 for each hand of both-center, 25 for each
    /// diagonal hand; a NoHands hit leaves points at 0.
    /// </summary>
    private void IncreaseHitCounter(Vector3 hitPosition)
    {
        int points = 0;
        
        switch (this.CurrentTapState)
        {
            case MG3_Manager.TapState.CenterLeft:
                points = 20;
                this.pointsHitWithinOneLife += points;
                TaskQuestController.Instance.CheckTask(TaskType.ClapHandsClapLeft);
                break;

            case MG3_Manager.TapState.CenterRight:
                points = 20;
                this.pointsHitWithinOneLife += points;
                TaskQuestController.Instance.CheckTask(TaskType.ClapHandsClapRight);

                break;

            case MG3_Manager.TapState.CenterLeftCenterRight:
                points = 15;
                this.pointsHitWithinOneLife += points;
                TaskQuestController.Instance.CheckTask(TaskType.ClapHandsClapCenter);

                break;

            case MG3_Manager.TapState.TopLeftBottomRight:
                points = 25;
                this.pointsHitWithinOneLife += points;

                break;

            case MG3_Manager.TapState.TopRightBottomLeft:
                points = 25;
                this.pointsHitWithinOneLife += points;

                break;
        }

        // The score popup is nudged 0.2 toward the middle, away from the side where the hit
        // landed.
        if (hitPosition.x > 0f)
        {
            MiniGameController.Instance.PlayHitAnimation(hitPosition, points, true, 1.5f, new Vector3(-0.2f, 0f, 0f));
        }
        else
        {
            MiniGameController.Instance.PlayHitAnimation(hitPosition, points, true, 1.5f, new Vector3(0.2f, 0f, 0f));
        }

        // hitCounter is incremented inside the test, so the 10th, 20th and later hits trigger it.
        if ((this.hitCounter += 1) % 10 == 0)
        {
            // animFactor rises by 0.04 while it is at most 0.7, so it stops near 0.72 after 180
            // hits; the judgement then comes 1.3 - 0.72 - 0.1 = 0.48 s into a round. Level stops
            // at 3 after 30 hits.
            if (this.animFactor <= 0.7f)
            {
                this.animFactor += 0.04f;
            }

            if (this.Level < 3)
            {
                this.Level++;
            }
        }
    }

    /// <summary>
    /// Requires a spawned fly. The fly shrinks over 0.2 s, then iTween calls DestroyBonusFly on
    /// this object, while a 100-point hit, a time bonus effect and a message bar are shown.
    /// </summary>
    public void HitFly()
    {
        Instantiate(this.CatchFlyFx, this.currentBonusFly.transform.position, this.currentBonusFly.transform.rotation);

        iTween.ScaleTo(this.currentBonusFly, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "easetype", iTween.EaseType.easeInOutCubic, "looptype", iTween.LoopType.none, "time", 0.2f, "oncompletetarget", this.gameObject, "oncomplete", "DestroyBonusFly"));

        MiniGameController.Instance.PlayHitAnimation(this.currentBonusFly.transform.position, 100, true, 1.5f);
        NGUITools.AddChild(MiniGameGui.Instance.PointCounter.gameObject, this.TimeBonusFx);        
        MinigameUiEffects.Instance.ShowMessageBar(Localization.Get("Bonus.ScoreBonus"), 2.5f, MinigameUiEffects.MinigameUiEffectColorStyle.HitLabel);
    }

    /// <summary>
    /// The fly may already be gone by the time the tween completes.
    /// </summary>
    private void DestroyBonusFly()
    {
        if (this.currentBonusFly != null)
        {
            Destroy(this.currentBonusFly);
        }
    }

    /// <summary>
    /// Clears the misses and any pending judgement, then waits in Pause until ResumeGame or
    /// StartNewRound sets Play.
    /// </summary>
    public override void SecondChance()
    {
        this.missCounter = 0;

        this.CancelInvoke("CheckHitIfTwoBubbles");

        this.CurrentPlayState = PlayState.Pause;
    }

    public override void PrepareForGameOverScreen()
    {
    }

    /// <summary>
    /// Pausing freezes the avatar and cancels the pending disarm and judgement; resuming
    /// reschedules them from the time the round had left. Example: with animFactor 0 and a pause
    /// 0.5 s into the round, the disarm runs 1.3 - 0.2 - 0.5 = 0.6 s and the judgement 1.3 - 0.5 =
    /// 0.8 s after resume.
    /// </summary>
    public override void ResumeGame(bool resume, bool enablePausePanel = true)
    {
        if (!resume)
        {
            this.CurrentPlayState = PlayState.Pause;

            if (enablePausePanel)
            {
                // Elapsed time is saved only if the avatar is not already frozen at speed 0.
                // Otherwise the previous saveActiveTime is kept.
                if (this.avatar.speed != 0f)
                {
                    this.saveActiveTime = Time.time - this.timeForSaveLoad;
                }
            }
            else
            {
                this.saveActiveTime = Time.time - this.timeForSaveLoad;
            }

            this.avatar.speed = 0f;

            this.CancelInvoke("ResetColliderParams");
            this.CancelInvoke("CheckHitIfTwoBubbles");

            MiniGameController.Instance.ResumeTimer(false, false);
        }
        else
        {
            this.CurrentPlayState = PlayState.Play;
            this.avatar.speed = this.timeFactor + this.animFactor;

            this.CancelInvoke("ResetColliderParams");
            this.Invoke("ResetColliderParams", this.animationLength - this.animFactor - 0.2f - saveActiveTime);

            this.CancelInvoke("CheckHitIfTwoBubbles");
            if (this.tutorialFinished)
            {
                this.Invoke("CheckHitIfTwoBubbles", this.animationLength - this.animFactor - saveActiveTime);
            }

            MiniGameController.Instance.ResumeTimer(true, false);
        }
    }

    /// <summary>
    /// Only flags the exit; Update runs the teardown on its next frame.
    /// </summary>
    public override void ExitMiniGame()
    {
        this.CurrentPlayState = PlayState.Exit;
    }

    private void ResetAllSettings()
    {
        this.avatar.speed = 1f;

        AnimationController.Instance.PlayClapHands(false);

        this.twoBubbles = false;
        this.twoBubblesHit = 0;
        this.hitCounter = 0;
        this.missCounter = 0;

        MinigameClapHandsGUI.Instance.ActivateTapTrigger(false);


        this.UICamera.GetComponentInChildren<UICamera>().allowMultiTouch = false;

        // Level is reported before it is zeroed below.
        MiniGameController.Instance.ExitMinigame(this.Level);
        MiniGameController.Instance.SessionCoinCounter = 0;

        this.Level = 0;

        this.pointsHitWithinOneLife = 0;
    }

    public override bool IsPause()
    {
        return (this.CurrentPlayState == PlayState.Pause);
    }

    public override bool IsPlay()
    {
        return (this.CurrentPlayState == PlayState.Play);
    }

    public override bool IsStop()
    {
        return (this.CurrentPlayState == PlayState.Stop);
    }

    /// <summary>
    /// Setting Play is enough; Update starts the round once the avatar is idle and not blending.
    /// </summary>
    public override void StartNewRound()
    {
        this.CurrentPlayState = PlayState.Play;
        if(this.avatar.IsInTransition(0))
        {
            DebugController.Log("asdsad");
        }
    }
}
