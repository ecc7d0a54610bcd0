/*
 * Moves a character singleton, FrogIk.Instance, along the world X axis by walking, by jumping out
 * of the scene and back, and plays footstep sounds that follow its animator states. Awake only
 * registers InitAwake with LaunchController, and isInitialized gates Update and FixedUpdate until
 * InitAwake has run. WalkToPoint and WalkToCenter store a target and call InitMovement, which
 * picks a turn animation and sets walkState. FixedUpdate then advances walkState until
 * ReactivateFrogInteraction ends the sequence. The jump coroutines run as TaskManagerTask objects,
 * wait for walkState Stand, hold it at Jump while an iTween moves the character, then set it back.
 * Each frame Update reads the animator's base layer, CheckStepSoundState picks a footstep sequence
 * from the state being entered, and PlayStepSounds fires its sounds.
 */
using System;
using System.Collections;
using System.Security.Principal;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Walker : MonoBehaviour
{

	/// <summary>
	/// Static handle to the component; Awake overwrites it, so the most recently awoken Walker is
	/// the one other code reaches.
	/// </summary>
	public static Walker Instance;

	/// <summary>
	/// Normalized time in the stage-jump animator state at which the horizontal tween may start;
	/// ReadyForStageJump waits for it and GetJumpTime measures from it.
	/// </summary>
	public float JumpStartNormTime = 0.155f;
	/// <summary>
	/// Normalized time where the jump's airborne window ends; GetJumpTime turns JumpEndNormTime -
	/// JumpStartNormTime into seconds of tween.
	/// </summary>
	public float JumpEndNormTime = 0.545f;

	/// <summary>
	/// Enables the arrow-key test input in Update and the extra log lines in DoJumpOutOfScene.
	/// </summary>
	public bool _debug = false;

	//StepSoundHandling
	private SoundController soundController;

	/// <summary>
	/// Footstep sound names handed to SoundController.Play in round-robin order by
	/// GetNextStepSound.
	/// </summary>
	public String[] Footsteps;
	/// <summary>
	/// Frame offset added to every footstep frame value before it is converted to seconds or to
	/// normalized time.
	/// </summary>
	public float SoundFramesDelay = 0;
	
	/// <summary>
	/// Animation frames between two footsteps while walking forward; InitAwake turns it into
	/// walkForwardStepSoundFrameTime.
	/// </summary>
	public float WalkForwardStepSoundFrameInterval;
	private float walkForwardStepSoundFrameTime;
	/// <summary>
	/// Frame numbers inside each turn clip at which a footstep plays; CalcStepSoundTimes converts
	/// each array into the matching normalized-time array below it.
	/// </summary>
	public float[] TurnLeft90StepSoundFrames;
	private float[] turnLeft90StepSoundTimes;
	public float[] TurnRight90StepSoundFrames;
	private float[] turnRight90StepSoundTimes;
	public float[] TurnLeft180StepSoundFrames;
	private float[] turnLeft180StepSoundTimes;

	/// <summary>
	/// The active footstep sequence; none means idle, and InitStepSounds only starts a new sequence
	/// while the mode is none.
	/// </summary>
	enum StepSoundsMode { WalkFwd, TurnLeft90, TurnRight90, TurnLeft180, TurnRight180, StepForward, none };

	/// <summary>
	/// Next position in Footsteps; GetNextStepSound wraps it with a modulo.
	/// </summary>
	private int stepSoundIndex = 0;
	/// <summary>
	/// Becomes true once the animator's base state has actually entered the state the sequence
	/// belongs to; footsteps only fire after that.
	/// </summary>
	private bool stepSoundsPlaying = false;
	/// <summary>
	/// Index into the current turn's normalized-time array of the next footstep still to play.
	/// </summary>
	private int currentStepSound = 0;

	/// <summary>
	/// Blend fields used only by InitBlendWalk and BlendWalk to ramp curWalkSpeed between fromSpeed
	/// and toSpeed.
	/// </summary>
	private float blendTimeTo;
	private float blendTime = 0.67f;
	private float blendWalkStartTime;
	private float curWalkSpeed;
	private Enums.Direction facingDirection;
	private float fromSpeed;
	/// <summary>
	/// Inspector X bounds; the methods here do not read them.
	/// </summary>
	public float LeftXPosEnd = -1;
	private bool keepAspect;
	/// <summary>
	/// Speed that InitBlendWalk ramps up to, in world units per second as FixedUpdate applies it.
	/// </summary>
	public float maxWalkSpeed = 1.5f;
	private Enums.AnimationType walkAnimationType = Enums.AnimationType.None;
	/// <summary>
	/// Default arrival tolerance in world units; InitMovement uses it unless minTargetDistance is
	/// positive, and NeedToWalkBackToCenter compares |x| against it.
	/// </summary>
	public float PositionError = 0.25f;
	/// <summary>
	/// Chosen by WalkToPoint or WalkToCenter; ReactivateFrogInteraction reactivates the frog only
	/// when it is Unlocked.
	/// </summary>
	private Enums.LockMode lockStateAfterSequence = Enums.LockMode.Unlocked;
	
	public bool showDebug = false;
	private bool showDebugDetails = false;
	private bool advancedSettings = false;
	/// <summary>
	/// Direction of travel: Left or Right while walking, Forward while turning to face the camera.
	/// </summary>
	private Enums.Direction targetDirection;
	public float RightXPosEnd = 1;
	/// <summary>
	/// Which footstep sequence PlayStepSounds is currently driving.
	/// </summary>
	private Walker.StepSoundsMode currentStepSoundSequence = Walker.StepSoundsMode.none;
	
	public float StepVolumeTurn = 0.5f;
	public float StepVolumeWalk = 1f;
	/// <summary>
	/// Distance before the target at which the Walk state switches to StopWalk, scaled by animator
	/// speed so the stop animation has room; at speed 2 the stop begins 0.67 units early.
	/// </summary>
	public float StopDistanceAtAnimationSpeedOne = 0.335f;
	private Vector3 startPosition;
	private Transform thisTransform;
	/// <summary>
	/// Absolute Time.time at which the current turn animation should be over; the
	/// RotatingToFaceCamera state waits for it.
	/// </summary>
	private float timeToRotationEnd;
	private float toSpeed;
	/// <summary>
	/// FixedUpdate only translates the transform while this is true, and only when DoRootMovement
	/// is also set.
	/// </summary>
	private bool walk = false;
	public float WalkAnimationSpeed = 1f;
	private bool stopNow = false;
	private float walkSpeedAtBlendStart;
	/// <summary>
	/// Current phase of the walk state machine; the jump coroutines also set it to Jump and back to
	/// Stand.
	/// </summary>
	public Enums.WalkState walkState;
	/// <summary>
	/// Target X of the current walk; ContinueWalk reuses it to restart an interrupted walk.
	/// </summary>
	private float walkTargetX;
	private float walkTargetXSlider;

	/// <summary>
	/// When false, FixedUpdate never translates this transform itself and any movement comes from
	/// the animation.
	/// </summary>
	public bool DoRootMovement = false;
	
	/// <summary>
	/// Base-layer state cached once per frame by Update for CheckStepSoundState and PlayStepSounds.
	/// </summary>
	private AnimatorStateInfo currentBaseState;
	/// <summary>
	/// Animator state hash of the final turn to face the camera; when that state becomes current
	/// the idle mood is reset.
	/// </summary>
	private int animatorHashOfLastAnimation = 0;
	/// <summary>
	/// True once the idle mood no longer needs resetting for this sequence, so
	/// ReactivateFrogInteraction and the rotation state skip the reset.
	/// </summary>
	private bool resetMood  =false;

	/// <summary>
	/// True from InitMovement until ReactivateFrogInteraction or ResetWalkState; InterruptWalk
	/// leaves it set so ContinueWalk can resume.
	/// </summary>
	private bool isWalking = false;
	public bool IsWalking { get { return isWalking; } }

	/// <summary>
	/// Set at the end of InitAwake; an exception thrown inside InitAwake leaves it false and both
	/// update loops stay idle.
	/// </summary>
	private bool isInitialized = false;

	private void Awake() {
		Instance = this;

		// Setup waits for LaunchController's InitAwake event instead of running here.
		LaunchController.InitAwake += InitAwake;
	}

	private void InitAwake() {
		thisTransform = transform;
		// startPosition is recorded from this transform, which may differ from FrogIk.Instance's
		// transform that every other method moves.
		startPosition = thisTransform.position;

		// Needs an object tagged GameController carrying a SoundController.
		soundController = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundController>();

		//StepSound Calculation
		AnimationSettings animationSettings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.WalkForwardLeft);
		if (animationSettings == null) {
			DebugController.LogWarning("No AnimationSettings to Animation " + Enums.AnimationType.WalkForwardLeft + " were found => Can't calculate walkForwardStepSoundFrameTime!");
		} else {
			// Seconds between footsteps, compared against seconds accumulated in
			// nextWalkFwdTimer. Example: interval 10, delay 2 at 30 fps gives (10 + 2) / 30 = 0.4.
			walkForwardStepSoundFrameTime = (WalkForwardStepSoundFrameInterval + SoundFramesDelay) / animationSettings.AnimationClip.frameRate;
		}

		// Each turn gets its own normalized-time array; CalcStepSoundTimes throws on an empty
		// frame array, which stops InitAwake before isInitialized is set.
		turnLeft90StepSoundTimes = CalcStepSoundTimes(TurnLeft90StepSoundFrames, Enums.AnimationType.TurnLeft90);
		turnRight90StepSoundTimes = CalcStepSoundTimes(TurnRight90StepSoundFrames, Enums.AnimationType.TurnRight90);
		turnLeft180StepSoundTimes = CalcStepSoundTimes(TurnLeft180StepSoundFrames, Enums.AnimationType.TurnLeft180);

		isInitialized = true;
	}

	/// <summary>
	/// Converts frame numbers into fractions of a clip, the scale of
	/// AnimatorStateInfo.normalizedTime, so PlayStepSoundSequence can compare them directly.
	/// Returns null when the clip has no AnimationSettings.
	/// </summary>
	private float[] CalcStepSoundTimes(float[] StepSoundFrames, Enums.AnimationType AnimationType)
	{
		if (StepSoundFrames.Length == 0) {
			throw new IdentityNotMappedException("StepSoundFrames not set!");
		}

		AnimationSettings animationSettings = AnimationController.Instance.GetAnimationSettings(AnimationType);
		if (animationSettings == null)
		{
			DebugController.LogWarning("No AnimationSettings to Animation " + AnimationType + " were found => Can't calculate StepSoundTimes!");
			return null;
		}

		float length = animationSettings.GetAnimationLength();
		// Total frame count of the clip; a 1 s clip at 30 fps gives 30.
		int frames = Mathf.RoundToInt(length * animationSettings.AnimationClip.frameRate);

		float[] StepSoundTimes = new float[StepSoundFrames.Length];

		for (int i = 0; i < StepSoundFrames.Length; i++) {
			// Example: frame 12 with SoundFramesDelay 2 in a 30-frame clip gives (12 + 2) / 30 ≈
			// 0.467 of the clip.
			StepSoundTimes[i] = (StepSoundFrames[i] + SoundFramesDelay) / frames;
		}

		return StepSoundTimes;
	}

	public Enums.WalkState GetWalkState() {
		return walkState;
	}

	/// <summary>
	/// Sets the walk flag for the current side and moves to Walk; a Forward or Back targetDirection
	/// sets no flag but still enters Walk.
	/// </summary>
	private void StartWalk()
	{
		if (this.targetDirection == Enums.Direction.Left) {
			AnimationController.Instance.SetAnimationFlag(Enums.AnimationType.WalkForwardLeft, true);
		}
		
		if (this.targetDirection == Enums.Direction.Right) {
			AnimationController.Instance.SetAnimationFlag(Enums.AnimationType.WalkForwardRight, true);
		}
		
		this.walkState = Enums.WalkState.Walk;
	}
	
	/// <summary>
	/// Only clears the walk animation flag; callers set walkState themselves.
	/// </summary>
	private void StopWalk()
	{
		if (this.targetDirection == Enums.Direction.Left) {
			AnimationController.Instance.SetAnimationFlag(Enums.AnimationType.WalkForwardLeft, false);
		}
		
		if (this.targetDirection == Enums.Direction.Right) {
			AnimationController.Instance.SetAnimationFlag(Enums.AnimationType.WalkForwardRight, false);
		}
	}


	/// <summary>
	/// Cancels every jump at once: stops iTween tweens on the character, forces Stand and stops all
	/// three jump tasks, so a new jump never runs alongside an old one.
	/// </summary>
	public void StopJumpTo() {
		iTween.Stop(FrogIk.Instance.gameObject);
		walkState = Enums.WalkState.Stand;

		if (jumpToTask != null) {
			jumpToTask.Stop();
		}

		if (doJumpBackIntoSceneTask != null) {
			doJumpBackIntoSceneTask.Stop();
		}

		if (doJumpOutOfSceneTask != null) {
			doJumpOutOfSceneTask.Stop();
		}
	}

	/// <summary>
	/// Only acts while a walk is in progress; it drops the walk and marks the AnimationController
	/// as not busy, without touching animator flags.
	/// </summary>
	public void ResetWalkState() {
		if (isWalking) {
			isWalking = false;
			walkState = Enums.WalkState.Stand;
			AnimationController.Instance.IsBusy = false;
		}
	}

	/// <summary>
	/// Replaces any running jump with a tween to posX.
	/// </summary>
	public void JumpTo(float posX) {
		StopJumpTo();
		jumpToTask = new TaskManagerTask(DoJumpTo(posX), true);
	}

	TaskManagerTask jumpToTask;

	/// <summary>
	/// X position given to the latest DoJumpTo or DoJumpOutOfScene; DoJumpBackIntoScene uses it to
	/// decide on its delay.
	/// </summary>
	float finaljumpXPos = 0;

	/// <summary>
	/// Closes the menu, triggers the jump animation, waits until ReadyForStageJump allows take-off
	/// and then tweens X over GetJumpTime seconds; unlike the other jumps it does not change
	/// walkState.
	/// </summary>
	private IEnumerator DoJumpTo(float xPos) {
		finaljumpXPos = xPos;

		AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.CloseMenuUnlock);

		FrogIk.Instance.Animator.speed = 1;
		FrogIk.Instance.Animator.SetTrigger(AnimatorParams.GoToJumpStageHash);

		// Polled once per frame until the animator reaches the take-off point.
		while (!ReadyForStageJump()) {
			yield return new WaitForEndOfFrame();
		}

		// easeInOutSine makes the horizontal motion start and end slowly, matching the leap.
		iTween.MoveTo(FrogIk.Instance.gameObject, iTween.Hash("x", xPos, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", GetJumpTime()));
	}

	/// <summary>
	/// Jumps toward -3.5 * jumpDirection and finally places the character at xPos * jumpDirection.
	/// </summary>
	public void JumpOutOfScene(int jumpDirection = 1, bool doJumpAnimation = true, float xPos = -4f) {
		StopJumpTo();

		// A character more than 3 units from the center counts as already out of the scene, so
		// nothing is started.
		if (Mathf.Abs(FrogIk.Instance.transform.position.x) > 3f) {
			return;
		}

		doJumpOutOfSceneTask = new TaskManagerTask(DoJumpOutOfScene(jumpDirection, doJumpAnimation, xPos), true);
	}


	/// <summary>
	/// Decides if the animator has reached the take-off point of the stage jump, in one of three
	/// ways. Looping from a state into itself, it waits until the next state's normalized time lies
	/// in [JumpStartNormTime, 2 * JumpStartNormTime], which is [0.155, 0.31] with the defaults.
	/// Transitioning into StageJumpState, it is ready once the next state reaches
	/// JumpStartNormTime. Outside a transition, StageJumpState must be current with normalized time
	/// at least JumpStartNormTime.
	/// </summary>
	private bool ReadyForStageJump() {
		if (FrogIk.Instance.Animator.IsInTransition(0)) {
			if (FrogIk.Instance.Animator.GetCurrentAnimatorStateInfo(0).nameHash == FrogIk.Instance.Animator.GetNextAnimatorStateInfo(0).nameHash) {
				//In Transition and repeatedly going downwards - just wait. Otherwise jump immediately for faster transition and quick completion
				//One loop is about 1.65 with JumpStartNormTime 0.155 and JumpEndNormTime 0.545
				float time = FrogIk.Instance.Animator.GetNextAnimatorStateInfo(0).normalizedTime;
				return time >= JumpStartNormTime && time <= JumpStartNormTime * 2;
			} else {
				//Repeatedly Jump towards StageJumpState
				if (AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.StageJumpState, 0)) {
					return FrogIk.Instance.Animator.GetNextAnimatorStateInfo(0).normalizedTime >= JumpStartNormTime;
				} else {
					// Any other transition is not the jump yet, so keep waiting.
					return false;
				}
			}
		} else {
			//Not In transition - wait until we are in the transition time phase
			return AnimatorController.Instance.AnimatorInState(AnimatorStates.StageJumpState, 0) && AnimatorController.Instance.GetNormalizedTime(0) >= JumpStartNormTime;
		}
	}

	/// <summary>
	/// Seconds of the tween, taken as the airborne fraction of the jump clip and scaled by animator
	/// speed. Example: a 2 s clip at speed 1 gives 2 * (0.545 - 0.155) = 0.78 s.
	/// </summary>
	private float GetJumpTime() {
		float time = JumpEndNormTime - JumpStartNormTime;
		AnimationSettings settings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.JumpSkateboard);

		if (settings != null)
			return settings.GetAnimationLength() / FrogIk.Instance.Animator.speed * time;

		// Without AnimationSettings for JumpSkateboard the tween lasts a fixed second.
		return 1f;
	}

	TaskManagerTask doJumpOutOfSceneTask;

	/// <summary>
	/// Waits for Stand, holds walkState at Jump, tweens off-screen, then snaps to the final
	/// position. With the defaults, direction 1 and xPos -4, the tween goes to -3.5 and the
	/// character is set to -4; direction -1 gives 3.5 and then 4.
	/// </summary>
	private IEnumerator DoJumpOutOfScene(int jumpDirection, bool doJumpAnimation, float xPos) {

		finaljumpXPos = xPos;

		if (_debug) {
			DebugController.Log("DoJumpOutOfScene(" + jumpDirection + ", " + doJumpAnimation + ", " + xPos);
		}

		//Wait until we are not busy in walker anymore
		while (walkState != Enums.WalkState.Stand) {
			// Polls every half second so a walk or another jump in progress finishes first.
			yield return new WaitForSeconds(0.5f);
		}
		walkState = Enums.WalkState.Jump;

		float jumpTime;

		// With the jump animation the tween is eased and waits for take-off; without it the
		// character slides linearly in 0.35 s.
		if (doJumpAnimation) {
			FrogIk.Instance.Animator.speed = 1;
			FrogIk.Instance.Animator.SetTrigger(AnimatorParams.GoToJumpStageHash);

			while (!ReadyForStageJump()) {
				yield return new WaitForEndOfFrame();
			}

			jumpTime = 0.65f;
			
			iTween.MoveTo(FrogIk.Instance.gameObject, iTween.Hash("x", -3.5f * jumpDirection, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", jumpTime));
		} else {
			jumpTime = 0.35f;

			iTween.MoveTo(FrogIk.Instance.gameObject, iTween.Hash("x", -3.5f * jumpDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", jumpTime));
		}

		if (_debug) {
			DebugController.Log("Starting jump movement via iTween, with jumpTime " + jumpTime);
		}

		// The extra 0.05 s lets the tween finish before it is stopped and overridden.
		yield return new WaitForSeconds(jumpTime + 0.05f);

		iTween.Stop(FrogIk.Instance.gameObject);
		// Sets X directly so the final position does not depend on where the tween ended.
		FrogIk.Instance.transform.position = new Vector3(xPos * jumpDirection, FrogIk.Instance.transform.position.y, FrogIk.Instance.transform.position.z);
		
		SetToFaceCamera();

		//We are done, Idle command can be sent
		walkState = Enums.WalkState.Stand;
	}

	/// <summary>
	/// Sets world yaw to 180 only when it differs; 180 falls in the Forward range of
	/// GetFacingDirection, though that method reads local yaw.
	/// </summary>
	private void SetToFaceCamera() {
		if (System.Math.Abs(FrogIk.Instance.transform.eulerAngles.y - 180) > float.Epsilon) {
			Vector3 eulerAngles = FrogIk.Instance.transform.eulerAngles;
			eulerAngles.y = 180;

			FrogIk.Instance.transform.eulerAngles = eulerAngles;
		}
	}

	TaskManagerTask doJumpBackIntoSceneTask;

	/// <summary>
	/// Does nothing when the character is already within 0.25 units of the center.
	/// </summary>
	public void JumpBackIntoScene(bool withDelay = true, Enums.Direction fromDirection = Enums.Direction.Left) {
		if (Mathf.Abs(FrogIk.Instance.transform.position.x) < 0.25f) {
			return;
		}

		StopJumpTo();
		doJumpBackIntoSceneTask = new TaskManagerTask(DoJumpBackIntoScene(withDelay, fromDirection), true);
	}

	/// <summary>
	/// Waits for Stand, optionally pauses, triggers the jump animation, places the character at x =
	/// -2 or 2 by fromDirection and tweens it to 0 over GetJumpTime. Directions other than Left and
	/// Right keep the current X as the start.
	/// </summary>
	private IEnumerator DoJumpBackIntoScene(bool withDelay = true, Enums.Direction fromDirection = Enums.Direction.Left) {
		while (walkState != Enums.WalkState.Stand) {
			yield return new WaitForSeconds(0.5f);
		}


		//Wait
		if (withDelay) {
			// The 1.5 s pause applies only when |x| exceeds 0.75 * finaljumpXPos; with
			// finaljumpXPos -4 the threshold is -3, which every absolute value exceeds, so the
			// pause always happens.
			if (System.Math.Abs(FrogIk.Instance.transform.position.x) > finaljumpXPos * 0.75f) {
				yield return new WaitForSeconds(1.5f);
			}
		}

		// Jump blocks other jumps, which wait for Stand, until the landing below.
		walkState = Enums.WalkState.Jump;

		FrogIk.Instance.Animator.speed = 1;
		FrogIk.Instance.Animator.SetTrigger(AnimatorParams.GoToJumpStageHash);

		while (!ReadyForStageJump()) {
			yield return new WaitForEndOfFrame();
		}

		// The jump starts after the take-off wait, so the snap to the entry side happens while the
		// character is already in its leap.
		if (fromDirection == Enums.Direction.Left) {
			FrogIk.Instance.transform.position = new Vector3(-2, FrogIk.Instance.transform.position.y, FrogIk.Instance.transform.position.z);
		}

		if (fromDirection == Enums.Direction.Right) {
			FrogIk.Instance.transform.position = new Vector3(2, FrogIk.Instance.transform.position.y, FrogIk.Instance.transform.position.z);
		}

		float jumpTime = GetJumpTime();
		
		iTween.MoveTo(FrogIk.Instance.gameObject, iTween.Hash("x", 0, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", jumpTime));

		yield return new WaitForSeconds(jumpTime + 0.05f);

		// Stand is set only after the tween time plus 0.05 s, matching DoJumpOutOfScene.
		walkState = Enums.WalkState.Stand;

		//If level up happened during jump - we can now start the level up animation
		if (GUIController.Instance.IsGuiPreparedForLevelUp()) {
			AnimationController.Instance.StartLevelUpAnimation();
		}
	}


	/// <summary>
	/// Only sets a flag; FixedUpdate's Walk state reads it and stops regardless of the distance
	/// left, and InitMovement clears it for the next walk.
	/// </summary>
	public void StopWalkNow()
	{
		if (isWalking) {
			this.stopNow = true;
		}
	}

	/// <summary>
	/// Walks to X = 0. A tutorial hands the request to Crawler, and when the camera is already in
	/// menu position nothing happens and isWalking is left as it was.
	/// </summary>
	public void WalkToCenter(Enums.LockMode lockStateAfterSequence = Enums.LockMode.Unlocked, float minTargetDistance = -1)
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial()) {
			DebugController.Log("Walker.WalkToCenter() redirected to Crawler, because still in Tutorial!");
			Crawler.Instance.CrawlToCenter(lockStateAfterSequence);
			return;
		}

		//You can only control the lockstate, but you have to decide if you want to lock or unlock the frog
		if (lockStateAfterSequence != Enums.LockMode.Unlocked && lockStateAfterSequence != Enums.LockMode.Locked) {
			// Only Locked and Unlocked are accepted; any other LockMode throws before any state
			// changes.
			throw new System.ComponentModel.InvalidEnumArgumentException("Only use Enums.LockMode.[Un/Locked]!");
		}

		//you are at position already
		if (CameraPathController.Instance.IsInMenuPosition) {
			return;
		}

		if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
			DebugController.Log("Check if I have to walk back to the center now!");
		}

		// A minTargetDistance of zero or less keeps PositionError as the arrival tolerance in
		// InitMovement.
		this.walkTargetX = 0f;
		this.lockStateAfterSequence = lockStateAfterSequence;
		this.InitMovement(minTargetDistance);
	}

	/// <summary>
	/// Same checks as WalkToCenter without the menu-position shortcut; the target may be any X.
	/// </summary>
	public void WalkToPoint(float pointOnXAxis, Enums.LockMode lockStateAfterSequence = Enums.LockMode.Unlocked, float minTargetDistance = -1)
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial()) {
			DebugController.Log("Walker.WalkToCenter() redirected to Crawler, because still in Tutorial!");
			Crawler.Instance.CrawlToPoint(pointOnXAxis, lockStateAfterSequence);
			return;
		}

		//You can only control the lockstate, but you have to decide if you want to lock or unlock the frog
		if (lockStateAfterSequence != Enums.LockMode.Unlocked && lockStateAfterSequence != Enums.LockMode.Locked)
		{
			throw new System.ComponentModel.InvalidEnumArgumentException("Only use Enums.LockMode.[Un/Locked]!");
		}

		this.lockStateAfterSequence = lockStateAfterSequence;
		this.walkTargetX = pointOnXAxis;
		
		this.InitMovement(minTargetDistance);
	}

	/// <summary>
	/// Stops the walk animation and forces Stand but leaves isWalking and walkTargetX set, so
	/// ContinueWalk can resume later.
	/// </summary>
	public void InterruptWalk()
	{
		StopWalk();
		walkState = Enums.WalkState.Stand;
		
		//In case the user comes back before the behaviour animation ended (input without end ani), we reset the gupis animation speed and re-enable his animations
		FrogIk.Instance.Animator.speed = 1;
	}
	
	/// <summary>
	/// Restarts toward the stored target through WalkToPoint, which resets the lock mode to
	/// Unlocked and the tolerance to PositionError.
	/// </summary>
	public void ContinueWalk()
	{
		if (!isWalking)
			return;

		this.WalkToPoint(walkTargetX);
	}

	/// <summary>
	/// Example: x = -0.3 with PositionError 0.25 gives true.
	/// </summary>
	public bool NeedToWalkBackToCenter()
	{
		return Mathf.Abs(FrogIk.Instance.transform.position.x) > PositionError;
	}

	/// <summary>
	/// Initializes a movement to a walker target. There are three phases which the Walker will get through.
	/// [RotatingBeforeWalk] --> [Walk] --> [StopWalk] --> [RotatingToFaceCamera] --> [Stand].
	/// </summary>
	private void InitMovement(float minTargetDistance = -1)
	{
		if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
			DebugController.Log("*** Init new Movement with minTargetDistance set to " + minTargetDistance);
		}

		// Tolerance for counting the character as already at the target.
		float positionError = PositionError;
		if (minTargetDistance > 0) {
			positionError = minTargetDistance;
		}
		
		// The frog stays locked until ReactivateFrogInteraction runs at the end of the sequence.
		AnimationController.Instance.LockFrog();
		isWalking = true;
		stopNow = false;
		this.walkState = Enums.WalkState.Stand;

		// All distances and directions use FrogIk.Instance's position, not this component's
		// transform.
		float thisPosX = FrogIk.Instance.transform.position.x;

		// The direction the Frog will walk into to reach his target, if there is any
		this.targetDirection = GetTargetDirection(thisPosX, this.walkTargetX);
		
		// The direction the Frog has to stand up before the walk animations can be started effectively
		this.facingDirection = GetFacingDirection();

		// targetDirection was just derived from the current X, so this distance is never negative;
		// a target equal to X gives direction Forward and distance 0, which always counts as
		// arrived.
		if (GetDistanceToTarget(targetDirection, this.walkTargetX) <= positionError) {

			if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
				DebugController.Log("Close enough to the target with " + GetDistanceToTarget(targetDirection, this.walkTargetX) + ", no move required and facing " + this.facingDirection);
			}
			
			// No move required...
			if (this.facingDirection == Enums.Direction.Forward) {
				if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
					DebugController.Log("Already facing the camera, we are done, no need to turn!");
				}

				// close enough & Facing to camera --> sequence done, idle
				this.walkState = Enums.WalkState.Stand;
				// Setting resetMood first makes ReactivateFrogInteraction skip the idle-mood reset
				// for this call.
				resetMood = true;

				//Unlock/Lock-Step 2 Or just lock the frog and stand
				ReactivateFrogInteraction();
				
				return;
			}

			// Not facing the camera, have to turn to the camera.
			this.targetDirection = Enums.Direction.Forward;

			// targetDirection is now Forward, so this looks up the turn from the current facing to
			// the camera.
			Enums.AnimationType animationType = this.GetRotationAnimationToTarget();
			
			if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
				DebugController.Log("Not facing the Camera yet, apply Animation " + animationType + " to face it after!");
			}

			this.walkState = Enums.WalkState.RotatingToFaceCamera;
			FrogIk.Instance.Animator.speed = 1f;
			// The value returned by SetAnimationFlag is added to Time.time as the turn's duration
			// in seconds.
			this.timeToRotationEnd = Time.time + AnimationController.Instance.SetAnimationFlag(animationType, true);
			
			if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
				DebugController.Log("The rotation towards the camera should be done at " + this.timeToRotationEnd + "s");
			}

			this.walkState = Enums.WalkState.RotatingToFaceCamera;
		} else {
			if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
				DebugController.Log("To far away from Target, have to walk there!");
			}

			// Walk to the target....
			IdleController.Instance.SetNewIdleIndexForMood(Enums.Mood.Happy, Enums.LockMode.Locked, true);
			// The walk switched the mood to Happy, so the mood must be reset once the final turn
			// or the end of the sequence is reached.
			resetMood = false;
			// None when already facing the direction of travel; RotatingBeforeWalk then starts the
			// walk as soon as the animator is idle.
			walkAnimationType = GetRotationAnimationToTarget();

			if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
				DebugController.Log("TargetDirection: " + targetDirection + " | FacingDirection: " + facingDirection + " | Distance: " + GetDistanceToTarget(targetDirection, this.walkTargetX) + " | Rotation: " + this.walkAnimationType);
			}

			this.walkState = Enums.WalkState.RotatingBeforeWalk;
			FrogIk.Instance.Animator.speed = 1f;

			// With no turn to play, no flag is set and the duration is zero.
			float timeToRotationEnd = walkAnimationType == Enums.AnimationType.None ? 0f : AnimationController.Instance.SetAnimationFlag(walkAnimationType, true);

			if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
				DebugController.Log(walkAnimationType + " needs " + timeToRotationEnd + "s");
			}

			// A zero duration leaves timeToRotationEnd as it was; RotatingBeforeWalk does not use
			// it anyway.
			if (timeToRotationEnd > 0f) {
				this.timeToRotationEnd = Time.time + timeToRotationEnd;
			}
		}
	}

	/// <summary>
	/// Ends a walk sequence: waits 5 s before behaviour animations, resets animator speed, clears
	/// the footstep mode, reactivates the frog if Unlocked was requested, drops isWalking, resets
	/// the idle mood if not already done and starts the root retransformation.
	/// </summary>
	private void ReactivateFrogInteraction()
	{
		//Wait 5 seconds before first behaviour animation can be played
		AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(5f);

		//In case the user comes back before the behaviour animation ended (input without end ani), we reset the gupis animation speed and re-enable his animations
		FrogIk.Instance.Animator.speed = 1;
		this.currentStepSoundSequence = Walker.StepSoundsMode.none;

		if (this.lockStateAfterSequence == Enums.LockMode.Unlocked) {
			AnimationController.Instance.ReactivateFrog();
		} else {
			if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
				print("Don't unlock the frog after walking, because i was told so!");
			}
		}
		
		isWalking = false;
		
		// Skipped when the rotation state or the no-move path already handled the mood.
		if (!resetMood)
			IdleController.Instance.SetNewIdleIndexForMood(Enums.Mood.None, Enums.LockMode.UnlockNow, true);

		AnimationController.Instance.StartRootRetransformation();
	}

	/// <summary>
	/// Table from the current facing to the direction the character must face, returning the turn
	/// to play. Example: facing Forward with target Left gives TurnRight90; facing Left with target
	/// Right gives TurnRight180. Equal directions, or a facing outside the table, give None.
	/// </summary>
	private Enums.AnimationType GetRotationAnimationToTarget()
	{
		if (this.facingDirection == Enums.Direction.Forward) {
			switch (this.targetDirection)
			{
				case Enums.Direction.Forward:	return Enums.AnimationType.None;
				case Enums.Direction.Left:		return Enums.AnimationType.TurnRight90;
				case Enums.Direction.Back:		return Enums.AnimationType.TurnLeft180;
				case Enums.Direction.Right:		return Enums.AnimationType.TurnLeft90;
			}
		}

		if (this.facingDirection == Enums.Direction.Left) {
			switch (this.targetDirection)
			{
				case Enums.Direction.Forward:	return Enums.AnimationType.TurnLeft90;
				case Enums.Direction.Left:		return Enums.AnimationType.None;
				case Enums.Direction.Back:		return Enums.AnimationType.TurnLeft90;
				case Enums.Direction.Right:		return Enums.AnimationType.TurnRight180;
			}
		}

		if (this.facingDirection == Enums.Direction.Back) {
			switch (this.targetDirection)
			{
				case Enums.Direction.Forward:	return Enums.AnimationType.TurnRight180;
				case Enums.Direction.Left:		return Enums.AnimationType.TurnLeft90;
				case Enums.Direction.Back:		return Enums.AnimationType.None;
				case Enums.Direction.Right:		return Enums.AnimationType.TurnRight90;
			}
		}

		if (this.facingDirection == Enums.Direction.Right) {
			switch (this.targetDirection)
			{
				case Enums.Direction.Forward:	return Enums.AnimationType.TurnRight90;
				case Enums.Direction.Left:		return Enums.AnimationType.TurnRight180;
				case Enums.Direction.Back:		return Enums.AnimationType.TurnLeft90;
				case Enums.Direction.Right:		return Enums.AnimationType.None;
			}
		}

		return Enums.AnimationType.None;
	}

	/// <summary>
	/// Direction from origin to target on X; equal values give Forward, which makes
	/// GetDistanceToTarget return 0.
	/// </summary>
	public static Enums.Direction GetTargetDirection(float originX, float walkTargetX)
	{
		if (walkTargetX < originX) {
			return Enums.Direction.Left;
		} else if (walkTargetX > originX) {
			return Enums.Direction.Right;
		} else {
			return Enums.Direction.Forward;
		}
	}

	/// <summary>
	/// Buckets local yaw into four directions: [0, 45) Back, [45, 135) Right, [135, 225) Forward,
	/// [225, 315) Left, and anything else Back. Examples: 90 gives Right, 180 gives Forward, 350
	/// gives Back.
	/// </summary>
	public static Enums.Direction GetFacingDirection()
	{
		float eulerY = FrogIk.Instance.transform.localEulerAngles.y;

		if (eulerY >= 0 && eulerY < 45)
			return Enums.Direction.Back;

		if (eulerY >= 45 && eulerY < 135)
			return Enums.Direction.Right;

		if (eulerY >= 135 && eulerY < 225)
			return Enums.Direction.Forward;

		if (eulerY >= 225 && eulerY < 315)
			return Enums.Direction.Left;

		return Enums.Direction.Back;
	}

	/// <summary>
	/// Ramps curWalkSpeed with BlendWalk instead of relying on animation-driven motion.
	/// </summary>
	[Obsolete("Use Start/StopWalk Function to control the Walker")]
	private void InitBlendWalk()
	{
		walkSpeedAtBlendStart = curWalkSpeed;
		blendWalkStartTime = Time.time;
		fromSpeed = walkSpeedAtBlendStart;

		// The blend time scales with the speed still to cover: from 0 to 1.5 takes 0.67 * 1.5 =
		// 1.005 s; when the speed is already at maximum the full 0.67 s is used.
		if (System.Math.Abs(walkSpeedAtBlendStart - maxWalkSpeed) > float.Epsilon) {
			blendTimeTo = blendTime * (maxWalkSpeed - walkSpeedAtBlendStart);
		} else {
			blendTimeTo = blendTime;
		}

		// toSpeed only changes in StartWalk or StopWalk; in other states it keeps its old value.
		switch (walkState)
		{
			case Enums.WalkState.StartWalk: {	toSpeed = maxWalkSpeed;	break; }
			case Enums.WalkState.StopWalk:	{	toSpeed = 0;			break; }
		}

		bool active = walkState == Enums.WalkState.StartWalk;

		if (targetDirection == Enums.Direction.Left) {
			AnimationController.Instance.SetAnimationFlag(Enums.AnimationType.WalkForwardLeft, active);
		}

		if (targetDirection == Enums.Direction.Right) {
			AnimationController.Instance.SetAnimationFlag(Enums.AnimationType.WalkForwardRight, active);
		}

		walk = true; //without the walk bool the frog will not move in FixedUpdate ()
	}

	/// <summary>
	/// Interpolates curWalkSpeed from fromSpeed to toSpeed over the blend window and, once the
	/// window has passed, finishes the start into Walk or ends movement after a stop.
	/// </summary>
	private void BlendWalk()
	{
		curWalkSpeed = Helpers.FXLinear(
			Time.time,
			blendWalkStartTime,
			blendWalkStartTime + blendTimeTo,
			fromSpeed,
			toSpeed,
			true);

		if (Time.time >= (blendWalkStartTime + blendTimeTo)) {
			switch (walkState)
			{
				case Enums.WalkState.StartWalk:	{	walkState = Enums.WalkState.Walk;	walk = true;	break;	}
				case Enums.WalkState.StopWalk:	{	walk = false;								break;	}
			}
		}
	}

	private void Update()
	{
		// Nothing runs until InitAwake has set up the references and footstep times.
		if (!isInitialized)
			return;

		//Debug input to ease testing of new walker without control of the background script :)
		if (this._debug) {
			// Test keys only act while no walk is running, the animator is idle and the
			// AnimationController is not busy.
			if (Input.GetKeyDown(KeyCode.RightArrow) && !this.IsWalking && AnimatorController.Instance.IsInIdleState() && !AnimationController.Instance.IsBusy && !isWalking) {
				this.WalkToPoint(3.5f);
			}

			if (Input.GetKeyDown(KeyCode.LeftArrow) && !this.IsWalking && AnimatorController.Instance.IsInIdleState() && !AnimationController.Instance.IsBusy && !isWalking) {
				this.WalkToPoint(-3.5f);
			}

			if (Input.GetKeyDown(KeyCode.DownArrow) && !this.IsWalking && AnimatorController.Instance.IsInIdleState() && !AnimationController.Instance.IsBusy && !isWalking) {
				this.WalkToPoint(0.0f);
			}
		}

		// The walk footstep timer only runs while a sequence is active, starting from the moment
		// the mode was set during the transition.
		if (currentStepSoundSequence != Walker.StepSoundsMode.none) {
			nextWalkFwdTimer += Time.deltaTime;
		}

		// Read once here so CheckStepSoundState and PlayStepSounds see the same state in this
		// frame.
		currentBaseState = FrogIk.Instance.Animator.GetCurrentAnimatorStateInfo(0);

		// Checked before playing so a sequence armed this frame can start playing right away.
		CheckStepSoundState();
		PlayStepSounds();
	}

	/// <summary>
	/// Signed distance still to travel in the direction of travel: Left gives x - target, anything
	/// else gives target - x. Example: x = 1, target = -2, Left gives 3; past the target at x =
	/// -2.2 it gives -0.2, which still counts as within stopping range.
	/// </summary>
	public static float GetDistanceToTarget(Enums.Direction targetDirection, float walkTargetX)
	{
		if (targetDirection == Enums.Direction.Left) {
			return FrogIk.Instance.transform.position.x - walkTargetX;
		} else {
			return walkTargetX - FrogIk.Instance.transform.position.x;
		}
	}

	private void FixedUpdate()
	{
		if (!isInitialized)
			return;

		// Outside a live walk both walk animator bools are forced off every physics step, so no
		// walk animation can linger.
		if (walkState != Enums.WalkState.Walk || !isWalking) {
			if (FrogIk.Instance != null) {
				FrogIk.Instance.Animator.SetBool(AnimatorParams.DoWalkForwardLeftHash, false);
				FrogIk.Instance.Animator.SetBool(AnimatorParams.DoWalkForwardRightHash, false);
			}
		}

		switch (walkState)
		{
			case Enums.WalkState.RotatingBeforeWalk: {
				// Needs both the new facing and the animator back in idle, so the turn has fully
				// finished before walking.
				if (GetFacingDirection() == targetDirection && AnimatorController.Instance.AnimatorInState(AnimatorStates.IdleState)) {
					if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
						DebugController.Log("(1) Rotation to target done!");
					}

					StartWalk();
				}
			} break;

			case Enums.WalkState.Walk: { 
				if (targetDirection == Enums.Direction.Left) {
					// The stop range grows with animator speed; stopNow ends the walk at once.
					if (GetDistanceToTarget(targetDirection, this.walkTargetX) <= this.StopDistanceAtAnimationSpeedOne * FrogIk.Instance.Animator.speed || stopNow) {
						if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
							DebugController.Log("(2) Within Stop-range of " + this.StopDistanceAtAnimationSpeedOne * FrogIk.Instance.Animator.speed + " to target, stop now!");
						}

						this.walkState = Enums.WalkState.StopWalk;
						this.StopWalk();
					}
				} else if (targetDirection == Enums.Direction.Right) {
					if (GetDistanceToTarget(targetDirection, walkTargetX) <= StopDistanceAtAnimationSpeedOne * FrogIk.Instance.Animator.speed || stopNow) {
						if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
							DebugController.Log("(2) Within Stop-range of " + this.StopDistanceAtAnimationSpeedOne * FrogIk.Instance.Animator.speed + " to target, stop now!");
						}

						this.walkState = Enums.WalkState.StopWalk;
						this.StopWalk();
					}
				}

				// Walk states with Forward or Back as targetDirection are not checked above and
				// stay in Walk.
				if (stopNow) {
					DebugController.Log("Stop frog now!");
				}
			} break;

			// Waits for idle, meaning the stop animation is over, then either turns to the camera
			// or ends the sequence.
			case Enums.WalkState.StopWalk: {
				// if Stop-Animation (EaseOut on positive X-Axis) has ended
				if (AnimatorController.Instance.AnimatorInState(AnimatorStates.IdleState)) {

					if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
						DebugController.Log("(3) Stopping at Target done, error is " + Mathf.Abs(FrogIk.Instance.IkBodyparts.Body.Effector.position.x - this.walkTargetX) + ", checking Rotation to face Camera now...");
					}
					
					this.facingDirection = GetFacingDirection();
					// Every walk ends facing the camera.
					this.targetDirection = Enums.Direction.Forward; //always rotate to frontal direction

					//Set our goal for idle-blend to final animation, which is the rotation when we are in our final position and return to some idle style after it happened
					if (this.facingDirection != Enums.Direction.Forward) {
						Enums.AnimationType animationType = this.GetRotationAnimationToTarget();

						AnimationSettings animSettings = AnimationController.Instance.GetAnimationSettings(animationType);
						if (animSettings != null) {
							// Stores the first state hash of the turn's AnimationSettings for the
							// mood check in RotatingToFaceCamera; a missing entry stores 0.
							animatorHashOfLastAnimation = animSettings.MyAnimatorStateInfo[0].StateHash;
						} else {
							animatorHashOfLastAnimation = 0;
							DebugController.LogWarning("Unable to find a AnimatorStateHash for Animation '" + animationType + "'");
						}

						if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
							DebugController.Log("(3.5) ...not facing the camera, have to turn to it by using " + animationType);
						}
						
						this.walkState = Enums.WalkState.RotatingToFaceCamera;
						FrogIk.Instance.Animator.speed = 1f;
						// Animator speed was set to 1 on the line before, so this adds exactly the
						// duration returned by SetAnimationFlag.
						this.timeToRotationEnd = Time.time + AnimationController.Instance.SetAnimationFlag(animationType, true) * FrogIk.Instance.Animator.speed;
					} else {
						if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
							DebugController.Log("(3.9) ... already facing the camera, can Stand now!");
						}

						this.walkState = Enums.WalkState.Stand;

						//Unlock/Lock-Step 2 Or just lock the frog and stand
						ReactivateFrogInteraction();
					}
				}
			} break;

			// Resets the mood as soon as the final turn's state becomes current, then waits for
			// both the turn duration and idle before ending the sequence.
			case Enums.WalkState.RotatingToFaceCamera: {

				// Runs once per sequence because resetMood is then set.
				if (!resetMood && AnimatorController.Instance.GetCurrentStateNameHash(0) == animatorHashOfLastAnimation) {
					IdleController.Instance.SetNewIdleIndexForMood(Enums.Mood.None, Enums.LockMode.UnlockNow, false);
					resetMood = true;
				}

				if (Time.time >= timeToRotationEnd) {

					// Always goes to idle after rotating [e.g. if the GUISUBSTATE_BEHAVIOUR does not kick in]
					if (AnimatorController.Instance.AnimatorInState(AnimatorStates.IdleState)) {
						if (AnimationController.Instance.DebugOutput.ConsoleWalker) {
							DebugController.Log("(4) Rotation to Camera done, Stand now!");
						}
						
						// Clears walk so the translation step below stops.
						this.walkState = Enums.WalkState.Stand;
						this.walk = false;

						//Unlock/Lock-Step 2 Or just lock the frog and stand
						ReactivateFrogInteraction();
					}
				}
			} break;
			case Enums.WalkState.Stand:
				break;
		}

		// Translation only happens while walk is set; the state machine above never sets it.
		if (!this.walk) {
			return;
		}

		float effectiveWalkSpeed = 0f;
		// Forward and Back leave the speed at 0.
		switch (this.targetDirection)
		{
			case Enums.Direction.Left: {	effectiveWalkSpeed = -this.curWalkSpeed;	break; }
			case Enums.Direction.Right: {	effectiveWalkSpeed = this.curWalkSpeed;		break; }
		}

		// Translate in world space so the character's yaw does not change the axis of motion.
		if (DoRootMovement) {
			this.thisTransform.Translate(new Vector3(effectiveWalkSpeed * Time.deltaTime, 0f, 0f), Space.World);
		}
	}

	/// <summary>
	/// Looks at the state the animator is transitioning into and arms the matching footstep
	/// sequence. It runs every frame of a transition, so after the first call InitStepSounds only
	/// logs through FailToInit.
	/// </summary>
	private void CheckStepSoundState() {
		AnimatorStateInfo nextState = FrogIk.Instance.Animator.GetNextAnimatorStateInfo(0);
		
		if (FrogIk.Instance.Animator.IsInTransition(0) && nextState.nameHash == AnimatorStates.WalkFwdLeftState) {
			InitStepSounds(Enums.AnimationType.WalkForwardLeft);	
		} else if (FrogIk.Instance.Animator.IsInTransition(0) && nextState.nameHash == AnimatorStates.WalkFwdRightState) {
			InitStepSounds(Enums.AnimationType.WalkForwardRight);	
		} else if (FrogIk.Instance.Animator.IsInTransition(0) && nextState.nameHash == AnimatorStates.TurnLeft90State) {
			InitStepSounds(Enums.AnimationType.TurnLeft90);
		} else if (FrogIk.Instance.Animator.IsInTransition(0) && nextState.nameHash == AnimatorStates.TurnRight90State) {
			InitStepSounds(Enums.AnimationType.TurnRight90);
		} else if (FrogIk.Instance.Animator.IsInTransition(0) && nextState.nameHash == AnimatorStates.TurnLeft180State) {
			InitStepSounds(Enums.AnimationType.TurnLeft180);
		} else if (FrogIk.Instance.Animator.IsInTransition(0) && nextState.nameHash == AnimatorStates.TurnRight180State) {
			InitStepSounds(Enums.AnimationType.TurnRight180);
		}
	}

	/// <summary>
	/// Starts a footstep sequence only when none is active. The walk case also clears counters
	/// through ResetStepSounds; the turn cases only set the mode. StepForward only logs a warning
	/// and sets no mode.
	/// </summary>
	private void InitStepSounds(Enums.AnimationType animationType) {
		switch (animationType) {
			case Enums.AnimationType.WalkForwardLeft:
			case Enums.AnimationType.WalkForwardRight:
				// Both walk sides share one WalkFwd sequence.
				if (currentStepSoundSequence == Walker.StepSoundsMode.none) {
					currentStepSoundSequence = Walker.StepSoundsMode.WalkFwd;
					ResetStepSounds();
					
					if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
						DebugController.Log("Init " + Enums.AnimationType.WalkForwardLeft + " " + animationType);
					}
				} else {
					FailToInit(animationType);
				}
			break;

			case Enums.AnimationType.TurnLeft90:
				if (currentStepSoundSequence == Walker.StepSoundsMode.none) {
					this.currentStepSoundSequence = Walker.StepSoundsMode.TurnLeft90;

					if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
						DebugController.Log("Init TurnLeft90 StepSoundSequence");
					}
				} else {
					this.FailToInit(animationType);
				}
			break;

			case Enums.AnimationType.TurnRight90:
				if (currentStepSoundSequence == Walker.StepSoundsMode.none) {
					this.currentStepSoundSequence = Walker.StepSoundsMode.TurnRight90;

					if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
						DebugController.Log("Init TurnRight90 StepSoundSequence");
					}
				} else {
					this.FailToInit(animationType);
				}
			break;

			case Enums.AnimationType.TurnLeft180:
				if (currentStepSoundSequence == Walker.StepSoundsMode.none) {
					this.currentStepSoundSequence = Walker.StepSoundsMode.TurnLeft180;

					if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
						DebugController.Log("Init TurnLeft180 StepSoundSequence");
					}
				} else {
					this.FailToInit(animationType);
				}
			break;

			case Enums.AnimationType.TurnRight180:
				if (currentStepSoundSequence == Walker.StepSoundsMode.none) {
					this.currentStepSoundSequence = Walker.StepSoundsMode.TurnRight180;

					if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
						DebugController.Log("Init TurnRight180 StepSoundSequence");
					}
				} else {
					this.FailToInit(animationType);
				}
			break;

			case Enums.AnimationType.StepForward:
				DebugController.LogWarning("StepForward StepSounds yet not Implemented!");
				
				if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
					DebugController.Log("Init " + Enums.AnimationType.WalkForwardLeft + " " + Enums.AnimationType.StepForward);
				}
			break;
		}
	}

	/// <summary>
	/// Seconds since the last walk footstep, or since WalkFwd was armed.
	/// </summary>
	private float nextWalkFwdTimer;
	/// <summary>
	/// Animator state hash the running sequence is bound to; PlayStepSounds ends the sequence when
	/// the base state hash differs.
	/// </summary>
	private int currentWalkStateHash;

	/// <summary>
	/// Puts every footstep counter back to its start, including the round-robin position in
	/// Footsteps.
	/// </summary>
	private void ResetStepSounds() {
		this.nextWalkFwdTimer = 0;
		this.stepSoundIndex = 0;
		this.currentStepSound = 0;
		this.stepSoundsPlaying = false;
		this.currentWalkStateHash = 0;
	}

	/// <summary>
	/// Only logs, and only with walk-sound debugging on; the running sequence continues.
	/// </summary>
	void FailToInit(Enums.AnimationType animationType)
	{
		if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
			DebugController.Log("Can't init new StepSound sequence for " + animationType + ", because SoundSequence for " + this.currentStepSoundSequence + " is in progress!");
		}
	}

	/// <summary>
	/// Advances the active footstep sequence once per frame. Each mode first waits for the animator
	/// to actually enter its state, then walking plays sounds on a timer and turns play them at
	/// normalized times. Any playing sequence ends as soon as the base state leaves the state it
	/// was bound to.
	/// </summary>
	private void PlayStepSounds() {
		switch (currentStepSoundSequence) {
			case Walker.StepSoundsMode.WalkFwd: {
				//Walk-Detection
				if (!stepSoundsPlaying) {
					// Binds the sequence to whichever walk side is actually playing.
					if (currentBaseState.nameHash == AnimatorStates.WalkFwdLeftState || currentBaseState.nameHash == AnimatorStates.WalkFwdRightState) {
						currentWalkStateHash = currentBaseState.nameHash;
						stepSoundsPlaying = true;
					}
				}

				//WalkPhase
				if (stepSoundsPlaying && nextWalkFwdTimer >= walkForwardStepSoundFrameTime) {
					// The timer restarts at 0, so time beyond the interval is dropped rather than
					// carried to the next step.
					nextWalkFwdTimer = 0;

					string nextStepSound = GetNextStepSound();

					// A null name plays nothing, but the timer is still reset.
					if (nextStepSound != null) {
						soundController.Play(nextStepSound, SoundController.SoundLayer.Frog, 0, StepVolumeWalk);

						if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
							DebugController.Log(Time.time + " | Play a WalkForward StepSound");
						}
					}
				}

			} break;

			// Turn modes use the same two steps: wait for the exact turn state, then play from its
			// normalized-time array.
			case Walker.StepSoundsMode.TurnLeft90: {
				if (!stepSoundsPlaying) {
					CheckBaseStateNameHash(AnimatorStates.TurnLeft90State);
				} else {
					PlayStepSoundSequence();
				}
			} break;

			case Walker.StepSoundsMode.TurnRight90: {
				if (!stepSoundsPlaying) {
					CheckBaseStateNameHash(AnimatorStates.TurnRight90State);
				} else {
					PlayStepSoundSequence();
				}
			} break;

			case Walker.StepSoundsMode.TurnLeft180: {
				if (!stepSoundsPlaying) {
					CheckBaseStateNameHash(AnimatorStates.TurnLeft180State);
				} else {
					PlayStepSoundSequence();
				}
			} break;

			case Walker.StepSoundsMode.TurnRight180: {
				if (!stepSoundsPlaying) {
					CheckBaseStateNameHash(AnimatorStates.TurnRight180State);
				} else {
					PlayStepSoundSequence();
				}
			} break;

			case Walker.StepSoundsMode.StepForward: {
				//nothing yet
			} break;
		}

		// Stop sequence if animation has changed
		if (this.stepSoundsPlaying && currentBaseState.nameHash != currentWalkStateHash) {
			// Leaving the bound state ends the sequence while the step counters keep their values;
			// only the walk case and PlayStepSoundSequence's own end reset them.
			if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
				DebugController.Log(Time.time + " | " + currentStepSoundSequence + " Sequence has ended!");
			}
			
			currentStepSoundSequence = Walker.StepSoundsMode.none;
			stepSoundsPlaying = false;
		}
	}

	/// <summary>
	/// Arms a turn sequence once the base state is exactly the expected turn state.
	/// </summary>
	private void CheckBaseStateNameHash(int animationNameHash) {
		if (currentBaseState.nameHash == animationNameHash) {
			currentWalkStateHash = currentBaseState.nameHash;
			stepSoundsPlaying = true;
		}
	}

	/// <summary>
	/// Plays at most one turn footstep per frame when the state's normalized time reaches the next
	/// stored value. Example with times [0.2, 0.6]: at 0.25 the first sound plays, at 0.6 the
	/// second, and on the next call the index 2 is past the end, so the sequence ends and the
	/// counters are reset.
	/// </summary>
	private void PlayStepSoundSequence() {
		float[] turnStepSoundArray;

		switch (currentStepSoundSequence) {
			case Walker.StepSoundsMode.TurnLeft90: {
				turnStepSoundArray = turnLeft90StepSoundTimes;
			} break;
			case Walker.StepSoundsMode.TurnRight90: {
				turnStepSoundArray = turnRight90StepSoundTimes;
			} break;
			case Walker.StepSoundsMode.TurnLeft180: {
				turnStepSoundArray = turnLeft180StepSoundTimes;
			} break;
			case Walker.StepSoundsMode.TurnRight180: {
				//Not set, because animation is the same as TurnLeft180
				if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
					DebugController.LogWarning("Times for TurnLeft180 not set, because Animation is the same as TurnLeft180");
				}
				turnStepSoundArray = turnLeft180StepSoundTimes;
			} break;

			default: {
				Debug.LogError("Unknown StepSoundSequence at PlayStepSoundSequence!");
				return;
			}
		}

		// Finishing all footsteps ends the sequence here, before the state change check in
		// PlayStepSounds.
		if (currentStepSound > turnStepSoundArray.Length - 1) {
			if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
				DebugController.Log(Time.time + " | " + currentStepSoundSequence + " Sequence ended!");
			}
			
			this.currentStepSoundSequence = Walker.StepSoundsMode.none;
			this.ResetStepSounds();
			return;
		}

		if (currentBaseState.normalizedTime >= turnStepSoundArray[currentStepSound]) {
			string nextStepSound = GetNextStepSound();

			soundController.Play(nextStepSound, SoundController.SoundLayer.Frog, 0, StepVolumeTurn);

			if (AnimationController.Instance.DebugOutput.ConsoleWalkSound) {
				DebugController.Log(Time.time + " | Play StepSound [" + (currentStepSound + 1) + "/" + turnStepSoundArray.Length + "] of Sequence " + currentStepSoundSequence);
			}

			// Advancing only after a sound plays keeps every stored time from firing twice.
			currentStepSound++;
		}
	}

	/// <summary>
	/// Returns the current name and advances the index with wraparound; with three footsteps it
	/// yields indices 0, 1, 2, 0.
	/// </summary>
	private string GetNextStepSound() {
		int curStepSoundIndex = stepSoundIndex;
		stepSoundIndex++;

		stepSoundIndex = stepSoundIndex % Footsteps.Length;

		return Footsteps[curStepSoundIndex];
	}
}
