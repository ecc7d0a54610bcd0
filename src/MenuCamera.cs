/*
 * Moves a Unity camera between framings chosen by ActualCameraMode: normal game view, menus, mini
 * games, toys, a wheel, customization slots and following a lifted frog. Public Set methods pick a
 * mode, fill target position and rotation fields through SetCameraDependingOnEvolutionState from
 * the evolution state index, and stamp transformationTime. Update then eases toward those targets
 * for transformationSpeed seconds, and afterwards adds device-tilt sway in game and menu modes.
 * Other paths move the camera with iTween coroutines, or with an Animator whose pose LateUpdate
 * blends in from a saved start pose. Update does nothing until isInitialized is set, which
 * InitAwake does outside the tutorial and SetInitValues or the tutorial coroutine do inside it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// MenuCamera
/// </summary>
public class MenuCamera : MonoBehaviour 
{
	/// <summary>
	/// Raised with true when the camera starts following a lifted frog and with false when it is
	/// reset afterwards.
	/// </summary>
	public delegate void OnLiftUpFrogHandler(bool frogIsLiftedUp);
	public static event OnLiftUpFrogHandler CameraFollowsLiftUpFrog;
	
	/// <summary>
	/// Set to the last instance that ran Awake; other code reaches the camera through it.
	/// </summary>
	public static MenuCamera Instance;
	
	// Starting values
	private Vector3 startPositionBaby = new Vector3 (0.0f, 0.79f, -8.3f);
	/// <summary>
	/// These base framings and the rotations below are only read, never written;
	/// SetCameraDependingOnEvolutionState copies them into startPosition and startRotation, so
	/// derived offsets such as the Timebreaker lift never stack.
	/// </summary>
	private Vector3 startPositionKnirbs = new Vector3 (0.0f, 1.1f, -8.5f);
	private Vector3 startPositionAdult = new Vector3 (0.0f, 1f, -8.5f);
	private Vector3 startPositionTutorial = new Vector3 (0.0f, 0.79f, -8.0f);
	
	private Vector3 startRotationBaby = new Vector3 (3.8f, 0f, 0);
	private Vector3 startRotationKnirbs = new Vector3 (7.89f, 0f, 0);
	private Vector3 startRotationAdult = new Vector3 (5f, 0f, 0);
	private Vector3 startRotationTutorial = new Vector3 (3.8f, 0f, 0);
	
	public LuminanceGrayscaleEffect BackgroundSaturation = null;
	[HideInInspector] public GameObject BackgroundCamera = null;
	
	// Saving your position
	private float transformationTime = 0.0f; // The time in which we started to transform
	/// <summary>
	/// Used both as the length in seconds of the easing window after a mode change and as the
	/// per-second lerp rate inside it; at 60 fps a rate of 2 moves about 3.3% of the remaining
	/// distance each frame.
	/// </summary>
	private float transformationSpeed = 2f;
	/// <summary>
	/// Full length of iTween level moves; slot moves use half of it, 1 second.
	/// </summary>
	private float timeForTweening = 2f;
	/// <summary>
	/// Scales the follow-frog lerp rate; with the 0.5 applied in Update the follow rate is 0.5 per
	/// second.
	/// </summary>
	private float rotationTimer = 1f;
	
	private Vector3 savePositionForSlot = Vector3.zero;
	/// <summary>
	/// Slot direction kept so the return tween can turn back by the same angle.
	/// </summary>
	private int saveDirectionForSlot = 0;
	
	/// <summary>
	/// Current game-mode target pose; recomputed by SetCameraDependingOnEvolutionState and
	/// overwritten by DisableAnimator.
	/// </summary>
	private Vector3 startPosition;
	private Vector3 startRotation;
	private Vector3 menuPosition;
	private Vector3 followPosition;
	private Vector3 menuRotation;
	
	private Vector3 miniGamePosition;
	private Vector3 miniGameRotation;
	/// <summary>
	/// Target field of view for mini game and toy modes; it starts as the camera's own value, so
	/// nothing changes until the property setter changes it.
	/// </summary>
	private float miniGameFieldOfView;
	private Vector3 wheelOfFortunePosition;
	
	private Vector3 frogPosition;
	private bool followFrog = false;
	private bool frogIsLiftedUp = false;
	private bool isInMiniGame = false;
	private bool isPlayingWithToy = false;
	private bool isInMenu = false;
	private GameObject frogBlobShadow = null;
	
	/// <summary>
	/// Base position the tilt sway in handleAccelerationMeter3D starts from each frame; Update sets
	/// it to the menu or start position during easing.
	/// </summary>
	public Vector3 ZoomCameraOffset; // Use this for the OrbitCam Plugin
	
	public enum CameraMode
	{
		Game,
		Menu,
		FollowFrog,
		MiniGame,
		WheelOfFortune,
		LevelCustomizationSlot,
		MoveToOrFromSlot,
		Timebreaker,
		AnimatorContolled,
		Toy
	};
	
	/// <summary>
	/// Selects which branch of Update drives the camera; changing it alone neither recomputes
	/// targets nor restarts easing.
	/// </summary>
	public CameraMode ActualCameraMode;
	
	private MiniGameController miniGameController;
	/// <summary>
	/// While false, Update returns at once, which also halts the animator blend counter.
	/// </summary>
	private bool isInitialized = false;
	
	// 2DFX updates to animate camera
	private Vector3 startCameraPosition;
	/// <summary>
	/// Pose captured when an animator move begins; LateUpdate blends from it toward the animator's
	/// pose.
	/// </summary>
	private Quaternion startCameraRotation;
	private bool isAnimating = false;
	/// <summary>
	/// Blend weight from 0 (saved pose) to 1 (animator pose); 1 means no blend is running.
	/// </summary>
	private float animationTransition = 1.0f;
	/// <summary>
	/// Blend rate per second; 0 tells LateUpdate to compute a new one on its next run.
	/// </summary>
	private float animationTransitionSpeed = 0.0f;
	
	/// <summary>
	/// Previous frame's accelerometer reading; the sway uses only the change between frames.
	/// </summary>
	private Vector3 oldAcceleration;
	/// <summary>
	/// Smoothed and target tilt offsets in degrees, x for pitch and y for yaw; both are reset to
	/// zero during easing windows.
	/// </summary>
	private Vector3 currentAccelerationRotation;
	private Vector3 newAccelerationRotation;
	
	public int AccelerationMeter3DSensitvity = 1;
	public bool HandleAccelerationMeter3DSensitvity = true;
	private Animator animator;
	/// <summary>
	/// Countdown in seconds; while above zero the target tilt is held, and after that it decays
	/// toward zero.
	/// </summary>
	private float recenterAccelerationMeterInThisAmountOfSeconds;
	
	public GameObject WatermarkPlane;
	
	void Awake()
	{
		MenuCamera.Instance = this;

		// The remaining setup runs when LaunchController raises InitAwake; it reads other
		// singletons such as MiniGameController and FirstThreeMinutesController.
		LaunchController.InitAwake += InitAwake;
	}
	
	/// <summary>
	/// Seeds the sway base position, the mini game field of view and the tilt baseline, and turns
	/// the animator off so it does not move the camera until an animator move is requested.
	/// </summary>
	void InitAwake()
	{
		ZoomCameraOffset = GetDefaultPosition();
		
		miniGameController = MiniGameController.Instance;
		miniGameFieldOfView = gameObject.camera.fieldOfView;
		
		// Get animator component and disable it...
		animator = GetComponent<Animator>();
		animator.enabled = false;
		
		//handle acceleration meter (3D...)
		oldAcceleration = Input.acceleration;
		
		//enable camera movement directly for other levels
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			// In the tutorial this stays false, freezing Update, until SetInitValues, the
			// IsInitialized setter or the post-tutorial-start coroutine sets it.
			isInitialized = true;
		}
		
		// Stored sensitivity, default 1; a value of 0 or less turns tilt sway off.
		AccelerationMeter3DSensitvity = PlayerPrefs.GetInt("AccelerationMeter3DSensitvity", 1);
		
		//FindObject
		BackgroundCamera = GameObject.FindGameObjectWithTag("BackgroundCamera");
	}
	
	/// <summary>
	/// Starts an animator-driven move to a need area; the current pose is saved and the blend
	/// reset, so LateUpdate fades from here to the animator pose instead of jumping.
	/// </summary>
	public void MoveCameraToNeedAreaViaAnimator(Enums.StageNeedSlotType stageNeedSlotType)
	{
		startCameraPosition = transform.localPosition;
		startCameraRotation = transform.localRotation;
		// Zero makes LateUpdate compute a fresh rate from the distance to the animator pose.
		animationTransitionSpeed = 0.0f;
		isAnimating = true;
		animationTransition = 0;
		ActualCameraMode = CameraMode.AnimatorContolled;
		
		animator.enabled = true;
		// Restarts from the default state so the trigger set below begins a fresh transition.
		animator.Play(Animator.StringToHash("Base Layer.Default"));

		switch (stageNeedSlotType)
		{
		case Enums.StageNeedSlotType.None:
			DebugController.Log("MoveCameraToNeedAreaViaAnimator(" + stageNeedSlotType + ")... what?");
			break;

		case Enums.StageNeedSlotType.Food:
			// Clearing the other trigger keeps a stale one from sending the camera to the other
			// area after this move.
			animator.ResetTrigger("GoToHygieneArea");
			animator.SetTrigger("GoToFeedArea");
			break;

		case Enums.StageNeedSlotType.Hygiene:
		case Enums.StageNeedSlotType.Energy:
			animator.ResetTrigger("GoToFeedArea");
			animator.SetTrigger("GoToHygieneArea");
			break;

		// Fun and None set no trigger, so the animator stays in its default state.
		case Enums.StageNeedSlotType.Fun:
			break;
		}
	}
	
	/// <summary>
	/// Ends an animator move and keeps the camera where it stopped by making the current local pose
	/// the game-mode target.
	/// </summary>
	private void DisableAnimator()
	{
		isAnimating = false;
		startPosition = transform.localPosition;
		startRotation = transform.localEulerAngles;
		animator.enabled = false;
	}
	
	public void ActivateAnimator()
	{
		isAnimating = true;
		animator.enabled = true;
	}
	
	public void StopAnimator()
	{
		isAnimating = false;
		animator.enabled = false;
	}
	
	/// <summary>
	/// Runs after the animator has written its pose, so the lerp replaces that pose with a mix of
	/// the saved start pose and the animator pose.
	/// </summary>
	void LateUpdate()
	{
		// "Timebreaker"-ish camera...
		if (isAnimating)
		{
			if (animationTransitionSpeed < 0.01f)
			{
				// Closer targets blend faster: a distance of 2 gives a rate of 3 (about a third of
				// a second), a distance of 4 or more gives 1 (one second), and 0 gives 5.
				animationTransitionSpeed = Mathf.Clamp(5.0f - Vector3.Distance(startCameraPosition, transform.localPosition), 1.0f, 5.0f);
			}

			// At animationTransition 0 the camera stays at the saved pose; at 1 it is fully the
			// animator pose.
			transform.localPosition = Vector3.Lerp(startCameraPosition, transform.localPosition, animationTransition);
			transform.localRotation = Quaternion.Lerp(startCameraRotation, transform.localRotation, animationTransition);
		}
	}

	void FixedUpdate()
	{
		if (isAnimating && animator != null && animator.enabled)
		{
			// normalizedTime reaches 1 once the current state has played through, and the animator
			// is then stopped with the camera left where the animation put it.
			float normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			if (normalizedTime >= 1f)
			{
				StopAnimator();
			}
		}
	}

	void Update()
	{
		if (!isInitialized)
		{
			return;
		}
		
		// While blending, the animator is held at the start of its current state with speed 0, so
		// the animation only plays once the blend toward it reaches 1.
		if (animationTransition < 1.0f)
		{
			animationTransition += Time.deltaTime * animationTransitionSpeed;
			
			int animationHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
			animator.Play(animationHash, 0, 0.0f);
			animator.speed = 0.0f;
		}
		else
		{
			animator.speed = 1.0f;
		}
		
		// For transformationSpeed seconds after transformationTime is stamped, the camera eases
		// toward the current mode's target; outside that window only game and menu modes get tilt
		// sway.
		if ((Time.time - transformationTime) < transformationSpeed) 
		{
			if ((ActualCameraMode == CameraMode.Menu) && !IsInMiniGame)
			{
				transform.position = Vector3.Lerp (transform.position, menuPosition, Time.deltaTime * transformationSpeed);
				transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (menuRotation), Time.deltaTime * transformationSpeed);
				
				// Reset acceleration meter (3D...)
				currentAccelerationRotation = Vector3.zero;
				newAccelerationRotation = Vector3.zero;
				
				// The sway base follows the target, so once easing ends the camera is pinned to
				// the menu position.
				ZoomCameraOffset = menuPosition;
			}
			else if (((ActualCameraMode == CameraMode.Game) || (ActualCameraMode == CameraMode.Timebreaker)) && !IsInMiniGame)
			{
				transform.position = Vector3.Lerp (transform.position, startPosition, Time.deltaTime * transformationSpeed);
				transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (startRotation), Time.deltaTime * transformationSpeed);
				
				// Reset acceleration meter (3D...)
				currentAccelerationRotation = Vector3.zero;
				newAccelerationRotation = Vector3.zero;
				
				ZoomCameraOffset = startPosition;
			}
			else if ((ActualCameraMode == CameraMode.FollowFrog) && !IsInMiniGame && !isInMenu)
			{
				// Only position eases here; rotation is left as it is while following.
				transform.position = Vector3.Lerp (transform.position, followPosition, Time.deltaTime * rotationTimer * 0.5f);
			}
			else if ((ActualCameraMode == CameraMode.MiniGame) || (ActualCameraMode == CameraMode.Toy))
			{
				transform.position = Vector3.Lerp (transform.position, miniGamePosition, Time.deltaTime * transformationSpeed);
				transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (miniGameRotation), Time.deltaTime * transformationSpeed);

				// Toy mode shares the mini game targets, which SetCameraDependingOnEvolutionState
				// fills for Toy.
				gameObject.camera.fieldOfView = Mathf.Lerp(gameObject.camera.fieldOfView, miniGameFieldOfView, Time.deltaTime * transformationSpeed);
			}
			else if (ActualCameraMode == CameraMode.WheelOfFortune)
			{
				transform.position = Vector3.Lerp (transform.position, wheelOfFortunePosition, Time.deltaTime * transformationSpeed);
				// The wheel keeps the game rotation; only the position changes.
				transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (startRotation), Time.deltaTime * transformationSpeed);
			}
			else if (ActualCameraMode == CameraMode.MoveToOrFromSlot)
			{
				// Reset acceleration meter (3D...)
				currentAccelerationRotation = Vector3.zero;
				// Slot moves are done by iTween; here only the tilt state is cleared.
				newAccelerationRotation = Vector3.zero;
			}
		}
		else
		{
			// This has to be done somehow good, even if device is NOT initialized...
			if (((ActualCameraMode == CameraMode.Game) || (ActualCameraMode == CameraMode.Timebreaker)) && !IsInMiniGame)
			{
				// ZoomCameraOffset was set to the target during easing, so the sway starts from
				// where easing left off.
				handleAccelerationMeter3D(ZoomCameraOffset, startRotation);
			}
			if ((ActualCameraMode == CameraMode.Menu) && !IsInMiniGame)
			{
				handleAccelerationMeter3D(ZoomCameraOffset, menuRotation);
			}
		}
    }
	
	/// <summary>
	/// Applies device-tilt sway: each call resets the camera to the given base pose and then adds a
	/// smoothed offset built from accelerometer changes, so offsets never pile up on the transform.
	/// </summary>
	private void handleAccelerationMeter3D(Vector3 currentPosition, Vector3 currentRotation)
	{
		if (!HandleAccelerationMeter3DSensitvity)
		{
			return;
		}

		// A sensitivity of 0 or less leaves the transform untouched.
		if (MenuCamera.Instance.AccelerationMeter3DSensitvity > 0)
		{
			// Hard coded position
			transform.position = currentPosition;
			
			// Acceleration meter
			transform.localEulerAngles = currentRotation;
			// Tilt changes add up: a drop of 0.1 in z adds 2.5 degrees to the pitch target, and a
			// drop of 0.1 in x adds 1.5 to the yaw target.
			newAccelerationRotation.x += (oldAcceleration.z - Input.acceleration.z) * 25;
			newAccelerationRotation.y += (oldAcceleration.x - Input.acceleration.x) * 15;
			
			// power is the mean of this frame's two scaled deltas; the example above gives (2.5 +
			// 1.5) / 2 = 2.
			float power = ((oldAcceleration.z - Input.acceleration.z)*25 + (oldAcceleration.x - Input.acceleration.x)*15)/2;
			oldAcceleration = Input.acceleration;
			
			// Limits are ±6 degrees of pitch and ±5 of yaw before the yaw scaling below.
			newAccelerationRotation.x = Mathf.Clamp(newAccelerationRotation.x, -6.0f, 6.0f);
			newAccelerationRotation.y = Mathf.Clamp(newAccelerationRotation.y, -5.0f, 5.0f);
			
			// The smoothing rate is deltaTime × sensitivity × 0.75; at sensitivity 1 and 60 fps
			// that is about 1.25% per frame.
			currentAccelerationRotation = Vector3.Lerp(currentAccelerationRotation, newAccelerationRotation, Time.deltaTime * ((float)MenuCamera.Instance.AccelerationMeter3DSensitvity * 0.5f) * 1.5f);
			
			// At the clamped limits (6, 5) this pitches 6 degrees and yaws 22.5, then shifts the
			// camera 1.25 to the left, 0.6 up and sqrt(|(1 + 1.2) / 20|) ≈ 0.33 forward.
			transform.Rotate(currentAccelerationRotation.x, (currentAccelerationRotation.y * 4.5f), 0);
			transform.Translate(-(currentAccelerationRotation.y / 4), (currentAccelerationRotation.x / 10), Mathf.Sqrt(Mathf.Abs(((currentAccelerationRotation.y / 5) + (currentAccelerationRotation.x / 5))/20)));
			
			// A change with |power| above 0.3 holds the target for another second before it starts
			// decaying back to center.
			if (Mathf.Abs(power) > 0.3)
			{
				recenterAccelerationMeterInThisAmountOfSeconds = 1.0f;
			}
			
			recenterAccelerationMeterInThisAmountOfSeconds -= Time.deltaTime;
			if (recenterAccelerationMeterInThisAmountOfSeconds <= 0.0f)
			{
				// Decay is a lerp at rate 10 per second, roughly 17% per frame at 60 fps.
				newAccelerationRotation = Vector3.Lerp(newAccelerationRotation, Vector3.zero, Time.deltaTime * 10.0f);
			}
		}					
	}
	
	/// <summary>
	/// Puts the camera in game mode at the evolution state's start pose with a 2-second tween and
	/// enables Update; at tutorial checkpoint 0 it does nothing, leaving the tutorial intro in
	/// control.
	/// </summary>
	public void SetInitValues()
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial() && (FirstThreeMinutesController.Instance.CurrentCheckPoint == 0))
		{
			return;
		}

		ActualCameraMode = CameraMode.Game;
		SetCameraDependingOnEvolutionState(ActualCameraMode);
		MoveCameraToNewLevelPosition();
		
		frogIsLiftedUp = false;
		
		isInitialized = true;
	}
	
	public void SetCameraToTutorialStartPosition()
	{
		isAnimating = false;
		// Keeps z, lifts the camera to 7.5 and cancels any animator blend;
		// MoveCameraToNormalPositionAfterTutorialStart brings it back down.
		transform.position = new Vector3(0, 7.5f, transform.position.z);
	}
	
	public IEnumerator MoveCameraToNormalPositionAfterTutorialStart()
	{
		// Tweens down to the tutorial start over 8 seconds and enables Update only after the wait.
		iTween.MoveTo(gameObject, iTween.Hash("position", startPositionTutorial,
											"easetype", iTween.EaseType.easeOutSine, "time", 8f));
		yield return new WaitForSeconds(8f);
		isInitialized = true;
	}
	
	public void MoveCameraForCustomizationAnimation()
	{
		// No Update branch handles AnimatorContolled, so only the tweens below move the camera:
		// over 2 seconds it goes to a level view in front of the frog.
		ActualCameraMode = CameraMode.AnimatorContolled;
		iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(FrogIk.Instance.transform.position.x, 0.6f, -7.8f), 
											"easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		iTween.RotateTo(gameObject, iTween.Hash("x", 0 ,"easetype", iTween.EaseType.easeInOutSine, "time", 2f));
	}
	
	public IEnumerator MoveCameraToGamePositionAfterEnvironmentCustomizationTutorial()
	{
		// Undoes SetCameraToCustomizationSlot: iTween RotateBy takes fractions of a full turn, so
		// dividing by 360 turns back by exactly direction × 12.65 degrees, for example -25.3 for
		// direction 2.
		iTween.RotateBy(gameObject, iTween.Hash("y", (-saveDirectionForSlot*12.65f)/360f, "islocal", true, "looptype", iTween.LoopType.none,
											"easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening/2f));
		iTween.MoveTo(gameObject, iTween.Hash("position", startPosition, "islocal", true, "looptype", iTween.LoopType.none,
											"easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening/2f));
		yield return new WaitForSeconds(timeForTweening/2f);
		// After the 1-second tween, any running tween is stopped and the rotation is set exactly
		// to startRotation.
		iTween.Stop(gameObject);
		transform.localEulerAngles = startRotation;
		ActualCameraMode = CameraMode.Game;
	}
	
	public void SetCameraToMenuMode(bool inMenu, EffectType menuType = EffectType.None, bool doNotUseCameraMotionToOpenMenu = false)
	{
		// With the new camera motion on, not suppressed by the caller and not at tutorial
		// checkpoint 1, CameraPathController does the move and only IsInMenu is recorded;
		// ActualCameraMode is left unchanged.
		if (!doNotUseCameraMotionToOpenMenu && CameraPathController.Instance.UseNewCameraMotion &&
			FirstThreeMinutesController.Instance.CurrentCheckPoint != 1)
		{
			if (!inMenu)
			{
				CameraPathController.Instance.MoveCameraToCenterOfStage(false);
			}
			else
			{
				CameraPathController.Instance.SetCameraAndCharacterToNeedPosition(menuType);
			}
			this.IsInMenu = inMenu;
			return;
		}

		CameraPathController.Instance.IsInMenuPosition = inMenu;
		this.IsInMenu = inMenu;
		if (!IsInMiniGame)
		{
			// In FollowFrog mode the mode and the easing timer stay as they are; only the targets
			// are recomputed.
			if (!(ActualCameraMode == CameraMode.FollowFrog))
			{
				if (inMenu)
				{
					ActualCameraMode = CameraMode.Menu;
				}
				else
				{
                    ActualCameraMode = CameraMode.Game;
                }
				transformationTime = Time.time;
			}
			// Menu targets depend on MenuAnimationHandler's current MenuState, so it has to be set
			// before this runs.
			SetCameraDependingOnEvolutionState(ActualCameraMode);
		}
	}
	
	/// <summary>
	/// Entering a mini game also clears the menu and toy flags and disables every BoxCollider under
	/// the GameController-tagged object; leaving restores them and returns to game mode.
	/// </summary>
	public void SetCameraToMiniGame(bool inMiniGame)
	{
		IsInMenu = false;
		IsInMiniGame = inMiniGame;
		IsPlayingWithToy = false;
		
		if (inMiniGame) 
		{
			ActualCameraMode = CameraMode.MiniGame;

			// Deactivate foods box collider...
			SetCameraFrogCollider(false);
		}
		else 
		{
			ActualCameraMode = CameraMode.Game;

			// Activate foods box collider...
			SetCameraFrogCollider(true);
		}
		
		// Mini game targets come from MiniGameController.ActualMiniGame, so it has to be set
		// before this call.
		SetCameraDependingOnEvolutionState(ActualCameraMode);
		
		transformationTime = Time.time;
	}
	
	public void SetCameraToToy(bool isPlayingWithToy)
	{
		IsInMenu = false;
		IsInMiniGame = false;
		IsPlayingWithToy = isPlayingWithToy;
		
		if (isPlayingWithToy) 
		{
			ActualCameraMode = CameraMode.Toy;

			// Deactivate foods box collider...
			SetCameraFrogCollider(false);
		}
		else 
		{
			ActualCameraMode = CameraMode.Game;

			// Activate foods box collider...
			SetCameraFrogCollider(true);
		}
		
		SetCameraDependingOnEvolutionState(ActualCameraMode);
		
		transformationTime = Time.time;
	}

	/// <summary>
	/// A generic mode change: it recomputes targets for the mode and restarts the easing window.
	/// </summary>
	public void SetCameraMode(CameraMode mode)
	{
		ActualCameraMode = mode;
		SetCameraDependingOnEvolutionState(mode);

		transformationTime = Time.time;
	}
	
	public void SetCameraToWheelOfFortune(bool cameraToWheel)
	{
        if (cameraToWheel)
            ActualCameraMode = CameraMode.WheelOfFortune;
        else
            ActualCameraMode = CameraMode.Game;
        
        SetCameraDependingOnEvolutionState(ActualCameraMode);
        transformationTime = Time.time;
	}
	
	/// <summary>
	/// Coroutine: it keeps the slot direction, turns to direction × 12.65 degrees of local yaw and
	/// moves to targetPos over 1 second, then stops the tweens and enters LevelCustomizationSlot,
	/// which no Update branch moves.
	/// </summary>
	public IEnumerator SetCameraToCustomizationSlot(Vector3 targetPos, int direction)
	{
		ActualCameraMode = CameraMode.MoveToOrFromSlot;
		savePositionForSlot = transform.position;
		saveDirectionForSlot = direction;
		
		iTween.RotateTo(gameObject, iTween.Hash("y", direction*12.65f , "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening/2f));
		iTween.MoveTo(gameObject, iTween.Hash("position", targetPos, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening/2f));
		yield return new WaitForSeconds(timeForTweening/2f);
		iTween.Stop(gameObject);
		ActualCameraMode = CameraMode.LevelCustomizationSlot;
	}
	
	public IEnumerator SetCameraBackToCustomizationEnvironment()
	{
		// Any slot tween is stopped first so it cannot keep moving the camera while game-mode
		// easing runs.
		iTween.Stop(gameObject);
		
		SetCameraMode(CameraMode.Game);
		yield break;
	}
	
	/// <summary>
	/// The mode switches to FollowFrog only when following is requested outside menu mode; passing
	/// false only clears followFrog and leaves the mode alone.
	/// </summary>
	public void FollowTarget(bool follow)
	{
        followFrog = follow;
        if ((ActualCameraMode != CameraMode.Menu) && followFrog)
        {
            ActualCameraMode = CameraMode.FollowFrog;
            transformationTime = Time.time;
        }
	}
	
	public void CheckCameraSettingsAfterLevelUp()
	{
		SetCameraDependingOnEvolutionState(ActualCameraMode);
		MoveCameraToNewLevelPosition();
		transformationTime = Time.time;
	}
	
	/// <summary>
	/// GetComponentsInChildren with no arguments skips inactive objects, so colliders on inactive
	/// children keep their state.
	/// </summary>
	private void SetCameraFrogCollider(bool activate)
	{
		foreach (BoxCollider collider in GameObject.FindGameObjectWithTag("GameController").GetComponentsInChildren<BoxCollider>())
		{
			collider.enabled = activate;
		}
	}
	
	/// <summary>
	/// Fills the target fields for camMode from the evolution state index: 1 and 4 use the baby
	/// framing, 2 the Knirbs framing and 3 the adult framing, while any other index changes
	/// nothing. startPosition and startRotation are reset from the base fields first, so derived
	/// values are computed fresh on each call.
	/// </summary>
	private void SetCameraDependingOnEvolutionState(CameraMode camMode)
	{
		switch (LevelController.Instance.GetEvolutionStateIndex())
		{
			case 1:
			case 4:
				startPosition = startPositionBaby;
				startRotation = startRotationBaby;
				switch (camMode)
				{
					case CameraMode.Game:
						// Only this evolution branch switches to the tutorial framing.
						if (FirstThreeMinutesController.Instance.IsInTutorial())
						{
							startPosition = startPositionTutorial;
							startRotation = startRotationTutorial;
						}
						break;
					case CameraMode.Timebreaker:
						// Timebreaker lifts the view by 0.55 and sets the pitch to 4 degrees: the
						// baby start (0, 0.79, -8.3) becomes (0, 1.34, -8.3).
						startPosition = new Vector3(startPosition.x, startPosition.y + 0.55f, startPosition.z);
						startRotation = new Vector3(4f, startRotation.y, startRotation.z);
						break;
					case CameraMode.Menu:
						// A MenuState not listed here keeps the previous menuPosition and
						// menuRotation.
						switch (MenuAnimationHandler.Instance.MenuState)
						{
							case MenuAnimationHandler.MenuStates.FoodInventoryOpen:
								menuPosition = new Vector3(startPosition.x, 1f, -8.1f);
								menuRotation = new Vector3(20.4f, 0f, 0f);
								break;
							case MenuAnimationHandler.MenuStates.HygieneSpongeInventoryOpen:
							case MenuAnimationHandler.MenuStates.HygieneMedicineInventoryOpen:
							case MenuAnimationHandler.MenuStates.HygienePotionInventoryOpen:
								menuPosition = new Vector3(startPosition.x, 1f, -8.1f);
								menuRotation = new Vector3(16.9f, 0f, 0f);
								break;
							case MenuAnimationHandler.MenuStates.MinigameInventoryOpen:
							case MenuAnimationHandler.MenuStates.ToyInventoryOpen:
								menuPosition = new Vector3(startPosition.x, 1.25f, -8.4f);
								menuRotation = new Vector3(22f, 0f, 0f);
								break;
							case MenuAnimationHandler.MenuStates.FrogCustomizationInventoryOpen:
								// The customization framing follows the frog's current x.
								menuPosition = new Vector3(FrogIk.Instance.transform.position.x, 0.96f, -8.2f);
								menuRotation = new Vector3(15f, 0f, 0f);
								break;
						}
						break;
					case CameraMode.MiniGame:
						switch (miniGameController.ActualMiniGame)
						{
							case MiniGame.ClapHands:
								miniGamePosition = new Vector3(FrogIk.Instance.transform.position.x, 0.55f, -7.3f);
								miniGameRotation = new Vector3(2f, 0f, 0f);
								break;
							case MiniGame.Worm:
								miniGamePosition = new Vector3(0f, 2f, -8.0f);
								miniGameRotation = new Vector3(44f, 0f, 0f);
								break;
							case MiniGame.SkateboardJump:
								// startPosition.x is 0 in every base framing, so positions built
								// from it sit at x 0.
								miniGamePosition = new Vector3(startPosition.x, 2.5f, -11.5f);
								miniGameRotation = new Vector3(2.2f, 0f, 0f);
								break;
							case MiniGame.Memory:
								miniGamePosition = new Vector3(0.1f, 1f, -5.4f);
								miniGameRotation = new Vector3(90f, 0f, 0.0f);
								break;
							case MiniGame.JumpRope:
								miniGamePosition = new Vector3(FrogIk.Instance.transform.position.x, startPosition.y, -8.5f);
								miniGameRotation = new Vector3(5.25f, 0f, 0f);
								break;
							case MiniGame.Soccer:
								miniGamePosition = new Vector3(0.0f, startPosition.y, -8.5f);
								miniGameRotation = new Vector3(8f, 0f, 0f);
								break;
							case MiniGame.RememberIt:
								miniGamePosition = new Vector3(0.0f, startPosition.y, startPosition.z);
								miniGameRotation = new Vector3(0f, 0f, 0f);
								break;

							case MiniGame.FroggyJump:
								miniGamePosition = new Vector3(0.0f, startPosition.y, startPosition.z);
								miniGameRotation = new Vector3(0f, 0f, 0f);
								break;
						}
						break;
					case CameraMode.WheelOfFortune:
						wheelOfFortunePosition = new Vector3(DailyBonusController.Instance.WheelOfFortuneGO.transform.position.x, 1.1f, -8.0f);
						break;
					case CameraMode.FollowFrog:
						// The follow target is one unit above the start pose;
						// FollowFrogAfterLiftUp later replaces it with a 1.5 lift.
						followPosition = new Vector3(startPosition.x, startPosition.y + 1f, startPosition.z);
						break;
					case CameraMode.Toy:
						// Toy framing, read by the MiniGame/Toy branch of Update.
						miniGamePosition = new Vector3(0f, 0.9f, -8.2f);
						miniGameRotation = new Vector3(17f, 0f, 0f);
						break;
				}
				break;
			case 2:
				startPosition = startPositionKnirbs;
				startRotation = startRotationKnirbs;
				switch (camMode)
				{
					case CameraMode.Game:
						break;
					case CameraMode.Timebreaker:
						startPosition = new Vector3(startPosition.x, startPosition.y + 0.55f, startPosition.z);
						startRotation = new Vector3(4f, startRotation.y, startRotation.z);
						break;
					case CameraMode.Menu:
						switch (MenuAnimationHandler.Instance.MenuState)
						{
							case MenuAnimationHandler.MenuStates.FoodInventoryOpen:
								menuPosition = new Vector3(startPosition.x, 1f, -8.1f);
								menuRotation = new Vector3(20.4f, 0f, 0f);
								break;
							case MenuAnimationHandler.MenuStates.HygieneSpongeInventoryOpen:
							case MenuAnimationHandler.MenuStates.HygieneMedicineInventoryOpen:
							case MenuAnimationHandler.MenuStates.HygienePotionInventoryOpen:
								menuPosition = new Vector3(startPosition.x, 1f, -8.1f);
								menuRotation = new Vector3(16.9f, 0f, 0f);
								break;
							case MenuAnimationHandler.MenuStates.MinigameInventoryOpen:
							case MenuAnimationHandler.MenuStates.ToyInventoryOpen:
								menuPosition = new Vector3(startPosition.x, 1.25f, -8.4f);
								menuRotation = new Vector3(22f, 0f, 0f);
								break;
							case MenuAnimationHandler.MenuStates.FrogCustomizationInventoryOpen:
								menuPosition = new Vector3(FrogIk.Instance.transform.position.x, 0.96f, -8.2f);
								menuRotation = new Vector3(15f, 0f, 0f);
								break;
						}
						break;
					case CameraMode.MiniGame:
						switch (miniGameController.ActualMiniGame)
						{
							case MiniGame.ClapHands:
								miniGamePosition = new Vector3(FrogIk.Instance.transform.position.x, 0.7f, -7.3f);
								miniGameRotation = new Vector3(5.5f, 0f, 0f);
								break;
							case MiniGame.Worm:
								miniGamePosition = new Vector3(0f, 2f, -8.0f);
								miniGameRotation = new Vector3(44f, 0f, 0f);
								break;
							case MiniGame.SkateboardJump:
								miniGamePosition = new Vector3(startPosition.x, 2.5f, -11.5f);
								miniGameRotation = new Vector3(2.2f, 0f, 0f);
								break;
							case MiniGame.Memory:
								miniGamePosition = new Vector3(0.1f, 1f, -5.4f);
								miniGameRotation = new Vector3(90f, 0f, 0.0f);
								break;
							case MiniGame.JumpRope:
								miniGamePosition = new Vector3(FrogIk.Instance.transform.position.x, startPosition.y, -8.5f);
								miniGameRotation = new Vector3(5.25f, 0f, 0f);
								break;
							case MiniGame.Soccer:
								miniGamePosition = new Vector3(0.0f, startPosition.y, -8.5f);
								miniGameRotation = new Vector3(8f, 0f, 0f);
								break;
							case MiniGame.RememberIt:
								miniGamePosition = new Vector3(0.0f, startPosition.y, startPosition.z);
								miniGameRotation = new Vector3(0f, 0f, 0f);
								break;
						}
						break;
					case CameraMode.WheelOfFortune:
						wheelOfFortunePosition = new Vector3(DailyBonusController.Instance.WheelOfFortuneGO.transform.position.x, 1.1f, -8.0f);
						break;
					case CameraMode.FollowFrog:
						followPosition = new Vector3(startPosition.x, startPosition.y + 1f, startPosition.z);
						break;
					case CameraMode.Toy:
						miniGamePosition = new Vector3(0f, 0.9f, -8.2f);
						miniGameRotation = new Vector3(17f, 0f, 0f);
						break;
				}
				break;
			case 3:
				startPosition = startPositionAdult;
				startRotation = startRotationAdult;
				switch (camMode)
				{
					case CameraMode.Game:
						break;
					case CameraMode.Timebreaker:
						startPosition = new Vector3(startPosition.x, startPosition.y + 0.55f, startPosition.z);
						startRotation = new Vector3(4f, startRotation.y, startRotation.z);
						break;
					case CameraMode.Menu:
						switch (MenuAnimationHandler.Instance.MenuState)
						{
							case MenuAnimationHandler.MenuStates.FoodInventoryOpen:
								// Adult menu framings sit higher and farther back than the baby
								// and Knirbs ones, for example food at (0, 1.55, -8.6) against (0,
								// 1, -8.1).
								menuPosition = new Vector3(startPosition.x, 1.55f, -8.6f);
								menuRotation = new Vector3(24.2f, 0f, 0f);
								break;
							case MenuAnimationHandler.MenuStates.HygieneSpongeInventoryOpen:
							case MenuAnimationHandler.MenuStates.HygieneMedicineInventoryOpen:
							case MenuAnimationHandler.MenuStates.HygienePotionInventoryOpen:
								menuPosition = new Vector3(startPosition.x, 1.5f, -8.4f);
								menuRotation = new Vector3(21.2f, 0f, 0f);
								break;
							case MenuAnimationHandler.MenuStates.MinigameInventoryOpen:
							case MenuAnimationHandler.MenuStates.ToyInventoryOpen:
								menuPosition = new Vector3(startPosition.x, 1.25f, -8.4f);
								menuRotation = new Vector3(22f, 0f, 0f);
								break;
							case MenuAnimationHandler.MenuStates.FrogCustomizationInventoryOpen:
								menuPosition = new Vector3(FrogIk.Instance.transform.position.x, 1.6f, -8.75f);
								menuRotation = new Vector3(18f, 0f, 0f);
								break;
						}
						break;
					case CameraMode.MiniGame:
						switch (miniGameController.ActualMiniGame)
						{
							case MiniGame.ClapHands:
								miniGamePosition = new Vector3(FrogIk.Instance.transform.position.x, 0.93f, -7.7f);
								miniGameRotation = new Vector3(5f, 0f, 0f);
								break;
							case MiniGame.Worm:
								miniGamePosition = new Vector3(0f, 2f, -8.0f);
								miniGameRotation = new Vector3(44f, 0f, 0f);
								break;
							case MiniGame.SkateboardJump:
								miniGamePosition = new Vector3(startPosition.x, 2.5f, -11.5f);
								miniGameRotation = new Vector3(2.2f, 0f, 0f);
								break;
							case MiniGame.Memory:
								miniGamePosition = new Vector3(0.1f, 1f, -5.4f);
								miniGameRotation = new Vector3(90f, 0f, 0.0f);
								break;
							case MiniGame.JumpRope:
								miniGamePosition = new Vector3(FrogIk.Instance.transform.position.x, startPosition.y, -8.5f);
								miniGameRotation = new Vector3(5.25f, 0f, 0f);
								break;
							case MiniGame.Soccer:
								miniGamePosition = new Vector3(0.0f, startPosition.y, -8.5f);
								miniGameRotation = new Vector3(8f, 0f, 0f);
								break;
							case MiniGame.RememberIt:
								miniGamePosition = new Vector3(0.0f, startPosition.y, startPosition.z);
								miniGameRotation = new Vector3(0f, 0f, 0f);
								break;
						}
						break;
					case CameraMode.WheelOfFortune:
						wheelOfFortunePosition = new Vector3(DailyBonusController.Instance.WheelOfFortuneGO.transform.position.x, 1.1f, -8.0f);
						break;
					case CameraMode.FollowFrog:
						followPosition = new Vector3(startPosition.x, startPosition.y + 1f, startPosition.z);
						break;
					case CameraMode.Toy:
						miniGamePosition = new Vector3(0f, 0.9f, -8.2f);
						miniGameRotation = new Vector3(17f, 0f, 0f);
						break;
				}
				break;
		}
	}
	
	/// <summary>
	/// Tweens the local pose to the start pose over 2 seconds; ActualCameraMode is not changed
	/// here.
	/// </summary>
	private void MoveCameraToNewLevelPosition()
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", startPosition, "islocal", true, "looptype", iTween.LoopType.none,
											"easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening));
		iTween.RotateTo(gameObject, iTween.Hash("rotation", startRotation, "islocal", true, "looptype", iTween.LoopType.none,
											"easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening));
	}
	
	public void FollowFrogAfterLiftUp()
	{
		// The flag makes this run once per lift; it stays true until SetInitValues or the
		// FrogIsLiftedUp setter clears it, and ResetCameraAfterLiftUp does not.
		if( !FrogIsLiftedUp )
		{
			FrogIsLiftedUp = true;
			
			// Frog begins to follow, so call event!
			CameraFollowsLiftUpFrog(true);
			
			// Show stage GUI during lift up...
			StageGuiController.Instance.SetStageGuiDependingOnState(StageGuiController.StageGuiState.FrogLiftUpInUnlockedStage);
			
			// Set after the targets were last computed, and FollowTarget does not recompute them,
			// so the 1.5 lift holds: the baby start gives (0, 2.29, -8.3).
			followPosition = startPosition + new Vector3(0f, 1.5f, 0f);
			FollowTarget(true);
		}
	}
	
	public void ResetCameraAfterLiftUp()
	{
		// Frog ends to follow, so call event!
		CameraFollowsLiftUpFrog(false);
		
		ResetCameraPosition();
	}
	
	/// <summary>
	/// Returns to menu or game mode according to IsInMenu and restarts the easing window without
	/// recomputing targets, so the last computed pose is used.
	/// </summary>
	public void ResetCameraPosition()
	{
		transformationTime = Time.time;
		if (IsInMenu)
		{
			ActualCameraMode = CameraMode.Menu;
		}
		else
		{
			ActualCameraMode = CameraMode.Game;
		}
	}
	
	// Properties
	public Vector3 MiniGameCameraRotation
	{
		get
		{
			return miniGameRotation;
		}
		set
		{
			// Setting a mini game target restarts the easing window so Update moves toward the new
			// value.
			miniGameRotation = value;
			transformationTime = Time.time;
		}
	}
	
	public Vector3 MiniGameCameraPosition
	{
		get
		{
			return miniGamePosition;
		}
		set
		{
			miniGamePosition = value;
			transformationTime = Time.time;
		}
	}
	
	public Vector3 MiniGameCameraRAWPosition
	{
		get
		{
			return transform.position;
		}
		set
		{
			// Writes the transform directly with no easing; in mini game mode, Update's easing
			// still pulls toward miniGamePosition while the window is open.
			transform.position = value;
		}
	}
	
	public float MiniGameCameraFieldOfView
	{
		get
		{
			return miniGameFieldOfView;
		}
		set
		{
			miniGameFieldOfView = value;
			transformationTime = Time.time;
		}
	}
	
	public Vector3 FrogPosition
	{
		get
		{
			return frogPosition;
		}
		set
		{
			frogPosition = value;
		}
	}
	
	public bool FrogIsLiftedUp
	{
		get
		{
			return frogIsLiftedUp;
		}
		set
		{
			frogIsLiftedUp = value;
		}
	}
	
	public bool IsInMiniGame
	{
		get
		{
			return isInMiniGame;
		}
		set
		{
			isInMiniGame = value;
		}
	}
	
	public bool IsPlayingWithToy
	{
		get
		{
			return isPlayingWithToy;
		}
		set
		{
			isPlayingWithToy = value;
		}
	}
	
	public bool IsInMenu
	{
		get
		{
			return isInMenu;
		}
		set
		{
			isInMenu = value;
		}
	}
	
	/// <summary>
	/// Start position for the current state, used to seed ZoomCameraOffset: the baby framing when
	/// LevelController is missing, the tutorial framing in the tutorial, otherwise chosen by
	/// evolution index, with the zero vector for an unknown index.
	/// </summary>
	public Vector3 GetDefaultPosition()
	{
		if (LevelController.Instance == null)
		{
			return startPositionBaby;
		}

		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			return startPositionTutorial;
		}

		// Get actual states first position...
		Vector3 tempVector3 = new Vector3();
		switch (LevelController.Instance.GetEvolutionStateIndex())
		{
		case 1:
			tempVector3 = startPositionBaby;
			break;
		case 4:
			// NOTE: Same position as in BABY/TEEN state...
			tempVector3 = startPositionBaby;
			break;
			
		case 2:
			tempVector3 = startPositionKnirbs;
			break;
			
		case 3:
			tempVector3 = startPositionAdult;
			break;
		}
		return tempVector3;
	}
	
	/// <summary>
	/// Write-only switch for Update's early return.
	/// </summary>
	public bool IsInitialized
	{
		set
		{
			isInitialized = value;
		}
	}
	
	public Vector3 StartPositionBaby
	{
		get {
			return startPositionBaby;
		}
	}
	
	public Vector3 StartPositionTutorial
	{
		get {
			return startPositionTutorial;
		}
	}
	
	public void SetWatermarkVisibility(bool isVisible)
	{
		// Does nothing when no watermark plane is assigned.
		if (WatermarkPlane != null)
		{
			WatermarkPlane.SetActive(isVisible);
		}
	}
}
