/*
 * Plays the frog's animations and decides when the frog may start one or be touched. Each frame,
 * Update polls the animator's base-layer state, ends a timed animation whose end time has passed,
 * and reactivates a locked frog once it is back at idle. It then plays a pending greeting and
 * advances lifting, falling, upright correction and the behaviour-animation queue. Every tracked
 * animation starts in StartAnimation, which records currentSettings, currentAnimation, the end
 * time and a busy flag that belongs to the animation, and ends in EndAnimation, which clears them
 * again. Other scripts fill the needs-driven queue through UpdateAnimationPrioQueue and lock,
 * unlock or pose the frog through the public methods, while listeners hear about annoyance,
 * calming down, state changes, idle entry and touches through the static events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Decides what the frog plays and whether it may be touched. It keeps the animation settings of
/// all frog animations (set in the inspector), plays single animations and the behaviour animations
/// that the player's needs ask for (in priority order, spaced out in time), and keeps the frog's
/// state for the other scripts: locked or reactivated, busy, lifted, falling, mouth open, playing
/// mini games, in a static photo pose. It sits on the CharacterController next to
/// AnimatorController and drives the Animator of FrogIk through its parameters; animations whose
/// state lies in the base layer are cross-faded to directly, as LipSync does.
/// Instance is set in Awake.
/// </summary>
public class AnimationController : MonoBehaviour
{
	/// <summary>
	/// Raised by Land after a fall that began higher than AnnoyingFallHeight; OnCalmDown follows
	/// CalmDownTime seconds later.
	/// </summary>
	public delegate void AnnoyanceAction();
	public static event AnnoyanceAction OnAnnoyance;

	/// <summary>
	/// Raised from CalmDown, which Land schedules with Invoke; another annoying fall cancels the
	/// pending call and restarts the wait.
	/// </summary>
	public delegate void CalmDownAction();
	public static event CalmDownAction OnCalmDown;

	/// <summary>
	/// Raised by PollAnimatorState at most once per frame, whenever the base layer's state hash
	/// differs from the one seen on the frame before.
	/// </summary>
	public delegate void AnimatorStateChangedAction();
	public static event AnimatorStateChangedAction OnAnimatorStateChanged;

	/// <summary>
	/// Raised only when the base layer enters AnimatorStates.IdleState, after any animation tracked
	/// by a base-layer state has been ended.
	/// </summary>
	public delegate void IdleStateEnteredAction();
	public static event IdleStateEnteredAction OnIdleStateEntered;

	/// <summary>
	/// Raised from Update on a left mouse press that FrogInputHandler reports as hitting the frog.
	/// </summary>
	public delegate void TouchedFrogAction();
	public static event TouchedFrogAction OnTouchedFrog;

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other scripts reach.
	/// </summary>
	public static AnimationController Instance;

	public DebugOutput DebugOutput = new DebugOutput();
	public FrogBehaviour FrogBehaviour = new FrogBehaviour();
	public BehaviourAnimationSettings BehaviourAnimationSettings = new BehaviourAnimationSettings();
	public RootRetransformation RootRetransformation = new RootRetransformation();
	public StruggleSettings StruggleSettings = new StruggleSettings();
	/// <summary>
	/// Searched linearly both by AnimationType and by animator state hash; when two entries share a
	/// type, the first one in the list is used.
	/// </summary>
	public List<AnimationSettings> BehaviourAnimations = new List<AnimationSettings>();

	/// <summary>
	/// Seconds of every CrossFade this class starts: into animations, back to idle and into static
	/// poses.
	/// </summary>
	public float CrossFadeTime = 0.15f;
	// Used for animations without settings or with a length of 0.
	public float DefaultAnimationLength = 1f;
	/// <summary>
	/// Animator speed factor used by CheckSpeedupUniterruptibleAnimation, which also divides the
	/// remaining time by it.
	/// </summary>
	public float UninterruptibleSpeedup = 2f;
	// A frog dropped from higher than this is annoyed, and calms down after CalmDownTime.
	public float AnnoyingFallHeight = 0.75f;
	public float CalmDownTime = 10f;
	// A fall ends on the ground, or after this time at the latest.
	public float MaxFallTime = 3f;
	/// <summary>
	/// Seconds before FinishEvolutionSequence runs when the evolution animation has no settings.
	/// </summary>
	public float EvolutionSequenceLength = 6f;
	/// <summary>
	/// Animator layer index whose weight SetHelmetLayer switches between 0 and 1.
	/// </summary>
	public int HelmetLayer = 3;
	public GameObject VibrationFeedbackFx;

	/// <summary>
	/// False until LaunchController's InitAwake fires; until then Update does nothing.
	/// </summary>
	private bool isInitialized;
	/// <summary>
	/// isBusy blocks behaviour animations; busyByAnimation records that StartAnimation raised it,
	/// so EndAnimation clears only a busy flag that the animation set itself.
	/// </summary>
	private bool isBusy;
	private bool isLifted;
	private bool isFalling;
	/// <summary>
	/// Set by LockFrog and cleared only by ReactivateFrog; it keeps input off even when
	/// interactions are switched on again.
	/// </summary>
	private bool frogLocked;
	/// <summary>
	/// This flag and gestureAvailable must both be true for GestureAllowed; SetFrogInteractions
	/// sets both at once.
	/// </summary>
	private bool frogInteractionsEnabled = true;
	private bool gestureAvailable = true;
	private bool menuOpen;
	private bool mouthOpen;
	private bool usingCellphone;
	private bool walkingLeft;
	private bool walkingRight;
	/// <summary>
	/// Follows the Struggle flag while the frog is lifted, switching between StruggleStartHeight
	/// and StruggleStopHeight.
	/// </summary>
	private bool struggling;
	/// <summary>
	/// Lets the lift-up happy trigger fire only once per lift; it is cleared when IsLifted becomes
	/// false.
	/// </summary>
	private bool liftUpHappyPlayed;
	/// <summary>
	/// Set in InitAwake outside the tutorial; Update plays Greet once the frog is free and then
	/// clears it.
	/// </summary>
	private bool greetingPending;

	/// <summary>
	/// Name of what plays now. It is also set for animations without settings, which go back to
	/// Idle through animationEndTime or when their flag is cleared.
	/// </summary>
	private Enums.AnimationType currentAnimation = Enums.AnimationType.Idle;
	private AnimationSettings currentSettings;
	/// <summary>
	/// Base-layer state hash of currentSettings, or -1 when the animation was started through an
	/// animator parameter.
	/// </summary>
	private int currentAnimationStateHash = -1;
	/// <summary>
	/// Time.time at which the current animation counts as over; 0 means there is no timed end, as
	/// for flag and mouth animations.
	/// </summary>
	private float animationEndTime;
	private bool busyByAnimation;
	/// <summary>
	/// True while CheckSpeedupUniterruptibleAnimation has raised the animator speed; EndAnimation
	/// sets the speed back to 1.
	/// </summary>
	private bool spedUp;

	/// <summary>
	/// Base-layer state hash from the frame before, which PollAnimatorState compares against.
	/// </summary>
	private int lastStateHash;
	private float fallStartTime;
	private float fallStartHeight;
	/// <summary>
	/// Cleaning time passed with the last wash timer; StopWashAnimation checks it against
	/// MinCleaningTimeForShake.
	/// </summary>
	private float lastCleaningTime;
	/// <summary>
	/// Time.time at which Player is next asked to refresh its animation conditions.
	/// </summary>
	private float forceUpdateTime;

	/// <summary>
	/// The pre-pose fields are written only on the first SetAnimatorToStaticPoseState call, so
	/// several poses in a row still return to the state before the first one.
	/// </summary>
	private bool inStaticPose;
	private bool lockedBeforeStaticPose;
	private int preStaticPoseStateHash;
	private float preStaticPoseNormalizedTime;
	private float preStaticPoseSpeed = 1f;

	/// <summary>
	/// Behaviour animations waiting to play, best first; UpdateBehaviourAnimations takes them from
	/// index 0.
	/// </summary>
	private readonly List<AnimationSettings> animationPrioQueue = new List<AnimationSettings>();
	/// <summary>
	/// Counts how often StartAnimation started each type; with dynamic priorities a higher count
	/// pushes that type back in the queue.
	/// </summary>
	private readonly Dictionary<Enums.AnimationType, int> playCounts = new Dictionary<Enums.AnimationType, int>();

	#region Unity Callbacks

	private void Awake()
	{
		Instance = this;
		// Hashes are computed here, before any lookup, because GetAnimationSettings(int) compares
		// stored StateHash values.
		foreach (AnimationSettings settings in BehaviourAnimations)
		{
			settings.UpdateHashes();
			if (settings.MyAnimatorStateInfo != null)
			{
				foreach (MyAnimatorStateInfo info in settings.MyAnimatorStateInfo)
				{
					info.UpdateStateHash();
				}
			}
		}
		// The rest of the setup waits for LaunchController, so the behaviour timers count from
		// that moment.
		LaunchController.InitAwake += InitAwake;
	}

	private void OnDestroy()
	{
		// Unsubscribing keeps the static event from calling a destroyed component.
		LaunchController.InitAwake -= InitAwake;
	}

	private void InitAwake()
	{
		isInitialized = true;
		// Example: at Time.time 2 with a start delay of 8, the first behaviour animation may begin
		// at 10.
		BehaviourAnimationSettings.NextBehaviorAnimationPlayTime = Time.time + BehaviourAnimationSettings.FirstBehaviourAnimationStartDelay;
		forceUpdateTime = Time.time + BehaviourAnimationSettings.MinTimeBetweenForceUpdateAnimationConditions;
		// Inside the tutorial, gestures are switched off and no greeting is queued.
		bool inTutorial = FirstThreeMinutesController.Instance != null && FirstThreeMinutesController.Instance.IsInTutorial();
		BehaviourAnimationSettings.EnableGestures = !inTutorial;
		isBusy = FrogBehaviour.BusyOnStart;
		greetingPending = !inTutorial;
		Animator animator = GetAnimator();
		if (animator != null)
		{
			// An animator that plays no state yet starts in the idle state.
			if (animator.GetCurrentAnimatorStateInfo(0).nameHash == 0)
			{
				animator.Play(AnimatorStates.IdleState, 0, 0f);
			}
			// Seeding lastStateHash keeps the first PollAnimatorState from reporting a change.
			lastStateHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
		}
	}

	private void Update()
	{
		if (!isInitialized || GetAnimator() == null)
		{
			return;
		}
		// Order matters here: the poll can end a base-layer animation before the timer check, and
		// the reactivation check below must see the state after both.
		PollAnimatorState();
		// A looping animation with settings never ends by time; it ends through a new animation,
		// GotoIdle, an interruption, or the animator entering idle from its base-layer state.
		if (currentSettings != null && !currentSettings.IsLooping && Time.time >= animationEndTime)
		{
			EndAnimation(true);
		}
		else if (currentSettings == null && currentAnimation != Enums.AnimationType.Idle && animationEndTime > 0f && Time.time >= animationEndTime)
		{
			// Animations started without settings (PlayOrTrigger's fallback, claps) go back to
			// Idle by time alone; an end time of 0 keeps flag animations named until their flag is
			// cleared.
			currentAnimation = Enums.AnimationType.Idle;
			animationEndTime = 0f;
		}
		// Back at idle: nothing of ours plays any more and the animator rests in the idle state.
		if (OrderReactivateFrogWhenBackAtIDLE && currentSettings == null && currentAnimation == Enums.AnimationType.Idle
			&& AnimatorController.Instance != null && AnimatorController.Instance.IsInIdleState() && !AnimatorController.Instance.IsInTransition())
		{
			ReactivateFrog();
		}
		// Runs only once: the flag is cleared even when there are no Greet settings.
		if (greetingPending && FrogBehaviour.PlayGreetingAtStart && CanPlayBehaviourAnimation())
		{
			greetingPending = false;
			AnimationSettings greeting = GetAnimationSettings(Enums.AnimationType.Greet, false);
			if (greeting != null)
			{
				StartAnimation(greeting);
			}
		}
		UpdateLiftAndFall();
		UpdateRootRetransformation();
		UpdateBehaviourAnimations();
		// The listener check comes first, so the hit test runs only when someone is listening.
		if (OnTouchedFrog != null && Input.GetMouseButtonDown(0) && FrogInputHandler.Instance != null && FrogInputHandler.Instance.TouchedTheFrog(Input.mousePosition))
		{
			OnTouchedFrog();
		}
	}

	#endregion

	#region State

	public bool IsBusy
	{
		get { return isBusy; }
		// Setting IsBusy from outside hands the flag to the caller: the end of a running animation
		// will no longer clear it.
		set
		{
			isBusy = value;
			busyByAnimation = false;
		}
	}

	public bool IsLifted
	{
		get { return isLifted; }
		set
		{
			isLifted = value;
			Animator animator = GetAnimator();
			if (animator != null)
			{
				animator.SetBool(AnimatorParams.DoLiftupHash, value);
			}
			// Lowering the frog also stops a struggle and lets the happy lift-up play again on the
			// next lift.
			if (!value)
			{
				StopStruggle();
				liftUpHappyPlayed = false;
			}
		}
	}

	public bool IsFalling
	{
		get { return isFalling; }
	}

	public bool IsGrounded
	{
		// Without FrogIk the frog counts as grounded, which ends any fall on the next frame.
		get { return FrogIk.Instance == null || FrogIk.Instance.IsGrounded(); }
	}

	public float DistToGround
	{
		// Negative distances are clamped to 0.
		get { return FrogIk.Instance == null ? 0f : Mathf.Max(0f, FrogIk.Instance.GetRealFeetToGroundDistance()); }
	}

	public bool IsWalking
	{
		// Walking comes either from the walk flags set through SetAnimationFlag or from Walker.
		get { return walkingLeft || walkingRight || (Walker.Instance != null && Walker.Instance.IsWalking); }
	}

	public bool IsPlayingMinigames { get; set; }

	public bool IsPlayingWheelOfFortune { get; set; }

	/// <summary>
	/// When true, Update calls ReactivateFrog as soon as nothing tracked plays and the animator
	/// rests in idle outside a transition; ReactivateFrog then clears the order.
	/// </summary>
	public bool OrderReactivateFrogWhenBackAtIDLE { get; set; }

	public Enums.AnimationType GetCurrentAnimationName()
	{
		return currentAnimation;
	}

	public bool IsMouthOpen()
	{
		return mouthOpen;
	}

	public bool InterruptibleAnimationPlaying()
	{
		// False when nothing tracked plays; CanPlayStageJumpAnimation uses isBusy for that case
		// instead.
		return currentSettings != null && currentSettings.IsInterruptible;
	}

	public bool LookAtAllowedForCurrentAnimation()
	{
		return currentSettings == null || currentSettings.LookAtAllowed;
	}

	public bool GestureAllowed(Enums.GesturesType gesture)
	{
		// The global switches are checked first. With no current settings or no gesture table
		// every gesture is allowed; otherwise the playing animation's table decides, and any
		// gesture type it does not list is refused.
		if (!BehaviourAnimationSettings.EnableGestures || !gestureAvailable || !frogInteractionsEnabled)
		{
			return false;
		}
		if (currentSettings == null || currentSettings.AvailableGestures == null)
		{
			return true;
		}
		Gestures gestures = currentSettings.AvailableGestures;
		switch (gesture)
		{
			case Enums.GesturesType.LiftUp:
				return gestures.LiftUp;
			case Enums.GesturesType.Poke:
				return gestures.Poke;
			case Enums.GesturesType.PullAway:
				return gestures.PullAway;
			case Enums.GesturesType.Spin:
				return gestures.Spin;
			case Enums.GesturesType.Tickle:
				return gestures.Tickle;
		}
		return false;
	}

	public bool CanPlayStageJumpAnimation()
	{
		if (isFalling || isLifted || IsPlayingMinigames || inStaticPose || IsWalking)
		{
			return false;
		}
		// An animation with settings decides by its interruptible flag alone, even if isBusy was
		// set elsewhere; isBusy decides only when nothing tracked plays.
		if (currentSettings != null)
		{
			return currentSettings.IsInterruptible;
		}
		return !isBusy;
	}

	public void SetGestureAvailable(bool available)
	{
		gestureAvailable = available;
	}

	/// <summary>
	/// Panels and timebreakers switch the frog off for touches and gestures while they are shown.
	/// </summary>
	public void SetFrogInteractions(bool enabled)
	{
		frogInteractionsEnabled = enabled;
		gestureAvailable = enabled;
		// A locked frog stays without input even when interactions come back.
		SetFrogInputActive(enabled && !frogLocked);
	}

	public void LockFrog()
	{
		// Locking leaves isBusy as it is; only ReactivateFrog clears both.
		frogLocked = true;
		SetFrogInputActive(false);
		if (DebugOutput.ConsoleFrogLockState)
		{
			DebugController.Log(Time.time + " | LockFrog()");
		}
	}

	public void ReactivateFrog()
	{
		// Clears every kind of block at once: the lock, the busy flag whoever set it, and a
		// pending reactivation order. Input returns only if interactions are enabled.
		frogLocked = false;
		isBusy = false;
		busyByAnimation = false;
		OrderReactivateFrogWhenBackAtIDLE = false;
		SetFrogInputActive(frogInteractionsEnabled);
		if (DebugOutput.ConsoleFrogLockState)
		{
			DebugController.Log(Time.time + " | ReactivateFrog()");
		}
	}

	public void SetMenuState(Enums.FrogMenuAction menuAction)
	{
		Animator animator = GetAnimator();
		// Each case sets the animator's menu bool and AnimatorController's menu state machine flag
		// together, then locks or reactivates; CloseMenuLock leaves the frog locked for whatever
		// comes next.
		switch (menuAction)
		{
			case Enums.FrogMenuAction.OpenMenuLock:
				menuOpen = true;
				animator.SetBool(AnimatorParams.DoOpenMenuHash, true);
				AnimatorController.Instance.SetInMenuStateMachine(true);
				LockFrog();
				break;
			case Enums.FrogMenuAction.CloseMenuUnlock:
				menuOpen = false;
				animator.SetBool(AnimatorParams.DoOpenMenuHash, false);
				AnimatorController.Instance.SetInMenuStateMachine(false);
				ReactivateFrog();
				break;
			case Enums.FrogMenuAction.CloseMenuLock:
				menuOpen = false;
				animator.SetBool(AnimatorParams.DoOpenMenuHash, false);
				AnimatorController.Instance.SetInMenuStateMachine(false);
				LockFrog();
				break;
		}
		if (DebugOutput.ConsoleMenuState)
		{
			DebugController.Log(Time.time + " | SetMenuState(" + menuAction + ")");
		}
	}

	#endregion

	#region Animation settings

	public AnimationSettings GetAnimationSettings(Enums.AnimationType animationType, bool showWarning = true)
	{
		// Linear search; callers pass showWarning false where a missing entry is an expected case.
		foreach (AnimationSettings settings in BehaviourAnimations)
		{
			if (settings.AnimationType == animationType)
			{
				return settings;
			}
		}
		if (showWarning)
		{
			DebugController.LogWarning("No AnimationSettings found for animation " + animationType);
		}
		return null;
	}

	public AnimationSettings GetAnimationSettings(int animatorStateHash)
	{
		// Matches any of an entry's animator states, in any layer, and returns the first entry
		// that holds the hash.
		foreach (AnimationSettings settings in BehaviourAnimations)
		{
			if (settings.MyAnimatorStateInfo == null)
			{
				continue;
			}
			foreach (MyAnimatorStateInfo info in settings.MyAnimatorStateInfo)
			{
				if (info.StateHash == animatorStateHash)
				{
					return settings;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Sets or clears the animator parameter of the animation ("Do..." parameters are bools, the
	/// others triggers) and returns the animation's length in seconds, 0 without settings.
	/// </summary>
	public float SetAnimationFlag(Enums.AnimationType animationType, bool active)
	{
		// The walk flags are recorded before the lookup, so IsWalking follows them even for walk
		// animations without settings.
		if (animationType == Enums.AnimationType.WalkForwardLeft)
		{
			walkingLeft = active;
		}
		else if (animationType == Enums.AnimationType.WalkForwardRight)
		{
			walkingRight = active;
		}
		AnimationSettings settings = GetAnimationSettings(animationType);
		if (settings == null)
		{
			return 0f;
		}
		// Unlike StartAnimation, this sets no currentSettings, busy flag or end time; a bool stays
		// set until it is cleared with active false.
		SetAnimatorParameter(settings, active);
		return settings.GetAnimationLength();
	}

	#endregion

	#region Playing animations

	public void PlayAnimation(Enums.AnimationType animationType)
	{
		// Logs a warning and does nothing when the type has no settings; PlayOrTrigger has a
		// trigger fallback instead.
		AnimationSettings settings = GetAnimationSettings(animationType);
		if (settings != null)
		{
			StartAnimation(settings);
		}
	}

	public void GotoIdle()
	{
		if (currentSettings != null)
		{
			// Ending with false leaves the fade to the line below, so idle is faded to only once.
			EndAnimation(false);
		}
		GetAnimator().CrossFade(AnimatorStates.IdleState, CrossFadeTime, 0);
		currentAnimation = Enums.AnimationType.Idle;
		animationEndTime = 0f;
	}

	public void StopCurrentAnimationFx(bool cancelImmediately = true)
	{
		// Idle and None have no delayed sound to cancel.
		if (currentAnimation != Enums.AnimationType.Idle && currentAnimation != Enums.AnimationType.None && SoundController.Instance != null)
		{
			SoundController.Instance.CancelCurrentlyDelayedAudioEffect(currentAnimation);
		}
		if (DebugOutput.ConsoleAnimationFxStop)
		{
			DebugController.Log(Time.time + " | StopCurrentAnimationFx(" + cancelImmediately + ") of " + currentAnimation);
		}
		// Cancelling at once also ends the animation's run, so that another one can start now.
		if (cancelImmediately && currentSettings != null)
		{
			EndAnimation(false);
		}
	}

	public void TryToInterruptAnimation(Enums.AnimationInterruption interruption, Enums.IkModes ikMode)
	{
		// An uninterruptible animation blocks the whole call, including the IK mode and the
		// reactivation. An untracked, non-idle name, such as a flag or trigger animation, is still
		// cut short by GotoIdle.
		if (currentSettings != null && !currentSettings.IsInterruptible)
		{
			if (DebugOutput.ConsoleAnimationInterruption)
			{
				DebugController.Log("Animation " + currentAnimation + " can not be interrupted");
			}
			return;
		}
		StopCurrentAnimationFx();
		if (currentAnimation != Enums.AnimationType.Idle)
		{
			GotoIdle();
		}
		if (ikMode != Enums.IkModes.None && FrogIk.Instance != null)
		{
			FrogIk.Instance.SetIkModeTo(ikMode);
		}
		if (interruption == Enums.AnimationInterruption.ReactivateInput)
		{
			ReactivateFrog();
		}
	}

	/// <summary>
	/// Lets an animation that can not be interrupted run faster, so that the menu can open sooner.
	/// </summary>
	public void CheckSpeedupUniterruptibleAnimation()
	{
		// Runs once per animation, because spedUp stays set until EndAnimation.
		if (currentSettings == null || currentSettings.IsInterruptible || spedUp)
		{
			return;
		}
		float remaining = animationEndTime - Time.time;
		if (remaining <= 0f)
		{
			return;
		}
		spedUp = true;
		GetAnimator().speed = UninterruptibleSpeedup;
		// Example: 3 s left at a factor of 2 ends 1.5 s from now; the speed is that of the whole
		// animator, so every layer runs faster.
		animationEndTime = Time.time + remaining / UninterruptibleSpeedup;
	}

	public void WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(float seconds)
	{
		// Never moves the next play time earlier: with the next time at 20, a call at time 12 with
		// 5 keeps 20, while one with 10 moves it to 22.
		BehaviourAnimationSettings.NextBehaviorAnimationPlayTime = Mathf.Max(BehaviourAnimationSettings.NextBehaviorAnimationPlayTime, Time.time + seconds);
	}

	/// <summary>
	/// Takes the animations that the player's conditions ask for and orders them by priority: the
	/// category's priority, pushed back by the number of times the animation already played when
	/// dynamic priorities are on.
	/// </summary>
	public void UpdateAnimationPrioQueue(List<Enums.AnimationType> animationQueue)
	{
		// The given list replaces the whole queue, including an animation that
		// SetupForDelightedByStateCustomization put first.
		animationPrioQueue.Clear();
		foreach (Enums.AnimationType animationType in animationQueue)
		{
			AnimationSettings settings = GetAnimationSettings(animationType, false);
			// When a type appears several times in the input, only its first occurrence is kept.
			if (settings == null || animationPrioQueue.Contains(settings))
			{
				continue;
			}
			settings.ResetPriority();
			int count;
			// The play count is passed as it is; a type that never played keeps its reset
			// priority.
			if (BehaviourAnimationSettings.UseDynamicAnimationPriorities && playCounts.TryGetValue(animationType, out count))
			{
				settings.DecreasePriority((uint)count);
			}
			animationPrioQueue.Add(settings);
		}
		// A stable sort keeps the given order among equal priorities.
		List<AnimationSettings> sorted = new List<AnimationSettings>(animationPrioQueue);
		animationPrioQueue.Clear();
		// The lowest Priority value goes first, and the strict less-than picks the earliest of
		// equal ones. Example: inputs with priorities 2, 1, 1 come out in the order second, third,
		// first.
		while (sorted.Count > 0)
		{
			int best = 0;
			for (int i = 1; i < sorted.Count; i++)
			{
				if (sorted[i].Priority < sorted[best].Priority)
				{
					best = i;
				}
			}
			animationPrioQueue.Add(sorted[best]);
			sorted.RemoveAt(best);
		}
		if (DebugOutput.ConsolePriorityQueue)
		{
			string text = "AnimationPrioQueue:";
			foreach (AnimationSettings settings in animationPrioQueue)
			{
				text += " " + settings.AnimationType + "(" + settings.Priority + ")";
			}
			DebugController.Log(text);
		}
	}

	public void PlayHappyJump()
	{
		// These Play wrappers start the tracked animation when settings exist; otherwise they fire
		// the given trigger and time the name with DefaultAnimationLength.
		PlayOrTrigger(Enums.AnimationType.HappyJump, AnimatorParams.StartHappyJumpHash);
	}

	public void PlayKissAnimation()
	{
		PlayOrTrigger(Enums.AnimationType.Kiss, AnimatorParams.StartKissHash);
	}

	public void PlayLookAtHappyAnimation()
	{
		PlayOrTrigger(Enums.AnimationType.HappyMood, AnimatorParams.StartHappyMoodHash);
	}

	public void PlayWithCellphone()
	{
		PlayOrTrigger(Enums.AnimationType.PlayWithCell, AnimatorParams.StartPlayWithCellHash);
	}

	public void PlayDressupAfterInappPurchase()
	{
		PlayOrTrigger(Enums.AnimationType.DressUp, AnimatorParams.StartDressUpHash);
	}

	public void SetupForDelightedByStateCustomization()
	{
		// One of the three delight variants is picked uniformly; a missing one logs a warning and
		// nothing is queued.
		Enums.AnimationType[] delighted = { Enums.AnimationType.Delighted01, Enums.AnimationType.Delighted02, Enums.AnimationType.Delighted03 };
		AnimationSettings settings = GetAnimationSettings(delighted[Random.Range(0, delighted.Length)]);
		if (settings == null)
		{
			return;
		}
		// The delight comes next, as soon as the frog is free for a behaviour animation.
		animationPrioQueue.Remove(settings);
		animationPrioQueue.Insert(0, settings);
		// It still waits for CanPlayBehaviourAnimation, and the next UpdateAnimationPrioQueue call
		// drops it again.
		BehaviourAnimationSettings.NextBehaviorAnimationPlayTime = Time.time;
	}

	public void StartStageJump()
	{
		AnimatorController.Instance.ResetInStateMachineFlags();
		PlayOrTrigger(Enums.AnimationType.StageJump, AnimatorParams.GoToJumpStageHash);
	}

	public void StartLevelUpAnimation()
	{
		Evolution evolution = EvolutionController.Instance != null ? EvolutionController.Instance.currentEvolutionState : Evolution.Baby;
		// The baby variant is used for Baby or Dragon only while the tutorial runs; without
		// EvolutionController the stage counts as Baby.
		bool babyLevelUp = (evolution == Evolution.Baby || evolution == Evolution.Dragon) && FirstThreeMinutesController.Instance.IsInTutorial();
		if (DebugOutput.ConsoleLevelUp)
		{
			DebugController.Log(Time.time + " | StartLevelUpAnimation() for " + evolution);
		}
		// The lock lasts until Update finds the frog back at idle, through
		// OrderReactivateFrogWhenBackAtIDLE.
		LockFrog();
		if (babyLevelUp)
		{
			PlayOrTrigger(Enums.AnimationType.LevelUpBaby, AnimatorParams.StartLevelUpBabyHash);
		}
		else
		{
			PlayOrTrigger(Enums.AnimationType.LevelUp, AnimatorParams.StartLevelUpHash);
		}
		// Update acts on this order only once currentSettings is null and the animator sits in
		// idle, so a tracked level-up runs to its end first.
		OrderReactivateFrogWhenBackAtIDLE = true;
		if (AnimationEventHandler.Instance != null)
		{
			AnimationEventHandler.Instance.SetupLevelupGuiShowupTimeForEvolution(evolution);
		}
	}

	/// <summary>
	/// The frog becomes the given stage: it is locked while the evolution (or, for the baby, the
	/// birth) plays, and LevelController is told when the sequence is over.
	/// </summary>
	public void StartEvolutionSequence(Evolution evolution)
	{
		LockFrog();
		StopCurrentAnimationFx();
		// The evolution index is set before the trigger, so the animator reads the stage on the
		// same frame the trigger fires.
		GetAnimator().SetInteger(AnimatorParams.EvolutionIndexHash, (int)evolution);
		if (evolution == Evolution.Baby)
		{
			PlayOrTrigger(Enums.AnimationType.BabyBorn, AnimatorParams.StartBabyBornHash);
		}
		else
		{
			PlayOrTrigger(Enums.AnimationType.Evolution, AnimatorParams.StartEvolutionHash);
		}
		// StopCurrentAnimationFx has already ended any earlier animation, so currentSettings here
		// holds the evolution's settings or is null; a length under 0.1 s is raised to 0.1.
		float length = currentSettings != null ? Mathf.Max(currentSettings.GetAnimationLength(), 0.1f) : EvolutionSequenceLength;
		// Stopping by name first means a second sequence restarts the wait instead of reporting
		// twice; the string form lets StopCoroutine find the running one.
		StopCoroutine("FinishEvolutionSequence");
		StartCoroutine("FinishEvolutionSequence", length);
	}

	private IEnumerator FinishEvolutionSequence(float length)
	{
		yield return new WaitForSeconds(length);
		// LevelController is told before the frog is unlocked.
		LevelController.Instance.EvolutionDone();
		ReactivateFrog();
	}

	public void Eating()
	{
		// mouthOpen is cleared without firing the close-mouth trigger, so a later CloseMouth does
		// nothing.
		mouthOpen = false;
		PlayOrTrigger(Enums.AnimationType.Eating, AnimatorParams.StartEatingHash);
	}

	public void TakeMedicine()
	{
		mouthOpen = false;
		PlayOrTrigger(Enums.AnimationType.TakeMedicine, AnimatorParams.StartTakeMedicineHash);
	}

	public void OpenMouth(Enums.OpenMouthReason reason)
	{
		// The reason is not used; while the mouth is open, further calls do nothing, so the
		// trigger fires once per opening.
		if (mouthOpen)
		{
			return;
		}
		mouthOpen = true;
		GetAnimator().SetTrigger(AnimatorParams.StartOpenMouthHash);
		currentAnimation = Enums.AnimationType.OpenMouth;
		// An end time of 0 keeps the OpenMouth name until CloseMouth, and while mouthOpen is true
		// no behaviour animation starts.
		animationEndTime = 0f;
	}

	public void CloseMouth()
	{
		if (!mouthOpen)
		{
			return;
		}
		mouthOpen = false;
		GetAnimator().SetTrigger(AnimatorParams.StartCloseMouthHash);
		// Only the OpenMouth name is cleared, so a newer animation's name survives a late close.
		if (currentAnimation == Enums.AnimationType.OpenMouth)
		{
			currentAnimation = Enums.AnimationType.Idle;
		}
	}

	/// <summary>
	/// The frog turns an item down: RefuseIndex 1 for a medicine that does not help, 0 when there is
	/// nothing left to give (amount 0 or less), 2 otherwise; a dragged item gets the drag variant.
	/// </summary>
	public void PlayRefuseAnimation(bool fromDrag, int amount, bool isMedicine)
	{
		mouthOpen = false;
		// Example: a medicine always gives 1 whatever the amount; a food with amount 0 gives 0,
		// and with amount 3 gives 2.
		GetAnimator().SetInteger(AnimatorParams.RefuseIndexHash, isMedicine ? 1 : (amount <= 0 ? 0 : 2));
		if (fromDrag)
		{
			PlayOrTrigger(Enums.AnimationType.RefuseDrag, AnimatorParams.StartRefuseHash);
		}
		else
		{
			PlayOrTrigger(Enums.AnimationType.Refuse, AnimatorParams.StartRefuseHash);
		}
	}

	public void SetBotherAnimation(bool bother)
	{
		GetAnimator().SetBool(AnimatorParams.DoBotherHash, bother);
		if (bother)
		{
			// The sitting variant is chosen while AnimatorController reports the play-games state
			// machine.
			currentAnimation = AnimatorController.Instance.InPlayGamesStateMachine() ? Enums.AnimationType.BotherSitting : Enums.AnimationType.BotherStanding;
			animationEndTime = 0f;
		}
		else if (currentAnimation == Enums.AnimationType.BotherSitting || currentAnimation == Enums.AnimationType.BotherStanding)
		{
			currentAnimation = Enums.AnimationType.Idle;
		}
	}

	public void SetPet(bool pet)
	{
		GetAnimator().SetBool(AnimatorParams.DoPetHash, pet);
		// Pet and tickle set their animator bool directly and keep only the name in
		// currentAnimation, with no settings and no end time.
		SetFlagAnimation(Enums.AnimationType.Pet, pet);
	}

	public void SetTickle(bool tickle)
	{
		GetAnimator().SetBool(AnimatorParams.DoTickleHash, tickle);
		SetFlagAnimation(Enums.AnimationType.Tickle, tickle);
	}

	public void SetUsingCellphone(bool isUsing)
	{
		usingCellphone = isUsing;
	}

	public void SetHelmetLayer(bool active)
	{
		Animator animator = GetAnimator();
		if (animator != null)
		{
			// The helmet layer is either fully on or fully off.
			animator.SetLayerWeight(HelmetLayer, active ? 1f : 0f);
		}
	}

	/// <summary>
	/// The frog lets go of what it holds: all "Do" flags of the animations are cleared and a held
	/// cellphone is dropped.
	/// </summary>
	public void DropItem()
	{
		mouthOpen = false;
		AnimatorController.Instance.ResetAllAnimatorDoFlags();
		if (usingCellphone)
		{
			// The phone is found by a scene search and told through SendMessage with no receiver
			// required; usingCellphone is cleared even when no phone is found.
			Cellphone cellphone = FindObjectOfType<Cellphone>();
			if (cellphone != null)
			{
				cellphone.SendMessage("Drop", SendMessageOptions.DontRequireReceiver);
			}
			usingCellphone = false;
		}
	}

	public void ApplyVibrationFeetbackAtFrogPos()
	{
		if (VibrationFeedbackFx != null && FrogIk.Instance != null)
		{
			Instantiate(VibrationFeedbackFx, FrogIk.Instance.transform.position, Quaternion.identity);
		}
		if (AnimationEventHandler.Instance != null)
		{
			AnimationEventHandler.Instance.InitScreenShake(0f);
		}
	}

	#endregion

	#region Mini games

	public void PlayClapHands(bool play)
	{
		GetAnimator().SetBool(AnimatorParams.DoPlayClapHandsHash, play);
	}

	public void ClapHandsLeft()
	{
		Clap(Enums.AnimationType.ClapHandsLeft, AnimatorParams.GoToClapHandsLeftHash);
	}

	public void ClapHandsRight()
	{
		Clap(Enums.AnimationType.ClapHandsRight, AnimatorParams.GoToClapHandsRightHash);
	}

	public void ClapHandsBoth()
	{
		Clap(Enums.AnimationType.ClapHandsBoth, AnimatorParams.GoToClapHandsBothHash);
	}

	public void ClapHandsDiagonal01()
	{
		Clap(Enums.AnimationType.ClapHandsDiag01, AnimatorParams.GoToClapHandsDiag01Hash);
	}

	public void ClapHandsDiagonal02()
	{
		Clap(Enums.AnimationType.ClapHandsDiag02, AnimatorParams.GoToClapHandsDiag02Hash);
	}

	public void ClapNoHands()
	{
		Clap(Enums.AnimationType.ClapNoHands, AnimatorParams.GoToClapNoHandsHash);
	}

	private void Clap(Enums.AnimationType animationType, int triggerHash)
	{
		// Claps are tracked by name only, with an end time taken from the settings' length or
		// DefaultAnimationLength, so Update returns the name to Idle afterwards.
		GetAnimator().SetTrigger(triggerHash);
		currentAnimation = animationType;
		AnimationSettings settings = GetAnimationSettings(animationType, false);
		animationEndTime = Time.time + (settings != null ? settings.GetAnimationLength() : DefaultAnimationLength);
	}

	public void PlayJumpGame(bool play)
	{
		GetAnimator().SetBool(AnimatorParams.PlayJumpGameHash, play);
	}

	public void JumpCharge(bool charge)
	{
		GetAnimator().SetBool(AnimatorParams.DoChargeHash, charge);
	}

	public void JumpStart()
	{
		PlayOrTrigger(Enums.AnimationType.JumpStart, AnimatorParams.StartJumpHash);
	}

	public void JumpFall()
	{
		PlayOrTrigger(Enums.AnimationType.JumpAndFalling, AnimatorParams.StartJumpFallHash);
	}

	public void JumpEat()
	{
		PlayOrTrigger(Enums.AnimationType.JumpEating, AnimatorParams.StartJumpEatingHash);
	}

	#endregion

	#region Washing

	/// <summary>
	/// The wash animation stops after the timeout unless the sponge touches the frog again before.
	/// </summary>
	public void SetStopTimerForWashAnimation(float timeout, float cleaningTime)
	{
		// Each call restarts the timer, so the wash keeps going while calls arrive within timeout
		// seconds, and the cleaning time of the last call decides the shake.
		lastCleaningTime = cleaningTime;
		CancelInvoke("StopWashAnimation");
		Invoke("StopWashAnimation", timeout);
	}

	public void StopStopTimerForWashAnimation()
	{
		CancelInvoke("StopWashAnimation");
	}

	// After a long enough wash the frog shakes the water off, and the wash coin drops.
	private void StopWashAnimation()
	{
		Animator animator = GetAnimator();
		animator.SetBool(AnimatorParams.DoWashHash, false);
		// Example: with MinCleaningTimeForShake at 3, a last cleaning time of 4 shakes the frog
		// and drops the coin, while 2 only stops the wash.
		if (lastCleaningTime >= FrogBehaviour.MinCleaningTimeForShake)
		{
			animator.SetTrigger(AnimatorParams.StartShakingHash);
			NeedController.Instance.ThrowCoinRewardIntoSceneAfterWash();
		}
		lastCleaningTime = 0f;
	}

	#endregion

	#region Lifting and falling

	public void SetFallingAfterDrag()
	{
		// The height is taken when the drag ends; Land compares it with AnnoyingFallHeight.
		fallStartHeight = DistToGround;
		fallStartTime = Time.time;
		isFalling = true;
		GetAnimator().SetBool(AnimatorParams.IsFallingHash, true);
		StopStruggle();
		if (DebugOutput.ConsoleFrogFall)
		{
			DebugController.Log(Time.time + " | Falling from " + fallStartHeight);
		}
	}

	public void BodyReTransformationOver()
	{
		// While the frog is still falling, Land clears the lift later.
		if (!isFalling)
		{
			IsLifted = false;
		}
		StartRootRetransformation();
	}

	public void StartRootRetransformation()
	{
		if (!RootRetransformation.DoRootRetransformation || FrogIk.Instance == null)
		{
			return;
		}
		// Records the root pose the correction starts from; UpdateRootRetransformation then turns
		// the root each frame until it stands upright.
		RootRetransformation.RootStartPoint = FrogIk.Instance.transform.position;
		RootRetransformation.RootStartRotation = FrogIk.Instance.transform.rotation;
		RootRetransformation.RootRetransformationInProgress = true;
		if (DebugOutput.ConsoleRootRetransformation)
		{
			DebugController.Log(Time.time + " | StartRootRetransformation()");
		}
	}

	// While lifted, the frog struggles above the struggle height and is happy a little above the
	// ground; a fall ends on the ground, where a high fall annoys the frog for a while.
	private void UpdateLiftAndFall()
	{
		if (isFalling)
		{
			// MaxFallTime ends a fall that never reports ground.
			if (IsGrounded || Time.time - fallStartTime > MaxFallTime)
			{
				Land();
			}
			return;
		}
		if (!isLifted)
		{
			return;
		}
		float distance = DistToGround;
		Animator animator = GetAnimator();
		// Struggling starts above StruggleStartHeight and stops only below StruggleStopHeight;
		// between the two heights the current state holds.
		if (!struggling && distance > StruggleSettings.StruggleStartHeight)
		{
			struggling = true;
			SetAnimationFlag(Enums.AnimationType.Struggle, true);
		}
		else if (struggling && distance < StruggleSettings.StruggleStopHeight)
		{
			StopStruggle();
		}
		// The happy trigger fires once per lift and never while the frog struggles.
		if (!struggling && !liftUpHappyPlayed && distance > StruggleSettings.LiftUpHappyStartHeight)
		{
			liftUpHappyPlayed = true;
			animator.SetTrigger(AnimatorParams.GoToLiftUpHappyHash);
		}
		if (struggling && StruggleSettings.HeightDependingAnimationSpeed)
		{
			// Example: with MaxDistanceToGround 2 and a distance of 1, k is 0.5 and the speed lies
			// halfway between min and max; the 0.01 floor keeps the division away from zero.
			float k = Mathf.Clamp01(distance / Mathf.Max(StruggleSettings.MaxDistanceToGround, 0.01f));
			animator.speed = Mathf.Lerp(StruggleSettings.MinAnimationSpeed, StruggleSettings.MaxAnimationSpeed, k);
		}
	}

	private void StopStruggle()
	{
		if (!struggling)
		{
			return;
		}
		struggling = false;
		SetAnimationFlag(Enums.AnimationType.Struggle, false);
		// The speed goes back to 1 only when it was height-driven.
		if (StruggleSettings.HeightDependingAnimationSpeed)
		{
			GetAnimator().speed = 1f;
		}
	}

	private void Land()
	{
		isFalling = false;
		Animator animator = GetAnimator();
		animator.SetBool(AnimatorParams.IsFallingHash, false);
		// Setting IsLifted false also clears the lift bool on the animator and ends any struggle.
		IsLifted = false;
		MenuCamera.Instance.FrogIsLiftedUp = false;
		if (DebugOutput.ConsoleFrogFall)
		{
			DebugController.Log(Time.time + " | Landed after a fall from " + fallStartHeight);
		}
		// Only the height at the start of the fall counts, not how long it lasted.
		if (fallStartHeight > AnnoyingFallHeight)
		{
			animator.SetTrigger(AnimatorParams.DoHitTheGroundHash);
			if (OnAnnoyance != null)
			{
				OnAnnoyance();
			}
			// Another annoying fall restarts the calm-down wait.
			CancelInvoke("CalmDown");
			Invoke("CalmDown", CalmDownTime);
		}
		// Behaviour animations wait at least 5 s after any landing.
		WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(5f);
		ReactivateFrog();
		StartRootRetransformation();
	}

	private void CalmDown()
	{
		if (OnCalmDown != null)
		{
			OnCalmDown();
		}
	}

	// Turns the frog back upright after root motion or dragging; the height and facing stay.
	private void UpdateRootRetransformation()
	{
		if (!RootRetransformation.RootRetransformationInProgress || FrogIk.Instance == null)
		{
			return;
		}
		if (!RootRetransformation.DoRootRetransformation)
		{
			RootRetransformation.RootRetransformationInProgress = false;
			return;
		}
		Transform root = FrogIk.Instance.transform;
		// Only the yaw is kept; pitch and roll go to 0.
		Quaternion upright = Quaternion.Euler(0f, root.eulerAngles.y, 0f);
		// Slerping by deltaTime times the speed, clamped to 1, closes a fixed share of the
		// remaining angle each frame, so the turn slows near upright; under half a degree it snaps
		// into place.
		root.rotation = Quaternion.Slerp(root.rotation, upright, Mathf.Clamp01(Time.deltaTime * RootRetransformation.RootRetransformationSpeed));
		if (Quaternion.Angle(root.rotation, upright) < 0.5f)
		{
			root.rotation = upright;
			RootRetransformation.RootRetransformationInProgress = false;
		}
	}

	#endregion

	#region Static poses

	/// <summary>
	/// Puts the frog into a pose for a photo: with animate the pose state is cross-faded to and
	/// plays, without it the pose's first frame is held. The state before is kept for
	/// ResetAnimatorToPreStaticPoseState.
	/// </summary>
	public void SetAnimatorToStaticPoseState(int stateHash, bool animate)
	{
		Animator animator = GetAnimator();
		if (!inStaticPose)
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
			preStaticPoseStateHash = info.nameHash;
			preStaticPoseNormalizedTime = info.normalizedTime;
			preStaticPoseSpeed = animator.speed;
			lockedBeforeStaticPose = frogLocked;
			inStaticPose = true;
		}
		LockFrog();
		if (animate)
		{
			animator.speed = 1f;
			animator.CrossFade(stateHash, CrossFadeTime, 0);
		}
		else
		{
			animator.Play(stateHash, 0, 0f);
			// Speed 0 freezes the whole animator on the pose's first frame;
			// ResetAnimatorToPreStaticPoseState restores the saved speed.
			animator.speed = 0f;
		}
	}

	public void ResetAnimatorToPreStaticPoseState()
	{
		if (!inStaticPose)
		{
			return;
		}
		inStaticPose = false;
		Animator animator = GetAnimator();
		// A saved hash of 0 means no state was playing, so only the speed is restored.
		if (preStaticPoseStateHash != 0)
		{
			animator.Play(preStaticPoseStateHash, 0, preStaticPoseNormalizedTime);
		}
		animator.speed = preStaticPoseSpeed;
		// A frog that was locked before the pose stays locked.
		if (!lockedBeforeStaticPose)
		{
			ReactivateFrog();
		}
	}

	#endregion

	#region Internals

	private Animator GetAnimator()
	{
		return FrogIk.Instance != null ? FrogIk.Instance.Animator : null;
	}

	private void SetFrogInputActive(bool active)
	{
		// Both FrogIk and FrogInputHandler must exist; otherwise only the lock flags change.
		if (FrogIk.Instance != null && FrogInputHandler.Instance != null)
		{
			FrogIk.Instance.SetFrogInputActive(active);
		}
	}

	private bool CanPlayBehaviourAnimation()
	{
		// Every block must be off and nothing may be tracked, neither settings nor a named
		// animation.
		return BehaviourAnimationSettings.EnableBehaviourAnimations && !isBusy && !frogLocked && !menuOpen && !mouthOpen
			&& !IsPlayingMinigames && !IsPlayingWheelOfFortune && !isLifted && !isFalling && !inStaticPose && !IsWalking
			&& currentSettings == null && currentAnimation == Enums.AnimationType.Idle;
	}

	private void UpdateBehaviourAnimations()
	{
		// Player refreshes its conditions on a fixed period, whether or not an animation can play.
		if (Time.time >= forceUpdateTime)
		{
			forceUpdateTime = Time.time + BehaviourAnimationSettings.MinTimeBetweenForceUpdateAnimationConditions;
			if (Player.Instance != null)
			{
				Player.Instance.ForceUpdateAnimationConditions();
			}
		}
		if (animationPrioQueue.Count == 0 || Time.time < BehaviourAnimationSettings.NextBehaviorAnimationPlayTime || !CanPlayBehaviourAnimation())
		{
			return;
		}
		AnimationSettings settings = animationPrioQueue[0];
		animationPrioQueue.RemoveAt(0);
		StartAnimation(settings);
		float length = settings.GetAnimationLength();
		// A fixed spacing above 0 takes precedence over the random range.
		float spacing = BehaviourAnimationSettings.BehaviourAnimationSpacing > 0f
			? BehaviourAnimationSettings.BehaviourAnimationSpacing
			: Random.Range(BehaviourAnimationSettings.BehaviourAnimationSpacingMinimum, BehaviourAnimationSettings.BehaviourAnimationSpacingMaximum);
		BehaviourAnimationSettings.SumOfAnimationLength += length;
		BehaviourAnimationSettings.BehaviourAnimationTimer = 0f;
		// Example: a length of 4, a buffer of 0.5 and a spacing of 6 at time 100 let the next
		// behaviour animation start at 110.5.
		BehaviourAnimationSettings.NextBehaviorAnimationPlayTime = Time.time + length + BehaviourAnimationSettings.animationLengthBuffer + spacing;
	}

	private void PlayOrTrigger(Enums.AnimationType animationType, int triggerHash)
	{
		AnimationSettings settings = GetAnimationSettings(animationType, false);
		if (settings != null)
		{
			StartAnimation(settings);
			return;
		}
		// Without settings the trigger fires, but currentSettings and the busy flag stay as they
		// were.
		GetAnimator().SetTrigger(triggerHash);
		currentAnimation = animationType;
		animationEndTime = Time.time + DefaultAnimationLength;
	}

	// Tracks a flag animation (pet, tickle) by name while its flag is set.
	private void SetFlagAnimation(Enums.AnimationType animationType, bool active)
	{
		if (active)
		{
			currentAnimation = animationType;
			animationEndTime = 0f;
		}
		else if (currentAnimation == animationType)
		{
			currentAnimation = Enums.AnimationType.Idle;
		}
	}

	private void StartAnimation(AnimationSettings settings)
	{
		// Any tracked animation is ended first without fading to idle, because the new one fades
		// from it.
		if (currentSettings != null)
		{
			EndAnimation(false);
		}
		Animator animator = GetAnimator();
		int stateHash = GetBaseLayerStateHash(settings);
		// A base-layer state is faded to directly; otherwise the animation starts through its
		// animator parameter.
		if (stateHash != -1)
		{
			animator.CrossFade(stateHash, CrossFadeTime, 0);
		}
		else
		{
			SetAnimatorParameter(settings, true);
		}
		if (BehaviourAnimationSettings.OverrideAnimatorRootMotion)
		{
			animator.applyRootMotion = settings.ApplyRootMotion;
		}
		float length = settings.GetAnimationLength();
		currentSettings = settings;
		currentAnimation = settings.AnimationType;
		currentAnimationStateHash = stateHash;
		// A length of 0 or less falls back to DefaultAnimationLength; example: length 0 at time 5
		// ends at 6 with the default of 1.
		animationEndTime = Time.time + (length > 0f ? length : DefaultAnimationLength);
		isBusy = true;
		// Marks the busy flag as owned by the animation, so EndAnimation clears it.
		busyByAnimation = true;
		int count;
		playCounts.TryGetValue(settings.AnimationType, out count);
		// These counts feed the dynamic priorities in UpdateAnimationPrioQueue.
		playCounts[settings.AnimationType] = count + 1;
		if (DebugOutput.ConsoleTranstionInfo)
		{
			DebugController.Log(Time.time + " | Play animation " + settings.AnimationType + " for " + length + "s");
		}
		PlayAnimationAudio(settings);
		settings.CheckAnimationEvents(Enums.MyAnimationEventTime.OnStart);
	}

	private static int GetBaseLayerStateHash(AnimationSettings settings)
	{
		if (settings.MyAnimatorStateInfo == null)
		{
			return -1;
		}
		foreach (MyAnimatorStateInfo info in settings.MyAnimatorStateInfo)
		{
			// Null entries are skipped; the first state whose state machine is named exactly "Base
			// Layer" wins.
			if (info != null && info.StateMachine == "Base Layer")
			{
				return info.StateHash;
			}
		}
		return -1;
	}

	// backToIdle also leaves a base-layer state that the animator still plays for the idle state.
	private void EndAnimation(bool backToIdle)
	{
		AnimationSettings settings = currentSettings;
		// Settings are cleared before the OnEnd events run, so handlers already see the frog as
		// idle.
		currentSettings = null;
		currentAnimation = Enums.AnimationType.Idle;
		animationEndTime = 0f;
		Animator animator = GetAnimator();
		if (spedUp)
		{
			spedUp = false;
			animator.speed = 1f;
		}
		// The fade runs only if the animator is still in this animation's base-layer state, so a
		// state the animator has already left by itself is not cut.
		if (backToIdle && currentAnimationStateHash != -1 && animator.GetCurrentAnimatorStateInfo(0).nameHash == currentAnimationStateHash)
		{
			animator.CrossFade(AnimatorStates.IdleState, CrossFadeTime, 0);
		}
		currentAnimationStateHash = -1;
		// A busy flag set through IsBusy while the animation ran is left as it is.
		if (busyByAnimation)
		{
			busyByAnimation = false;
			isBusy = false;
		}
		if (settings != null)
		{
			settings.CheckAnimationEvents(Enums.MyAnimationEventTime.OnEnd);
		}
	}

	private void SetAnimatorParameter(AnimationSettings settings, bool active)
	{
		if (string.IsNullOrEmpty(settings.StartBoolName))
		{
			return;
		}
		// A hash of 0 is taken as not yet computed.
		if (settings.StartBoolHash == 0)
		{
			settings.UpdateHashes();
		}
		Animator animator = GetAnimator();
		// Names starting with Do, Is or Play are bools; all others are triggers, which active
		// false resets.
		if (settings.StartBoolName.StartsWith("Do") || settings.StartBoolName.StartsWith("Is") || settings.StartBoolName.StartsWith("Play"))
		{
			animator.SetBool(settings.StartBoolHash, active);
		}
		else if (active)
		{
			animator.SetTrigger(settings.StartBoolHash);
		}
		else
		{
			animator.ResetTrigger(settings.StartBoolHash);
		}
	}

	private void PlayAnimationAudio(AnimationSettings settings)
	{
		if (settings.AnimationAudioClips == null || settings.AnimationAudioClips.Length == 0 || SoundController.Instance == null)
		{
			return;
		}
		// Example: with a probability of 0.3, the clips play in about three of ten starts.
		if (Random.value > settings.AnimationAudioClipsPropability)
		{
			return;
		}
		if (settings.MultipleSoundBehaviour == Enums.MultipleSoundBehaviour.PlayRandomSound)
		{
			PlayAnimationAudioClip(settings.AnimationAudioClips[Random.Range(0, settings.AnimationAudioClips.Length)]);
			return;
		}
		// Otherwise every clip plays, each with its own delay and volume.
		foreach (AnimationAudioClip clip in settings.AnimationAudioClips)
		{
			PlayAnimationAudioClip(clip);
		}
	}

	private void PlayAnimationAudioClip(AnimationAudioClip clip)
	{
		if (clip == null || string.IsNullOrEmpty(clip.AudioClipPath))
		{
			return;
		}
		if (DebugOutput.ConsoleAnimationAudio)
		{
			DebugController.Log(Time.time + " | Animation audio " + clip);
		}
		SoundController.Instance.PlayOneShot(clip.AudioClipPath, SoundController.SoundLayer.Frog, clip.Delay, clip.Volume);
	}

	// Reports state changes of the base layer; entering the idle state ends the current animation.
	private void PollAnimatorState()
	{
		int stateHash = GetAnimator().GetCurrentAnimatorStateInfo(0).nameHash;
		if (stateHash == lastStateHash)
		{
			return;
		}
		lastStateHash = stateHash;
		if (OnAnimatorStateChanged != null)
		{
			OnAnimatorStateChanged();
		}
		// A known non-idle state names the current animation only when nothing tracked runs, so a
		// tracked animation keeps its name through its transitions.
		if (stateHash != AnimatorStates.IdleState)
		{
			AnimationSettings settings = GetAnimationSettings(stateHash);
			if (settings != null && currentSettings == null)
			{
				currentAnimation = settings.AnimationType;
			}
			return;
		}
		// Only animations started in a base-layer state end here; parameter-driven ones run until
		// their end time.
		if (currentSettings != null && currentAnimationStateHash != -1)
		{
			EndAnimation(false);
		}
		if (OnIdleStateEntered != null)
		{
			OnIdleStateEntered();
		}
	}

	#endregion
}
