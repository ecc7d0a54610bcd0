/*
 * Turns a fast one-finger swipe across the frog into a spin or a pull-away animation, then lets
 * the frog recover and resume. The finger detectors feed a shared swipe state: finger down starts
 * a timed check, finger moves raycast under the finger until a tagged body part is hit, and finger
 * up records the end time. The swipe recognizer's callback then checks the time limit and the body
 * part, and picks an animator trigger or a spin level. Delayed Invoke calls drop held items and
 * arm reactivation. Update waits for the animator's idle state, reactivates the frog or resumes
 * walking, and lowers the spin level over time.
 */
using System;
using UnityEngine;

public class SpinTheFrog : MonoBehaviour
{
	/// <summary>
	/// Selects how a spin is entered; SpinFrog takes it as a parameter, but its code never reads
	/// the value.
	/// </summary>
	private enum SpinTranstion
	{
		FromIdle,
		FromAnyState
	}

	public delegate void AnnoyanceAction();

	public static SpinTheFrog Instance;

	public LayerMask IgnoreLayerMask;

	public float MaxSwipeTime = 0.25f;

	public float RayThickness = 0f;

	/// <summary>
	/// Converted to a pixel distance on the swipe recognizer in InitAwake; zero or below leaves the
	/// recognizer's own minimum distance in place.
	/// </summary>
	public float MinPercentagePartOfScreenForSwipe = 30f;

	/// <summary>
	/// Spacing of the raycasts, measured in seconds of finger-move time accumulated in
	/// rayCastTimer, not wall-clock time.
	/// </summary>
	public float PeriodicRayCastInterval = 0.001f;

	public bool VisualizeRaycasts = true;

	public float SpinFallRecoverTime = 3f;

	public float SpinRecoverTime = 5f;

	/// <summary>
	/// Seconds of recovery needed before spinCount drops by one; set to SpinRecoverTime or
	/// SpinFallRecoverTime by the spin level last played.
	/// </summary>
	private float recoverTime = 0f;

	private bool reactivateFrogWhenBackToIdle = false;

	private float fingerDownTime;

	private float fingerUpTime;

	private float nextRayCastTime;

	private float rayCastTimer;

	private bool swipeDetectionInProgress = false;

	/// <summary>
	/// Spin level from 0 to 2; it picks the twist animation in SpinFrog and decays in Update.
	/// </summary>
	private int spinCount;

	private float dropItemsDelay = 0.2f;

	private float recoverTimer;

	private bool recoverTimerActive;

	/// <summary>
	/// Set after a pull-away so that StartGestureFeedbackAfterHitBottom plays its feedback only
	/// once per pull-away.
	/// </summary>
	private bool isWaitingForHitGround;

	private Enums.BodyType swipeOverBody = Enums.BodyType.None;

	private FingerDownDetector fingerDownDetector;

	private FingerMotionDetector fingerMotionDetector;

	private FingerUpDetector fingerUpDetector;

	private SwipeRecognizer swipeRecognizer;

	private bool wasWalkingBeforeSwipe;

	private bool isInitialized;

	public static event AnnoyanceAction OnAnnoyance;

