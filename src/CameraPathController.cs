/*
 * Moves the main camera and the frog character between per-stage marker positions, either animated
 * with iTween tweens and animator jump triggers or snapped instantly behind a screen fade. The
 * public entry points look up a StageInfo in StageSettings and write the target fields (camera and
 * character position and rotation, characterSetTime), then start the
 * SetCameraAndCharacterPositions coroutine as a TaskManagerTask. That coroutine decides through
 * doCameraMovement whether to animate. If it does, MoveCharacterToTarget fires a jump trigger and
 * starts WaitForJumpAndMoveCharacter, which tweens the frog mid-jump and then calls
 * OnMovementEnded. Otherwise OnMovementEnded runs at once, snaps both objects, sets the active
 * stage and adjusts camera culling masks.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene markers and timing for one stage, edited in the inspector through StageSettings. Lookups
/// take the first entry that matches a need slot or a direction, so any later duplicate is never
/// used.
/// </summary>
[System.Serializable]
public class StageInfo
{
	public string Name;
	public Stage.StageDirection StageDirection;
	/// <summary>
	/// Used when returning to the stage centre. AutoSetupReferencePositions fills these from
	/// objects named by direction, such as "Camera_pos_west".
	/// </summary>
	public GameObject NormalCameraPosition;
	public GameObject NormalCharacterPosition;
	public Enums.StageNeedSlotType StageNeedSlotType;
	/// <summary>
	/// Used while a need menu is open. Auto-setup fills these only for entries whose slot is not
	/// None.
	/// </summary>
	public GameObject StageCustomizationCameraPosition; 
	public GameObject StageCustomizationCharacterPosition;
	/// <summary>
	/// Fractions of CameraTransitionTime to wait before the character jumps. For example 0.5 × 2 s
	/// gives 1 s. JumpIn applies when entering a need position and JumpOut when going back to the
	/// centre.
	/// </summary>
	public float CharacterJumpInTime = .5f;
	public float CharacterJumpOutTime = .5f;
}

public class CameraPathController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start has run.
	/// </summary>
	public static CameraPathController Instance;
	
	public List<StageInfo> StageSettings = new List<StageInfo>();
	
	/// <summary>
	/// Offsets added to the character target on the food stage, picked by evolution state in
	/// GetCharacterOffsetForFoodArea.
	/// </summary>
	public Vector3 BabyFoodStageOffset = new Vector3(0.0f, 0.0f, 0.0f);
	public Vector3 KnirpsFoodStageOffset = new Vector3(0.0f, -0.06f, 0.0f);
	public Vector3 AdultFoodStageOffset = new Vector3(0.0f, -0.15f, 0.0f);

	public bool UseNewCameraMotion = true;
	/// <summary>
	/// When false, every transition takes the fade-and-snap path, because doCameraMovement is
	/// forced off.
	/// </summary>
	public bool AnimateCamera = true;
	/// <summary>
	/// Gates the extra logs here. These go through DebugController.Log, so they also need
	/// LaunchController's debugging flag.
	/// </summary>
	public bool _Debug;
	public GUIText DebugGuiText;

	/// <summary>
	/// Targets shared by the entry points, the coroutine and OnMovementEnded. Each entry point
	/// overwrites them before starting the coroutine, and OnMovementEnded may overwrite them again
	/// before snapping.
	/// </summary>
	private Vector3 camTargetPos;
	private Quaternion camTargetRot;
	private Vector3 characterTargetPos;
	/// <summary>
	/// Stored as Euler angles, so MoveCharacterToTarget can add a yaw offset to y directly.
	/// </summary>
	private Vector3 characterTargetRot;
	private float characterSetTime;

    /// <summary>
    /// Direction of the stage being moved to. The coroutine saves it and OnMovementEnded applies it
    /// with SetStageInstantly.
    /// </summary>
    private Stage.StageDirection cameraStageDirection;
    /// <summary>
    /// Last requested need slot. MoveCameraToCenterOfStage reads it to find the stage it is
    /// leaving.
    /// </summary>
    private Enums.StageNeedSlotType stagePosition;
    private bool isInMenuPosition;

    /// <summary>
    /// Task handles kept so that a new request can stop work that is still running.
    /// </summary>
    private TaskManagerTask waitForJumpAndMoveCharacterTask;

    /// <summary>
    /// Set in the coroutine and read again by OnMovementEnded to decide whether it must snap
    /// positions itself.
    /// </summary>
    private bool doCameraMovement;

    private TaskManagerTask setCameraAndCharacterPositionsTask;

	/// <summary>
	/// True from the middle of the coroutine until OnMovementEnded. Outside the stage state
	/// machine, CanPlayJumpSequence returns its negation.
	/// </summary>
	public bool IsMovingCamera { get; private set; }
    public bool IsInMenuPosition { 
        get
        {
            return this.isInMenuPosition;
        }
	    // Leaving the menu while on the West stage hands the FoodUpgradeCustomization layer from
	    // the main camera to the background camera. Setting true only stores the flag.
	    set
        {
            this.isInMenuPosition = value;

            if (!value && StageController.Instance.GetActualStageDirection() == Stage.StageDirection.West)
            {
                var backgroundCamera = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;

                // &= ~(1 << layer) clears that layer's bit in the mask, and |= sets it.
                Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("FoodUpgradeCustomization"));
                backgroundCamera.cullingMask |= 1 << LayerMask.NameToLayer("FoodUpgradeCustomization");
            }
        }
    }


    /// <summary>
    /// Normalized times inside StageJumpCenterState that bound the airborne part of the jump. With
    /// the defaults the span is 0.69 − 0.16 = 0.53 of the clip.
    /// </summary>
    public float JumpCenterStartNormTime = .16f;
	public float JumpCenterEndNormTime = .69f;

    /// <summary>
    /// Degrees added to the character's target yaw for the food and hygiene jumps in
    /// MoveCharacterToTarget.
    /// </summary>
    [Range(-180, 180)] public float FrogRotOffsetFood = 90f;
    [Range(-180, 180)] public float FrogRotOffsetHygiene = 90f;

    private void Start()
    {
        Instance = this;
        LaunchController.InitAwake += InitAwake;
    }

    private void InitAwake()
    {}

    public iTween.EaseType CameraEaseType = iTween.EaseType.easeInOutCubic;
    public iTween.EaseType CharEaseType = iTween.EaseType.easeOutSine;

    /// <summary>
    /// Duration of the camera tweens. It is also scaled by characterSetTime to time the character's
    /// jump.
    /// </summary>
    [Range(0.01f, 2)]
    public float CameraTransitionTime = 2f;

    /// <summary>
    /// Clears both flags. EnableRootRetransformation sets only DoRootRetransformation back and
    /// leaves the in-progress flag alone.
    /// </summary>
    private void DisableRootRetransformation()
    {
        AnimationController.Instance.RootRetransformation.RootRetransformationInProgress = false;
        AnimationController.Instance.RootRetransformation.DoRootRetransformation = false;
    }

	private void EnableRootRetransformation()
	{
        AnimationController.Instance.RootRetransformation.DoRootRetransformation = true;
    }
	
	/// <summary>
	/// Returns from a need menu to the normal camera and character markers of the stage for the
	/// last slot. It does nothing when not in the menu. With playingWithToys it passes Fun, which
	/// keeps the coroutine from animating and from switching the camera to animator control.
	/// </summary>
	public void MoveCameraToCenterOfStage(bool playingWithToys = false)
	{
        if (!this.IsInMenuPosition)
            return;

        this.StopJumpCoroutines();

        var stageInfo = this.GetInfoForStageNeedSlotType(this.stagePosition);
        this.camTargetPos = stageInfo.NormalCameraPosition.transform.position;
        this.camTargetRot = stageInfo.NormalCameraPosition.transform.rotation;
        this.characterTargetPos = stageInfo.NormalCharacterPosition.transform.position;
        this.characterTargetRot = stageInfo.NormalCharacterPosition.transform.eulerAngles;
        this.characterSetTime = stageInfo.CharacterJumpOutTime;
        // Must come before the coroutine starts, because the coroutine and OnMovementEnded branch
        // on this flag.
        this.IsInMenuPosition = false;

        Enums.StageNeedSlotType playModePosition = Enums.StageNeedSlotType.None;
        if (playingWithToys)
            playModePosition = Enums.StageNeedSlotType.Fun;

        this.StartSetCameraAndCharacterPosition(playModePosition, this.CameraTransitionTime);
    }

    /// <summary>
    /// Stops a still-running positioning task before creating a new one, so two coroutines never
    /// fight over the camera.
    /// </summary>
    private void StartSetCameraAndCharacterPosition(Enums.StageNeedSlotType stageNeedPosition, float cameraMotionTime)
    {
        if (this.setCameraAndCharacterPositionsTask != null && this.setCameraAndCharacterPositionsTask.Running)
            this.setCameraAndCharacterPositionsTask.Stop();

        this.setCameraAndCharacterPositionsTask = new TaskManagerTask(this.SetCameraAndCharacterPositions(stageNeedPosition, cameraMotionTime));
    }
	
	/// <summary>
	/// Entry point for a need slot. It records the slot, stops pending jumps and targets the
	/// stage's customization markers. For Fun it switches MenuCamera to Fun mode. If the frog is
	/// already on Fun's stage direction, it only enables root retransformation and returns without
	/// moving anything.
	/// </summary>
	public void SetCameraAndCharacterToNeedPosition(Enums.StageNeedSlotType stageNeedPosition)
	{
		this.stagePosition = stageNeedPosition;
        this.StopJumpCoroutines();

		var stageInfo = this.GetInfoForStageNeedSlotType(this.stagePosition);

        if (stageNeedPosition == Enums.StageNeedSlotType.Fun)
            MenuCamera.Instance.SetCameraToMenuMode(true, EffectType.Fun, true);

        // Root retransformation is turned off for every non-Fun slot and on for Fun.
        if (stageNeedPosition == Enums.StageNeedSlotType.Fun && StageController.Instance.GetActualStageDirection() == stageInfo.StageDirection)
        {
            this.EnableRootRetransformation();
            return;
        }
        else if (this.stagePosition != Enums.StageNeedSlotType.Fun)
        {
            this.DisableRootRetransformation();
        }
        else
        {
            this.EnableRootRetransformation();
        }

		this.camTargetPos = stageInfo.StageCustomizationCameraPosition.transform.position;
		this.camTargetRot = stageInfo.StageCustomizationCameraPosition.transform.rotation;

		if(this._Debug)
            DebugController.Log("### stageInfo: " + stageInfo.StageNeedSlotType);

		this.characterTargetPos = stageInfo.StageCustomizationCharacterPosition.transform.position;
		this.characterTargetRot = stageInfo.StageCustomizationCharacterPosition.transform.eulerAngles;
		this.characterSetTime = stageInfo.CharacterJumpInTime;
        // The setter has no extra effect when given true. Since the flag was just set, the check
        // below is decided by the Food slot alone.
        this.IsInMenuPosition = true;

		if (this.stagePosition == Enums.StageNeedSlotType.Food && this.IsInMenuPosition)
		{
			// For example, an Adult frog gets (0, -0.15, 0) added, lowering the target by 0.15
			// units.
			this.characterTargetPos += this.GetCharacterOffsetForFoodArea();
		}

        this.StartSetCameraAndCharacterPosition(stageNeedPosition, this.CameraTransitionTime);
	}
	
	/// <summary>
	/// Inside the stage state machine, a jump may start from idle, from menu open, or once the
	/// centre jump has passed its end time (for example normalized 0.7 &gt; 0.69). Outside it, a
	/// jump may start only while the camera is not moving.
	/// </summary>
	private bool CanPlayJumpSequence()
	{
        if (AnimatorController.Instance.InStageStateMachine(false))
        {
            if (AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.IdleState, 0))
                return true;

            if (AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.MenuOpenState, 0))
                return true;

            if (AnimatorController.Instance.AnimatorInState(AnimatorStates.StageJumpCenterState, 0) && AnimatorController.Instance.GetNormalizedTime(0) > this.JumpCenterEndNormTime)
                return true;

            return false;
        }

		return !this.IsMovingCamera;

	}
	
	/// <summary>
	/// Runs one transition. It marks animation as busy, decides whether to animate, and sets
	/// culling layers when opening a non-Fun menu. Then it either sends the camera and character
	/// along an animated path, or fades, resets the frog's animator and hands over to
	/// OnMovementEnded.
	/// </summary>
	private IEnumerator SetCameraAndCharacterPositions(Enums.StageNeedSlotType stageNeedPosition, float cameraMotionTime)
	{
        // IsBusy is cleared again only by the West/None early exit or by OnMovementEnded when not
        // in the menu.
        Walker.Instance.StopJumpTo();
        AnimationController.Instance.IsBusy = true;

        float duration = cameraMotionTime;

        if (stageNeedPosition != Enums.StageNeedSlotType.Fun)
		    MenuCamera.Instance.ActualCameraMode = MenuCamera.CameraMode.AnimatorContolled;

		if(_Debug)
            DebugController.Log("SetCameraAndCharacterPositions(" + stageNeedPosition + ", " + cameraMotionTime + ")");
		
		// Looks up by the stored stagePosition, not by the parameter. When returning to the
		// centre, this is the stage of the last need slot.
		var stageInfo = this.GetInfoForStageNeedSlotType(this.stagePosition);

		this.cameraStageDirection = stageInfo.StageDirection;

        WaterfallHills.Instance.SetStagesForMenu(stageInfo.StageNeedSlotType);

        // Animates only when the frog is already on the target stage's direction and a jump can
        // start. The checks below then force it off for the tutorial, Fun, Energy and the North
        // stage.
        this.doCameraMovement = StageController.Instance.GetActualStageDirection() == this.cameraStageDirection && this.CanPlayJumpSequence(); 

        if (FirstThreeMinutesController.Instance.IsInTutorial())
            this.doCameraMovement = false;

		if (stageNeedPosition == Enums.StageNeedSlotType.Fun)
			this.doCameraMovement = false;

        if (stageNeedPosition == Enums.StageNeedSlotType.Energy || StageController.Instance.GetActualStageDirection() == Stage.StageDirection.North)
		    this.doCameraMovement = false;

	    if (this.waitForJumpAndMoveCharacterTask != null && this.waitForJumpAndMoveCharacterTask.Running)
            this.waitForJumpAndMoveCharacterTask.Stop();
		
		// Returning to the centre while on the West stage ends here without calling
		// OnMovementEnded. It only restores root retransformation, menu mode and the busy flag.
		if (stageNeedPosition == Enums.StageNeedSlotType.None && StageController.Instance.GetActualStageDirection() == Stage.StageDirection.West)
		{
			this.EnableRootRetransformation();
			MenuCamera.Instance.SetCameraToMenuMode(false, EffectType.None, true);
			AnimationController.Instance.IsBusy = false;
			yield break;
		}
		else
		{
			Walker.Instance.ResetWalkState();
        }
		
		if (!this.AnimateCamera)
			this.doCameraMovement = false;

        // Look-at is disabled during animated moves and is restored by OnMovementEnded.
        LookController.Instance.LookAtSettings.EnableLookAt = !this.doCameraMovement;
		
		// Opening a non-Fun menu takes the frog off the main camera's helper. The background
		// camera then draws the stage layers, and the main camera draws the frog, clothes and food
		// upgrades.
		if (this.IsInMenuPosition && stageNeedPosition != Enums.StageNeedSlotType.Fun)
		{
		    MainMenuController.Instance.RemoveFrogFromMainCamera();

		    var backgroundCamera = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;

		    backgroundCamera.cullingMask |= 1 << LayerMask.NameToLayer("StageCustomization");
		    backgroundCamera.cullingMask |= 1 << LayerMask.NameToLayer("Stage");

		    Camera.main.cullingMask |= 1 << LayerMask.NameToLayer("Frog");
		    Camera.main.cullingMask |= 1 << LayerMask.NameToLayer("Clothes");
		    Camera.main.cullingMask |= 1 << LayerMask.NameToLayer("FoodUpgradeCustomization");
		}

		if (!this.doCameraMovement)
		{
		    // Fades through the screen transition, with the blend direction flipped for leaving
		    // versus entering. The end-of-frame wait lets the current frame render with the
		    // transition enabled before the snap below.
		    var screenTransition = Camera.main.GetComponent<ScreenTransition>();

		    // Make a sweet screen transition per fade via the player camera
		    if (stageNeedPosition == Enums.StageNeedSlotType.None)
		        screenTransition.BlendDirection = new Vector2(1.0f, -1.0f);
		    else
		        screenTransition.BlendDirection = new Vector2(-1.0f, 1.0f);

		    screenTransition.enabled = true;

		    yield return new WaitForEndOfFrame();
		}

		this.IsMovingCamera = true;

		if (!this.doCameraMovement)
		{
            // True unless both timebreaker and sleep are active. The frog's jump triggers and
            // state flags are cleared, and menu open or idle is played directly so no
            // half-finished jump remains.
            if (!TimebreakerController.Instance.IsInTimebreaker || !SleepController.Instance.IsSleeping)
		    {
		        FrogIk.Instance.Animator.ResetTrigger(AnimatorParams.GoToJumpCenterHash);
                FrogIk.Instance.Animator.ResetTrigger(AnimatorParams.GoToJumpFoodHash);
                FrogIk.Instance.Animator.ResetTrigger(AnimatorParams.GoToJumpHygieneHash);

                AnimatorController.Instance.ResetInStateMachineFlags();
                AnimationController.Instance.StopCurrentAnimationFx(false);
                AnimatorController.Instance.ResetInStateMachineFlags();

                AnimationController.Instance.RootRetransformation.RootRetransformationInProgress = false;

		        if (this.IsInMenuPosition)
		        {
		            FrogIk.Instance.Animator.SetBool(AnimatorParams.DoOpenMenuHash, true);
		            FrogIk.Instance.Animator.Play(AnimatorStates.MenuOpenState);
                    AnimatorController.Instance.SetInMenuStateMachine(true);
		        }
		        else
		        {
		            FrogIk.Instance.Animator.SetBool(AnimatorParams.DoOpenMenuHash, false);
                    FrogIk.Instance.Animator.Play(AnimatorStates.IdleState);
		        }
		    }
		}

        if (!this.doCameraMovement)
            LookController.Instance.StopLookAtModeInstantly();
        else
            LookController.Instance.StopLookAtModeNow(10);
		
		// Stops any earlier camera tween before starting a new one or snapping.
		iTween.Stop (Camera.main.gameObject);
		
		if(this.doCameraMovement)
		{
			// Food and Hygiene camera moves are driven by MenuCamera's animator. Other slots are
			// tweened with iTween, but only when leaving the menu or for Energy.
			switch(stageNeedPosition)
			{
				case Enums.StageNeedSlotType.Food:
				case Enums.StageNeedSlotType.Hygiene:
					MenuCamera.Instance.MoveCameraToNeedAreaViaAnimator(stageNeedPosition);
					break;
				default:

				    if (!this.IsInMenuPosition || stageNeedPosition == Enums.StageNeedSlotType.Energy)
				    {
				        iTween.MoveTo(Camera.main.gameObject,
				            iTween.Hash("position", this.camTargetPos, "islocal", false, "easetype", this.CameraEaseType,
				                "time", duration));

				        iTween.RotateTo(Camera.main.gameObject,
				            iTween.Hash("rotation", this.camTargetRot.eulerAngles, "islocal", false, "easetype",
				                this.CameraEaseType, "time", duration));
				    }

					break;
			}

			// With duration 2 and characterSetTime 0.5, the character's jump starts 1 s after the
			// camera.
			yield return new WaitForSeconds(duration * this.characterSetTime);

			// The later wait is duration − 1 minus the time already elapsed. With duration 2 the
			// inventory panel appears about 1 s after the jump is triggered.
			var startTime = Time.time;
			var endTime = startTime + duration;

	        this.MoveCharacterToTarget();

		    if (this.IsInMenuPosition)
		    {
                yield return new WaitForSeconds(endTime - Time.time - 1);

				if (stageNeedPosition != Enums.StageNeedSlotType.Energy)
					MenuAnimationHandler.Instance.ShowInventoryPanel();
		    }
		}
		else
		{
			// Instant path: stop the camera animator, snap everything through OnMovementEnded,
			// then show the inventory panel when entering a menu.
			MenuCamera.Instance.StopAnimator();
			this.OnMovementEnded();

		    if (this.IsInMenuPosition)
                MenuAnimationHandler.Instance.ShowInventoryPanel();
		}
	}

    /// <summary>
    /// Final step of both paths. When back at the centre with no panel open, it returns the frog to
    /// the main camera and gives the stage layers to the background camera. It then applies
    /// cameraStageDirection and recomputes targets for West. On the instant path it snaps the
    /// camera and character, and it either prepares menu stages or releases the busy flag. Its
    /// closing StopJumpCoroutines also stops the task that called it when reached from
    /// WaitForJumpAndMoveCharacter.
    /// </summary>
    private void OnMovementEnded()
    {
		if(_Debug)
            DebugController.Log(Time.time + " | OnMovementEnded() | Animation: " + AnimationController.Instance.GetCurrentAnimationName());

        this.IsMovingCamera = false;

		if (!this.IsInMenuPosition && !GUIController.Instance.IsAnyPanelOpen())
		{
		    MainMenuController.Instance.AddFrogFromMainCamera();

		    var backgroundCamera = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;

		    backgroundCamera.cullingMask |= 1 << LayerMask.NameToLayer("StageCustomization");
		    Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("StageCustomization"));

		    backgroundCamera.cullingMask |= 1 << LayerMask.NameToLayer("Stage");
		    Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Stage"));
		    Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("FoodUpgradeCustomization"));

		    backgroundCamera.cullingMask |= 1 << LayerMask.NameToLayer("FoodUpgradeCustomization");
		}

		// Treats the StageDirection value and the stage index as interchangeable, both here and in
		// the cast back below.
		StageController.Instance.SetStageInstantly((int)this.cameraStageDirection);

		var actualStageInfo = this.GetInfoByStageDirection((Stage.StageDirection)StageController.Instance.GetActualStageIndex());

		if(this._Debug)
            DebugController.Log("### actualStageInfo: " + actualStageInfo.StageNeedSlotType);

		// On West, the camera uses the last slot's stage normal markers while the character uses
		// the actual stage's markers.
		if (StageController.Instance.GetActualStageDirection () == Stage.StageDirection.West)
		{
            var stageInfo = this.GetInfoForStageNeedSlotType(this.stagePosition);

		    this.camTargetPos = stageInfo.NormalCameraPosition.transform.position;
            this.camTargetRot = stageInfo.NormalCameraPosition.transform.rotation;
		    this.characterTargetPos = actualStageInfo.NormalCharacterPosition.transform.position;
		    this.characterTargetRot = actualStageInfo.NormalCharacterPosition.transform.eulerAngles;
		}

		// Only the instant path snaps. Animated moves have already tweened the character and leave
		// the camera to its own tween or animator.
		if (!this.doCameraMovement)
		{
			if (this.IsInMenuPosition)
			{
				this.camTargetPos = actualStageInfo.StageCustomizationCameraPosition.transform.position;
				this.camTargetRot = actualStageInfo.StageCustomizationCameraPosition.transform.rotation;
				this.characterTargetPos = actualStageInfo.StageCustomizationCharacterPosition.transform.position;
				this.characterTargetRot = actualStageInfo.StageCustomizationCharacterPosition.transform.eulerAngles;
				
				// On this path the food offset is tied to the East stage rather than to the Food
				// slot.
				if(actualStageInfo.StageDirection == Stage.StageDirection.East)
					this.characterTargetPos += this.GetCharacterOffsetForFoodArea();
			}
			else
			{
				this.camTargetPos = actualStageInfo.NormalCameraPosition.transform.position;
				this.camTargetRot = actualStageInfo.NormalCameraPosition.transform.rotation;
				this.characterTargetPos = actualStageInfo.NormalCharacterPosition.transform.position;
				this.characterTargetRot = actualStageInfo.NormalCharacterPosition.transform.eulerAngles;
			}

			// Fun always snaps to the normal markers, overriding the menu choice above.
			if(this.stagePosition == Enums.StageNeedSlotType.Fun)
			{
				this.characterTargetPos = actualStageInfo.NormalCharacterPosition.transform.position;
				this.characterTargetRot = actualStageInfo.NormalCharacterPosition.transform.eulerAngles;
				this.camTargetPos = actualStageInfo.NormalCameraPosition.transform.position;
				this.camTargetRot = actualStageInfo.NormalCameraPosition.transform.rotation;
			}

			this.SetCameraInstant();

			// The character snap is skipped only while both timebreaker and sleep are active.
			if(!TimebreakerController.Instance.IsInTimebreaker || !SleepController.Instance.IsSleeping)
				this.SetCharacterInstant();
		}

		if (this.IsInMenuPosition)
		{
            WaterfallHills.Instance.SetStagesForMenu(actualStageInfo.StageNeedSlotType);
        }
		else
		{
            this.EnableRootRetransformation();
			MenuCamera.Instance.SetCameraToMenuMode(false, EffectType.None, true);
            AnimationController.Instance.IsBusy = false;
        }

        LookController.Instance.LookAtSettings.EnableLookAt = true;
        this.StopJumpCoroutines();
    }
	
	/// <summary>
	/// Returns a zero vector for any evolution state other than the three listed.
	/// </summary>
	private Vector3 GetCharacterOffsetForFoodArea()
	{
		var targetOffset = new Vector3();
		
		switch(EvolutionController.Instance.currentEvolutionState)
		{
			case Evolution.Adult:
				targetOffset = this.AdultFoodStageOffset;
				break;
			case Evolution.Knirbs:
				targetOffset = this.KnirpsFoodStageOffset;
				break;
			case Evolution.Baby:
				targetOffset = this.BabyFoodStageOffset;
				break;
			default:
				break;
		}
		
		return targetOffset;
	}
	
	private void SetCameraInstant()
	{
		if(this._Debug)
            DebugController.Log("### SetCameraInstant - camTargetPos: " + this.camTargetPos + " camTargetRot: " + this.camTargetRot);

		// Stops any camera tween first, so it cannot overwrite the snapped transform on later
		// frames.
		iTween.Stop(Camera.main.gameObject);
		
		Camera.main.transform.position = this.camTargetPos;
		Camera.main.transform.rotation = this.camTargetRot;
	}
	
	private void SetCharacterInstant()
	{
		iTween.Stop(FrogIk.Instance.gameObject);

		FrogIk.Instance.transform.position = this.characterTargetPos;
		FrogIk.Instance.transform.eulerAngles = this.characterTargetRot;
	}
	
	/// <summary>
	/// Calls Stop on both tasks whenever they exist, whether or not they are running.
	/// </summary>
	private void StopJumpCoroutines()
	{
	    if (this.setCameraAndCharacterPositionsTask != null)
            this.setCameraAndCharacterPositionsTask.Stop();

	    if (this.waitForJumpAndMoveCharacterTask != null)
            this.waitForJumpAndMoveCharacterTask.Stop();
	}
	
	private bool IsInJumpToState()
	{
		if (AnimatorController.Instance.AnimatorInState(AnimatorStates.StageJumpToFoodState, 0))
			return true;

		if (AnimatorController.Instance.AnimatorInState(AnimatorStates.StageJumpToHygieneState, 0))
			return true;

		if (AnimatorController.Instance.AnimatorInState(AnimatorStates.StageJumpCenterState, 0))
			return true;

		return false;
	}
	
	/// <summary>
	/// Polls every frame until the frog is in a jump-to state and its normalized time is in [start,
	/// end/2), which is [0.16, 0.345) with the defaults. It then tweens position over timeToTween
	/// and yaw over half that time. It waits for menu open or idle before finishing through
	/// OnMovementEnded.
	/// </summary>
	private IEnumerator WaitForJumpAndMoveCharacter(float timeToTween)
	{
		while(true)
		{
			if(this.IsInJumpToState())
				if (AnimatorController.Instance.GetNormalizedTime(0) >= this.JumpCenterStartNormTime)
				    if (AnimatorController.Instance.GetNormalizedTime(0) < this.JumpCenterEndNormTime / 2)
				        break;

			yield return null;
		}
		
		iTween.Stop(FrogIk.Instance.gameObject);
		
		iTween.MoveTo(FrogIk.Instance.gameObject, iTween.Hash("position", this.characterTargetPos, "easetype", this.CharEaseType, "time", timeToTween));
		// Only the y angle is tweened, so pitch and roll stay as they are.
		iTween.RotateTo(FrogIk.Instance.gameObject, iTween.Hash("y", this.characterTargetRot.y, "easetype", this.CharEaseType, "time", (timeToTween / 2), "islocal", false));

        var sequenceEnded = false;
		do
		{
			if(this.IsInMenuPosition)
			{
				if (AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.MenuOpenState, 0))
				    sequenceEnded = true;
			}
			else
			{
				if (AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.IdleState, 0))
				    sequenceEnded = true;
			}

			yield return null;
		} while(!sequenceEnded);

        this.OnMovementEnded();
    }
	
	/// <summary>
	/// Sets the jump trigger and starts the task that moves the character in step with the jump.
	/// The tween time is the JumpCenter clip length × 0.53, so a 1.5 s clip gives 0.795 s. Without
	/// animation settings the time stays 0.
	/// </summary>
	private void MoveCharacterToTarget()
	{
		FrogIk.Instance.Animator.speed = 1;
        iTween.Stop(FrogIk.Instance.gameObject);

        var duration = 0.0f;
        var delay = 0f;

        var stateDuration = this.JumpCenterEndNormTime - this.JumpCenterStartNormTime;

        var animationSettings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.JumpCenter);
        if (animationSettings != null)
		    duration = (animationSettings.GetAnimationLength() * stateDuration);

		if (this.IsInMenuPosition)
		{
		    // Builds a trigger such as "GoToJumpFood" from the slot name. Energy uses
		    // "GoToJumpCenter".
		    string animaName = "GoToJump";
			if (this.stagePosition != Enums.StageNeedSlotType.Energy )
			{
				animaName += this.stagePosition.ToString();
			}
			else   
			{
				animaName += "Center";
			}
			
			// The trigger is skipped only for Energy while both timebreaker and sleep are active.
			if (this.stagePosition != Enums.StageNeedSlotType.Energy ||
                !TimebreakerController.Instance.IsInTimebreaker || !SleepController.Instance.IsSleeping)
                FrogIk.Instance.Animator.SetTrigger(animaName);
			
			if (this.stagePosition == Enums.StageNeedSlotType.Food)
		        delay = FrogRotOffsetFood;
			else if (this.stagePosition == Enums.StageNeedSlotType.Hygiene)
		        delay = FrogRotOffsetHygiene;
			
		    // The added yaw, for example 90 for food, rotates the landing direction of the tween.
		    this.characterTargetRot.y += delay;
		}
		else
		{
			if (this.stagePosition != Enums.StageNeedSlotType.Energy ||
                !TimebreakerController.Instance.IsInTimebreaker || !SleepController.Instance.IsSleeping)
				FrogIk.Instance.Animator.SetTrigger(AnimatorParams.GoToJumpCenterHash);
		}

	    if (this.waitForJumpAndMoveCharacterTask != null && this.waitForJumpAndMoveCharacterTask.Running)
            this.waitForJumpAndMoveCharacterTask.Stop();

        this.waitForJumpAndMoveCharacterTask = new TaskManagerTask(this.WaitForJumpAndMoveCharacter(duration));
    }
	
	/// <summary>
	/// FirstOrDefault returns null when no entry has this slot.
	/// </summary>
	private StageInfo GetInfoForStageNeedSlotType(Enums.StageNeedSlotType needSlotType)
	{
		return StageSettings.FirstOrDefault(stageSetting => stageSetting.StageNeedSlotType == needSlotType);
	}
	
	public StageInfo GetInfoByStageDirection(Stage.StageDirection stageDirection)
	{
	    return StageSettings.FirstOrDefault(stageSetting => stageSetting.StageDirection == stageDirection);
	}

	/// <summary>
	/// Maps an effect to its need slot. Effect types not listed do nothing.
	/// </summary>
	public void SetCameraAndCharacterToNeedPosition (EffectType cameraPosition)
	{
		if(this._Debug)
            DebugController.Log("### SetCameraAndCharacterToNeedPosition");

	    switch (cameraPosition)
        {
			case EffectType.Hunger:
			    this.SetCameraAndCharacterToNeedPosition(Enums.StageNeedSlotType.Food);
				break;
			
			case EffectType.Fun:
			    this.SetCameraAndCharacterToNeedPosition(Enums.StageNeedSlotType.Fun);
				break;
			
			case EffectType.Hygiene:
				this.SetCameraAndCharacterToNeedPosition(Enums.StageNeedSlotType.Hygiene);
				break;
			
			case EffectType.Energy:
				this.SetCameraAndCharacterToNeedPosition(Enums.StageNeedSlotType.Energy);
				break;
		}
	}

    /// <summary>
    /// Editor context-menu helper that fills the marker fields by lowercase name, such as
    /// "Character_pos_west" or "Camera_pos_food". When a name is not found, it logs an error and
    /// leaves the field unchanged.
    /// </summary>
    [ContextMenu("Auto-Setup State References")]
    private void AutoSetupReferencePositions()
    {
        foreach (var stageInfo in this.StageSettings)
        {
            var cameraPosName = "Camera_pos_" + stageInfo.StageDirection.ToString().ToLower();
            var targetCamPosition = GameObject.Find(cameraPosName);
            
            if (targetCamPosition != null)
                stageInfo.NormalCameraPosition = targetCamPosition;
            else
                Debug.LogError("Unable to find '" + cameraPosName + "'!");

            var charPosName = "Character_pos_" + stageInfo.StageDirection.ToString().ToLower();
            var targetCharPosition = GameObject.Find(charPosName);

            if (targetCharPosition != null)
                stageInfo.NormalCharacterPosition = targetCharPosition;
            else
                Debug.LogError("Unable to find '" + charPosName + "'!");

            if (stageInfo.StageNeedSlotType != Enums.StageNeedSlotType.None)
            {
                var camCustomizationPosName = "Camera_pos_" + stageInfo.StageNeedSlotType.ToString().ToLower();
                var targetCamCustomPosition = GameObject.Find(camCustomizationPosName);

                if (targetCamCustomPosition != null)
                    stageInfo.StageCustomizationCameraPosition = targetCamCustomPosition;
                else
                    Debug.LogError("Unable to find '" + camCustomizationPosName + "'!");

                var charCustomizationPosName = "Character_pos_" + stageInfo.StageNeedSlotType.ToString().ToLower();
                var targetCharCustomPosition = GameObject.Find(charCustomizationPosName);

                if (targetCharCustomPosition != null)
                    stageInfo.StageCustomizationCharacterPosition = targetCharCustomPosition;
                else
                    Debug.LogError("Unable to find '" + charCustomizationPosName + "'!");
            }
        }
    }
}