	/// <summary>
	/// Only publishes the singleton; component lookups and event hookups wait until
	/// LaunchController raises InitAwake, and Update stays idle until then.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		LaunchController.InitAwake += InitAwake;
	}

	private void InitAwake()
	{
		fingerDownDetector = GetComponent<FingerDownDetector>();
		fingerMotionDetector = GetComponent<FingerMotionDetector>();
		fingerUpDetector = GetComponent<FingerUpDetector>();
		swipeRecognizer = GetComponent<SwipeRecognizer>();
		// Example: with a screen width of 1080 and 30%, 100/30 is about 3.33, so MinDistance is
		// 1080/3.33, or 324 pixels.
		if (MinPercentagePartOfScreenForSwipe > 0f)
		{
			swipeRecognizer.MinDistance = (float)Screen.width / (100f / MinPercentagePartOfScreenForSwipe);
			swipeRecognizer.DistanceUnit = DistanceUnit.Pixels;
		}
		if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
		{
			GuiTextDebug.Debug("Setup MinSwipeDistance to " + MinPercentagePartOfScreenForSwipe + "% of Screen.width (" + Screen.width + ") = " + swipeRecognizer.MinDistance);
		}
		fingerDownDetector.OnFingerDown += MyOnFingerDown;
		fingerMotionDetector.OnFingerMove += MyOnFingerMove;
		fingerUpDetector.OnFingerUp += MyOnFingerUp;
		swipeRecognizer.OnGesture += MyOnSwipe;
		isInitialized = true;
	}

	/// <summary>
	/// Resets the per-swipe state; this is the only place that sets swipeDetectionInProgress to
	/// true, so a swipe counts only if it began with an allowed finger-down.
	/// </summary>
	private void InitSwipeCheck()
	{
		fingerDownTime = Time.time;
		swipeDetectionInProgress = true;
		swipeOverBody = Enums.BodyType.None;
		nextRayCastTime = 0f;
		rayCastTimer = 0f;
		if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
		{
			DebugController.Log(Time.time + " | SwipeDetection stated...");
		}
	}

	private void MyOnFingerDown(FingerDownEvent e)
	{
		// Only the first finger takes part, so extra touches cannot start or change a swipe.
		if (e.Finger.Index != 0)
		{
			return;
		}
		if (!AnimationController.Instance.GestureAllowed(Enums.GesturesType.Spin))
		{
			return;
		}
		InitSwipeCheck();
	}

	private void MyOnFingerMove(FingerMotionEvent e)
	{
		if (e.Finger.Index != 0)
		{
			return;
		}
		if (!AnimationController.Instance.GestureAllowed(Enums.GesturesType.Spin))
		{
			return;
		}
		// Once a body part has been found, later moves skip raycasting, so the first part touched
		// is kept.
		if (!swipeDetectionInProgress || swipeOverBody != Enums.BodyType.None)
		{
			return;
		}
		// The timer advances only on move events, and nextRayCastTime grows by one interval per
		// cast, so each move event triggers at most one cast.
		rayCastTimer += Time.deltaTime;
		if (rayCastTimer >= nextRayCastTime)
		{
			nextRayCastTime += PeriodicRayCastInterval;
			RaycastHit hitInfo = default(RaycastHit);
			// The finger position is in pixels; dividing by the screen size gives the 0 to 1
			// viewport coordinates that ViewportPointToRay expects.
			Ray ray = Camera.main.ViewportPointToRay(new Vector2(e.Finger.Position.x / (float)Screen.width, e.Finger.Position.y / (float)Screen.height));
			bool hasHit = false;
			if (RayThickness > 0f)
			{
				// The layer mask is inverted, so the ray hits every layer except those listed in
				// IgnoreLayerMask; the sphere radius is half of RayThickness.
				hasHit = Physics.SphereCast(ray, 0.5f * RayThickness, out hitInfo, float.PositiveInfinity, ~(int)IgnoreLayerMask);
			}
			else
			{
				hasHit = Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, ~(int)IgnoreLayerMask);
			}
			if (hasHit)
			{
				if (VisualizeRaycasts)
				{
					Debug.DrawLine(ray.origin, hitInfo.point, Color.green, 1f);
				}
				// Head and Body need an exact tag match, while any tag containing "Leg" counts as
				// a leg.
				if (hitInfo.collider.tag.Equals("Head"))
				{
					swipeOverBody = Enums.BodyType.Head;
				}
				else if (hitInfo.collider.tag.Equals("Body"))
				{
					swipeOverBody = Enums.BodyType.Body;
				}
				else if (hitInfo.collider.tag.Contains("Leg"))
				{
					swipeOverBody = Enums.BodyType.Leg;
				}
			}
			else if (VisualizeRaycasts)
			{
				Debug.DrawLine(ray.origin, ray.origin + ray.direction * 9999f, Color.red, 0.5f);
			}
		}
	}

	private void MyOnFingerUp(FingerUpEvent e)
	{
		// Records the lift time only for a swipe in progress, so an older value stays below
		// fingerDownTime and MyOnSwipe can tell it apart.
		if (e.Finger.Index == 0 && swipeDetectionInProgress)
		{
			fingerUpTime = Time.time;
		}
	}

	private void MyOnSwipe(SwipeGesture gesture)
	{
		// Both the Spin and the PullAway gestures must be allowed; otherwise the pending swipe is
		// dropped.
		if (!AnimationController.Instance.GestureAllowed(Enums.GesturesType.Spin) || !AnimationController.Instance.GestureAllowed(Enums.GesturesType.PullAway))
		{
			swipeDetectionInProgress = false;
			return;
		}
		if (!swipeDetectionInProgress)
		{
			if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
			{
				DebugController.Log(Time.time + " | Swipe happened, but no SwipeDetection in progress, abort!");
			}
			return;
		}
		wasWalkingBeforeSwipe = Walker.Instance.IsWalking;
		if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
		{
			DebugController.Log(Time.time + " Swipe " + gesture.Direction + " recognized, it took " + gesture.ElapsedTime + "s");
		}
		// fingerUpTime is only set while detection is in progress. If the swipe is recognized
		// before the finger lifts, the current time is used instead.
		float swipeEndTime = (fingerUpTime >= fingerDownTime) ? fingerUpTime : Time.time;
		// Example: with MaxSwipeTime 0.25, a finger down at 10.0 and up at 10.3 gives 0.3 seconds,
		// so the swipe is rejected.
		if (swipeEndTime - fingerDownTime >= MaxSwipeTime)
		{
			if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
			{
				DebugController.Log("The swipe took with " + (swipeEndTime - fingerDownTime) + "s to long, only less than " + MaxSwipeTime + "s are allowed");
			}
			swipeDetectionInProgress = false;
			return;
		}
		// If no raycast hit a body part during the move, the straight line from the swipe's start
		// to its end is tested against the frog instead.
		if (swipeOverBody == Enums.BodyType.None)
		{
			swipeOverBody = FrogInputHandler.Instance.CheckFrogIntersection(gesture.StartPosition, gesture.Position);
		}
		if (swipeOverBody == Enums.BodyType.None)
		{
			if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
			{
				DebugController.Log("The swipe did not hit a bodyPart, abort!");
			}
		}
		else
		{
			// A busy frog accepts the swipe only if its animation can be interrupted or it was
			// walking; the current effects are stopped and the animator speed is set back to 1
			// before the new animation starts.
			if (AnimationController.Instance.IsBusy)
			{
				if (AnimationController.Instance.InterruptibleAnimationPlaying() || wasWalkingBeforeSwipe)
				{
					if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
					{
						DebugController.Log(Time.time + " | Swipe while interruptible Animation is playing, interrupt Animation and apply the swipe now!");
					}
					AnimationController.Instance.SetTickle(false);
					AnimationController.Instance.LockFrog();
					AnimationController.Instance.StopCurrentAnimationFx();
				}
				else
				{
					if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
					{
						DebugController.Log("Currently playing animation '" + AnimationController.Instance.GetCurrentAnimationName() + "' is not interruptible, so abort the swipe!");
					}
					swipeDetectionInProgress = false;
					return;
				}
				FrogIk.Instance.Animator.speed = 1f;
			}
			FingerGestures.SwipeDirection direction = gesture.Direction;
			// A leg swipe pulls the frog away rather than spinning it. The trigger depends on both
			// the swipe direction and the way the frog faces; for example, a left swipe on a frog
			// facing Left plays GoToPullAwayBack.
			if (swipeOverBody == Enums.BodyType.Leg)
			{
				Enums.Direction direction2 = Walker.GetFacingDirection();
				// While the frog walks and is in or entering idle, no pull-away plays; only
				// reactivation is scheduled, which also ends detection.
				if (Walker.Instance.IsWalking && AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.IdleState))
				{
					Invoke("SetFrogReactivationStart", 1f);
					return;
				}
				switch (direction)
				{
				case FingerGestures.SwipeDirection.Left:
					if (wasWalkingBeforeSwipe)
					{
						Walker.Instance.InterruptWalk();
					}
					switch (direction2)
					{
					case Enums.Direction.Forward:
						if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
						{
							DebugController.Log("Swipe to Left: Frog is facing " + direction2 + ", play GoToPullAwayRight");
						}
						StartAnimationSequence("GoToPullAwayRight");
						Player.Instance.GesturesPerSession.PullAway++;
						break;
					case Enums.Direction.Left:
						if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
						{
							DebugController.Log("Swipe to Left: Frog is facing " + direction2 + ", play GoToPullAwayBack");
						}
						StartAnimationSequence("GoToPullAwayBack");
						Player.Instance.GesturesPerSession.PullAway++;
						break;
					case Enums.Direction.Right:
						if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
						{
							DebugController.Log("Swipe to Left: Frog is facing " + direction2 + ", play GoToPullAwayFront");
						}
						StartAnimationSequence("GoToPullAwayFront");
						Player.Instance.GesturesPerSession.PullAway++;
						break;
					default:
						DebugController.LogWarning("FacingDirection " + direction2 + " while swipe o Left, what to do?");
						break;
					}
					break;
				case FingerGestures.SwipeDirection.Right:
					if (wasWalkingBeforeSwipe)
					{
						Walker.Instance.InterruptWalk();
					}
					switch (direction2)
					{
					case Enums.Direction.Forward:
						if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
						{
							DebugController.Log("Swipe to Right: Frog is facing " + direction2 + ", play GoToPullAwayLeft");
						}
						StartAnimationSequence("GoToPullAwayLeft");
						Player.Instance.GesturesPerSession.PullAway++;
						break;
					case Enums.Direction.Left:
						if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
						{
							DebugController.Log("Swipe to Right: Frog is facing " + direction2 + ", play GoToPullAwayFront");
						}
						StartAnimationSequence("GoToPullAwayFront");
						Player.Instance.GesturesPerSession.PullAway++;
						break;
					case Enums.Direction.Right:
						if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
						{
							DebugController.Log("Swipe to Right: Frog is facing " + direction2 + ", play GoToPullAwayBack");
						}
						StartAnimationSequence("GoToPullAwayBack");
						Player.Instance.GesturesPerSession.PullAway++;
						break;
					default:
						DebugController.LogWarning("FacingDirection " + direction2 + " while swipe o Right, what to do?");
						break;
					}
					break;
				default:
					if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
					{
						GuiTextDebug.Debug("Swipe was not Left or Right, it was to " + direction + " so nothing will happen!");
					}
					return;
				}
				// The feedback and vibration for the pull-away are deferred until
				// StartGestureFeedbackAfterHitBottom is called.
				isWaitingForHitGround = true;
				Invoke("SetFrogReactivationStart", 1f);
				Invoke("SendDropItem", dropItemsDelay);
				if (SpinTheFrog.OnAnnoyance != null)
				{
					SpinTheFrog.OnAnnoyance();
				}
				return;
			}
			// Only Head, Arm and Body go on to spin; any other part ends the swipe here.
			if (swipeOverBody != Enums.BodyType.Head && swipeOverBody != Enums.BodyType.Arm && swipeOverBody != Enums.BodyType.Body)
			{
				return;
			}
			// Stops the spin-level decay while a spin plays; Update turns it back on once the frog
			// is idle again.
			recoverTimerActive = false;
			switch (direction)
			{
			// The side passed to SpinFrog is the opposite of the swipe direction: a left swipe
			// plays the Right twist.
			case FingerGestures.SwipeDirection.Left:
				AnimationController.Instance.LockFrog();
				SpinFrog(Enums.Side.Right, SpinTranstion.FromIdle);
				break;
			case FingerGestures.SwipeDirection.Right:
				AnimationController.Instance.LockFrog();
				SpinFrog(Enums.Side.Left, SpinTranstion.FromIdle);
				break;
			default:
				if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
				{
					GuiTextDebug.Debug("Swipe was not Left or Right, it was to " + direction + " so nothing will happen!");
				}
				return;
			}
			// Reactivation is armed after one second, which also clears swipeDetectionInProgress
			// so a new finger-down is needed.
			Invoke("SetFrogReactivationStart", 1f);
			Invoke("SendDropItem", dropItemsDelay);
		}
	}

	public void StartGestureFeedbackAfterHitBottom(Enums.Gesture gesture)
	{
		DebugController.Log("StartGestureFeedbackAfterHitBottom(" + gesture + ") -> isWaitingForHitGround = " + isWaitingForHitGround);
		// Acts only while a pull-away is waiting, so repeated calls give a single feedback.
		if (isWaitingForHitGround)
		{
			isWaitingForHitGround = false;
			FeedbackAnimationController.Instance.StartAnimationFeedbackForGesture(gesture);
			SendVibrationOrder();
		}
	}

	private void SendVibrationOrder()
	{
		AnimationController.Instance.ApplyVibrationFeetbackAtFrogPos();
	}

	private void StartAnimationSequence(string animationTrigger, NeedAffection needAffection = null)
	{
		if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
		{
			DebugController.Log("StartAnimationSequence(" + animationTrigger + ")");
		}
		AnimationController.Instance.LockFrog();
		FrogIk.Instance.Animator.SetTrigger(animationTrigger);
		// Triggers containing "GoTo" also clear the animator's in-state-machine flags.
		if (animationTrigger.Contains("GoTo"))
		{
			AnimatorController.Instance.ResetInStateMachineFlags();
		}
		if (needAffection != null)
		{
			AffectPlayerNeeds(needAffection);
		}
		Invoke("SendDropItem", dropItemsDelay);
	}

	private void SendDropItem()
	{
		if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
		{
			UnityEngine.MonoBehaviour.print("SendDropItem() called...");
		}
		AnimationController.Instance.DropItem();
		// A toy animation in progress is paused along with the drop.
		if (ToyController.Instance.PlayingWithToySession)
		{
			ToyController.Instance.PauseCurrentToyAnimation();
		}
	}

	private void SetFrogReactivationStart()
	{
		swipeDetectionInProgress = false;
		// During a toy session reactivation is not armed, so Update does not reactivate the frog
		// or resume walking.
		if (!ToyController.Instance.PlayingWithToySession)
		{
			reactivateFrogWhenBackToIdle = true;
		}
	}

	private void SpinFrog(Enums.Side side, SpinTranstion spinTranstion)
	{
		if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
		{
			DebugController.Log("SpinFrog(" + side + ")");
		}
		FrogIk.Instance.SetIkModeTo(Enums.IkModes.Animation);
		LookController.Instance.StopLookAtModeInstantly();
		// The level picks the animator bool: level 0 sets "GoToTwist" plus the side, and levels 1
		// and 2 add "02" or "03". The third level also uses the shorter SpinFallRecoverTime and
		// schedules a vibration 4.02 seconds later.
		switch (spinCount)
		{
		case 0:
			FrogIk.Instance.Animator.SetBool("GoToTwist" + side, value: true);
			AnimatorController.Instance.ResetInStateMachineFlags();
			recoverTime = SpinRecoverTime;
			FeedbackAnimationController.Instance.StartAnimationFeedbackForGesture(Enums.Gesture.SwipeBodyLeftRight1);
			Player.Instance.GesturesPerSession.Spin1++;
			break;
		case 1:
			FrogIk.Instance.Animator.SetBool("GoToTwist" + side + "02", value: true);
			AnimatorController.Instance.ResetInStateMachineFlags();
			recoverTime = SpinRecoverTime;
			FeedbackAnimationController.Instance.StartAnimationFeedbackForGesture(Enums.Gesture.SwipeBodyLeftRight2);
			Player.Instance.GesturesPerSession.Spin2++;
			break;
		case 2:
			FrogIk.Instance.Animator.SetBool("GoToTwist" + side + "03", value: true);
			Invoke("SendVibrationOrder", 4.02f);
			AnimatorController.Instance.ResetInStateMachineFlags();
			recoverTime = SpinFallRecoverTime;
			FeedbackAnimationController.Instance.StartAnimationFeedbackForGesture(Enums.Gesture.SwipeBodyLeftRight3);
			Player.Instance.GesturesPerSession.Spin3++;
			break;
		}
		// The level stops at 2, so further spins repeat the third twist and raise OnAnnoyance
		// instead of going higher.
		if (spinCount + 1 <= 2)
		{
			spinCount++;
		}
		else if (SpinTheFrog.OnAnnoyance != null)
		{
			SpinTheFrog.OnAnnoyance();
		}
		// Recovery is always counted from the latest spin.
		recoverTimer = 0f;
	}

	private void AffectPlayerNeeds(NeedAffection needAffection)
	{
		// Fun is raised only while it is below 100 percent.
		if (NeedController.Instance.GetFunPercentage() < 100f)
		{
			Player.Instance.ChangePlayerStates(EffectType.Fun, needAffection.Fun);
		}
	}

	private void Update()
	{
		if (!isInitialized)
		{
			return;
		}
		if (recoverTimerActive)
		{
			recoverTimer += Time.deltaTime;
		}
		// Reactivation waits until the animator is idle and not in a transition on layer 0, so a
		// returning animation is not cut short.
		if (reactivateFrogWhenBackToIdle && AnimatorController.Instance.IsInIdleState() && !FrogIk.Instance.Animator.IsInTransition(0))
		{
			// A walk that was interrupted resumes instead of a full reactivation; the early return
			// skips the decay check for this frame only.
			if (wasWalkingBeforeSwipe)
			{
				if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
				{
					DebugController.Log("Frog was walking before, so let him continue his walk!");
				}
				Walker.Instance.ContinueWalk();
				reactivateFrogWhenBackToIdle = false;
				recoverTimerActive = true;
				return;
			}
			else
			{
				if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
				{
					UnityEngine.MonoBehaviour.print(Time.time + " | Frog done with spinning or back on his feet, reactivate Frog now!");
				}
				reactivateFrogWhenBackToIdle = false;
				recoverTimerActive = true;
				AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(5f);
				AnimationController.Instance.ReactivateFrog();
			}
		}
		// Example after a third-level spin: spinCount is 2 and recoverTime is SpinFallRecoverTime
		// (3). After more than 3 seconds of active recovery it drops to 1, and after another 3
		// seconds to 0, unless a new spin resets recoverTime first.
		if (recoverTimerActive && spinCount > 0 && recoverTimer > recoverTime)
		{
			if (AnimationController.Instance.DebugOutput.ConsoleSwipe)
			{
				UnityEngine.MonoBehaviour.print(Time.time + " | Reduce SpinCount from " + spinCount + " to " + (spinCount - 1));
			}
			spinCount--;
			recoverTimer = 0f;
			if (spinCount == 2)
			{
				recoverTime = SpinRecoverTime;
			}
		}
	}
}
