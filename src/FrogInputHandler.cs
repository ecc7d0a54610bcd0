/*
 * Turns mouse, raw touch or FingerGestures events into drags of the frog's IK effectors. Update
 * picks the path from iMode: in FingerGestures mode the detector events call MyOnFingerDown,
 * MyOnFingerMove and MyOnFingerUp, otherwise TouchDetectionFinger or TouchDetectionMouse poll
 * Unity's Input every frame, gated by TouchAllowed. Every path raycasts the screen point to an
 * effector, registers an ActiveTouch with a spawned touch-origin object in AddActiveTouch, moves
 * the effector by the origin's world delta, and on release schedules the part to blend back to its
 * pre-interaction pose. InitAwake must run before Update does anything, and a timer started when
 * input stops toggles IK blending after ikOffAfterNoUserInputTime seconds.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single scene component that owns the list of active finger drags and the IK timeout state; other
/// code reaches it through Instance.
/// </summary>
public class FrogInputHandler : MonoBehaviour
{
	/// <summary>
	/// Assigned in both Awake and InitAwake, so the most recently woken handler is the one exposed.
	/// </summary>
	public static FrogInputHandler Instance;
	public bool _debug = false;
	/// <summary>
	/// Per-tag flags read by CanDragBodyPart; a touch on a part whose flag is false is ignored.
	/// </summary>
	public AllowedTouches AllowedTouchesForDrag;
	/// <summary>
	/// Layer mask used by the screen-point raycasts in GetHitBodyPart and GetEffectorAtTouchPoint.
	/// </summary>
	public LayerMask RayCastFrogLayer;
	public Enums.InputMode iMode;
	public GameObject TouchOriginPrefab;
	
	/// <summary>
	/// Holds ActiveTouch objects; AddActiveTouch rejects a finger id that is already present, so
	/// there is at most one entry per finger.
	/// </summary>
	private ArrayList activeTouches = new ArrayList();
	private FrustumCollisionDetector frustumCollisionDetector;

	public bool autoDetectInputMode = true;
	/// <summary>
	/// Set the first time a body drag lifts the frog more than 0.3 above ground, and cleared when
	/// the body touch ends, so the lift feedback plays once per drag.
	/// </summary>
	private bool feedbackStarted = false;
	private bool useFingerGestures = false;
	private bool subscribedToDelegates = false;
	private GameObject gestures;
	private FingerDownDetector fingerDownDetector;
	private FingerMotionDetector fingerMotionDetector;
	private FingerUpDetector fingerUpDetector;
	private LongPressRecognizer longPressRecognizer;
	private TapRecognizer tapRecognizer;
	private DragRecognizer dragRecognizer;
	public bool AllowLiftWhileInInteruptibleAnimation = false; //for tutorial
	private int emulatedTouchCount = 1; //used while ios or webplayer is running in mouse mode. it's a hack...
	private bool isInitialized = false;
	/// <summary>
	/// Tag of the last collider hit by GetEffectorAtTouchPoint, or "nothing" after a miss; exposed
	/// read-only through LastRayCastHit.
	/// </summary>
	private string lastRayCastHit = "nothing";
	private bool drawDebugGizmo = false;
	public bool enableGizmo = false;
	public bool ResetBodyEffectorRotationOnTouchStart = true;
	public bool OnlyLiftUpWhenGrounded = true;
	
	//BodyMoveRestrictions
	public float MaxDragYDistance = 3.85f;
	/// <summary>
	/// World-space limits on the body effector: once its y reaches MaxDragYDistance, upward motion
	/// is dropped, and once its x passes plus or minus MaxDragXDistance, outward motion is dropped.
	/// </summary>
	public float MaxDragXDistance = 1.35f;

	/// <summary>
	/// Mouse position in screen pixels; OnDrawGizmos overwrites z with the gizmo depth.
	/// </summary>
	private Vector3 emulatedTouchPosition = Vector3.zero;
	public float LastFingerMotionTime { get; set; }

	
	private void Awake()
	{
		// Setup is deferred to the launch signal because InitAwake needs FrogIk.Instance and the
		// Gestures scene object.
		LaunchController.InitAwake += InitAwake;
		Instance = this;
	}
	
	private void InitAwake ()
	{
		Instance = this;
		// Its HitTop, HitLeft, HitRight and HitBottom flags are what clamp body drags at the
		// camera frustum edges.
		frustumCollisionDetector = FrogIk.Instance.IkBodyparts.Body.Effector.GetComponent<FrustumCollisionDetector>();
		
		if(useFingerGestures)
			SubscribeToDelegates();
		
		if(autoDetectInputMode)
		{
			// With auto-detect on, any mode other than FingerGestures is forced to Touch, so Mouse
			// mode is only kept when autoDetectInputMode is false.
			if(iMode == Enums.InputMode.FingerGestures)
			{
				useFingerGestures = true;
				if(_debug) DebugController.Log("Use Input Mode: FingerGestures");
			}
			else 
			{
				iMode = Enums.InputMode.Touch;
				GuiTextDebug.Debug("Use Input Mode: Touch");
			}
		}
		
		inputActive = false;
		// The detectors and recognizers below are read from one object named "Gestures", which has
		// to exist in the scene for these lookups to work.
		gestures = GameObject.Find("Gestures");
		fingerDownDetector = gestures.GetComponent(typeof(FingerDownDetector)) as FingerDownDetector;
		fingerMotionDetector = gestures.GetComponent(typeof(FingerMotionDetector)) as FingerMotionDetector;
		fingerUpDetector = gestures.GetComponent(typeof(FingerUpDetector)) as FingerUpDetector;
		longPressRecognizer = gestures.GetComponent(typeof(LongPressRecognizer)) as LongPressRecognizer;
		tapRecognizer = gestures.GetComponent(typeof(TapRecognizer)) as TapRecognizer;
		dragRecognizer = gestures.GetComponent(typeof(DragRecognizer)) as DragRecognizer;
		
		isInitialized = true;
	}
	
	public void OnDrawGizmos()
	{
		if(enableGizmo && drawDebugGizmo)
		{
			Gizmos.color = Color.yellow;
			emulatedTouchPosition.z = 2f;
			// Converts pixels to viewport coordinates and places the sphere 2 world units in front
			// of the main camera.
			Gizmos.DrawSphere(Camera.main.ViewportToWorldPoint(new Vector2(emulatedTouchPosition.x / Screen.width, emulatedTouchPosition.y / Screen.height)), 0.1f);	
		}
	}
	
	private void SubscribeToDelegates()
	{
		// The two flags make subscribing idempotent, so repeated calls from OnEnable and Update
		// never add a handler twice.
		if(!useFingerGestures || subscribedToDelegates) return;
		fingerDownDetector.OnFingerDown += MyOnFingerDown;
		fingerMotionDetector.OnFingerMove +=	MyOnFingerMove;
		fingerUpDetector.OnFingerUp += MyOnFingerUp;
		longPressRecognizer.OnGesture += MyOnLongPress;
		tapRecognizer.OnGesture += MyOnTap;
		dragRecognizer.OnGesture += MyOnDrag;
		//also handle stationary fingers
		fingerMotionDetector.OnFingerStationary +=	MyOnFingerMove;
		subscribedToDelegates = true;
	}
	
	private void UnSubscribeFromDelegates()
	{
		// Mirrors SubscribeToDelegates; does nothing unless handlers are currently attached.
		if(!useFingerGestures || !subscribedToDelegates) return;
		fingerDownDetector.OnFingerDown -= MyOnFingerDown;
		fingerMotionDetector.OnFingerMove -= MyOnFingerMove;
		fingerUpDetector.OnFingerUp -= MyOnFingerUp;
		longPressRecognizer.OnGesture -= MyOnLongPress;
		tapRecognizer.OnGesture -= MyOnTap;
		dragRecognizer.OnGesture -= MyOnDrag;
		//also handle stationary fingers
		fingerMotionDetector.OnFingerStationary -=	MyOnFingerMove;
		subscribedToDelegates = false;
	}
	
	private void OnEnable()
	{
		SubscribeToDelegates();
	}
	
	private void OnDisable()
	{
		UnSubscribeFromDelegates();
	}
	
	private int GetTouchCount()
	{
		// FingerGestures keeps its own touch list, so the count comes from it in that mode and
		// from Unity's Input otherwise.
		if(useFingerGestures)
			return FingerGestures.Touches.Count;
		return Input.touchCount;
	}

	/// <summary>
	/// True from a Body or None touch in AddActiveTouch until that touch is removed;
	/// MoveAssignedBodyPartEffectorRelative applies the drag clamps only while it is set.
	/// </summary>
	public bool IsDraggingFrog { get; private set; }

	private void Update()
	{
		if(!isInitialized) return;
		// Reconciles the event subscription with iMode every frame, so changing iMode at runtime
		// switches paths. SubscribeToDelegates returns early while useFingerGestures is false, so
		// after a switch into FingerGestures the handlers attach on the next frame, once the flag
		// below has been set.
		if(iMode == Enums.InputMode.FingerGestures)
		{
			if(!subscribedToDelegates)
			{
				SubscribeToDelegates();
				useFingerGestures = true;
			}
		}
		else
		{
			if(subscribedToDelegates)
			{
				UnSubscribeFromDelegates();
				useFingerGestures = false;
			}
		}
		
		// The polled paths only run without FingerGestures; in that mode the event handlers do the
		// work and call TouchAllowed themselves.
		if(!useFingerGestures)
		{
			if(TouchAllowed())
			{
				if(iMode == Enums.InputMode.Touch)
					TouchDetectionFinger();
				if(iMode == Enums.InputMode.Mouse)
					TouchDetectionMouse();
			}
		}
		
		// The timeout is checked every frame in every input mode.
		if(enableIkTimeOut)
			CheckIkTimeout();
	}
	
	/// <summary>
	/// Returns false when input is inactive (unless the tutorial flag waives that check), when
	/// Walker or AnimationController is missing, or when the current animation forbids the LiftUp
	/// gesture.
	/// </summary>
	public bool TouchAllowed()
	{
		if(!AllowLiftWhileInInteruptibleAnimation)
		{
			if(_debug) print ("TouchAllowed()... !AllowLiftWhileInInteruptibleAnimation -> continue checks");
			if(!InputActive)
			{
				if(_debug) print ("TouchAllowed()... !InputActive -> return false");
				return false;
			}
		}
		
		if(!Walker.Instance || !AnimationController.Instance)
		{
			if(_debug) print ("TouchAllowed()... Walker or animationController not set -> return false");
			return false;
		}
		
		if(!AnimationController.Instance.GestureAllowed(Enums.GesturesType.LiftUp))
		{
			if(_debug) print ("TouchAllowed()... Animation "+AnimationController.Instance.GetCurrentAnimationName()+ " allows no Liftup -> return false");
			return false;
		}	
		return true;	
	}
	
	/// <summary>
	/// Looking is refused without an AnimationController, inside the play-games state machine or
	/// during minigames; otherwise the current animation decides.
	/// </summary>
	public bool LookAllowed()
	{
		if(!AnimationController.Instance)
			return false;
		if (AnimatorController.Instance.InPlayGamesStateMachine() || AnimationController.Instance.IsPlayingMinigames )
			return false;
		return AnimationController.Instance.LookAtAllowedForCurrentAnimation();
	}
	
	/// <summary>
	/// The left mouse button stands in for finger 0: press, hold and release map to the Began,
	/// Moved and Ended touch phases.
	/// </summary>
	private void TouchDetectionMouse()
	{
		emulatedTouchPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		
		if(Input.GetMouseButtonDown(0))
		{
			drawDebugGizmo = true;
			// A press during IK blending registers no touch, so the hold branch then finds no
			// ActiveTouch for finger 0 and moves nothing.
			if(FrogIk.Instance.IsBlendingIk()) return;
			GameObject effectorAtTouchPoint = GetEffectorAtTouchPoint(emulatedTouchPosition);
			ValidateTouchedEffector(effectorAtTouchPoint);
		}
		
		if(Input.GetMouseButton(0))
		{
			drawDebugGizmo = true;
			// Pre-interaction transforms are saved by ActivateFrogIk when a touch is added; until
			// then there is no pose to return to, so movement waits.
			if(!FrogIk.Instance.IkBodyparts.SavedPreInteractionTransforms) return;
			
			MoveAssignedBodyPartEffectorRelative(0, emulatedTouchPosition);
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			// Releasing the button starts the IK timeout; the timer itself ignores this if it is
			// already running or IK is off.
			StartIkTimeOutTimer();
			drawDebugGizmo = false;
			RemoveActiveTouch(0);
		}
	}
	
	/// <summary>
	/// Mouse-path filter: an effector tagged Body is ignored, a Head hit is redirected to the body
	/// effector, and any other effector is added as finger 0. CanDragBodyPart is not consulted
	/// here.
	/// </summary>
	private void ValidateTouchedEffector(GameObject effectorAtTouchPoint)
	{
		if(effectorAtTouchPoint != null)
		{
			if(effectorAtTouchPoint.tag.Equals("Body"))
				return;
			if(effectorAtTouchPoint.tag.Equals("Head"))
			{
				effectorAtTouchPoint = FrogIk.Instance.IkBodyparts.GetEffectorFromBodyTag("Body");
			}
			
			AddActiveTouch(0, effectorAtTouchPoint, emulatedTouchPosition);
		}		
	}
	
	/// <summary>
	/// Set when the timeout timer starts and cleared only by ActivateFrogIk. After the timer fires
	/// it stays true, so frames with no touches do not restart the timer until a new touch
	/// activates IK again.
	/// </summary>
	private bool ikDisabling = false;
	private void TouchDetectionFinger()
	{
		// Having no fingers on screen counts as the end of user input and starts the timeout.
		if(Input.touchCount == 0)
			if(!ikDisabling)
				StartIkTimeOutTimer();
				
		foreach (var touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
			{
				// Only this touch is skipped while IK is blending; the other touches are still
				// processed.
				if(FrogIk.Instance.IsBlendingIk()) continue;
				var effectorAtTouchPoint = GetEffectorAtTouchPoint(touch.position);
				if (effectorAtTouchPoint != null)
				{
					// This return leaves the whole loop, so touches later in Input.touches are not
					// processed this frame.
					if (!CanDragBodyPart(effectorAtTouchPoint.tag)) return;
					if(effectorAtTouchPoint.tag.Equals("Head"))
					{
						effectorAtTouchPoint = FrogIk.Instance.IkBodyparts.GetEffectorFromBodyTag("Body");
					}
					AddActiveTouch(touch.fingerId, effectorAtTouchPoint, touch.position);
				}	
			}
			if(touch.phase == TouchPhase.Moved)
			{
				if(!FrogIk.Instance.IkBodyparts.SavedPreInteractionTransforms)
					return;
				MoveAssignedBodyPartEffectorRelative(touch.fingerId, touch.position);
			}
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				RemoveActiveTouch(touch.fingerId);
			}
		}
	}

	/// <summary>
	/// Reset to false by InitAwake; set by SetInputActive and forced true by AddActiveTouch when it
	/// interrupts an animation in the tutorial.
	/// </summary>
	private bool inputActive = false;
	public void SetInputActive(bool val)
	{
		inputActive = val;
	}

	public bool InputActive
	{
		get { return inputActive; }
	}

	public bool enableIkTimeOut = true;
	/// <summary>
	/// Seconds without input before CheckIkTimeout toggles IK blending; RemoveFromActiveTouches
	/// also uses it to delay the next behaviour animation.
	/// </summary>
	public float ikOffAfterNoUserInputTime = 5f;
	private void StartIkTimeOutTimer ()
	{
		// Starts only if the timer is not already running and IK is active, timing from now.
		// Example: started at t=10 with the default 5, CheckIkTimeout toggles IK on the first
		// frame where Time.time exceeds 15.
		if(!ikOffTimerRuns && FrogIk.Instance.IkBodyparts.IkActive)
		{
			lastUserInput = Time.time;
			ikOffTimerRuns = true;
			ikDisabling = true;	
		}
	}
	
	/// <summary>
	/// Re-enables the timeout check in Update and starts the timer if IK is active.
	/// </summary>
	public void ResetIkTimeOut ()
	{
		enableIkTimeOut = true;
		StartIkTimeOutTimer();
	}
	
	/// <summary>
	/// Runs on each accepted touch: marks the animation system busy, saves the pose the parts later
	/// return to, and cancels any pending timeout. If IK is off it releases body constraints and
	/// toggles blending; if IK is already on in LookAt mode it only releases the constraints.
	/// </summary>
	private void ActivateFrogIk ()
	{
		AnimationController.Instance.IsBusy = true;
		FrogIk.Instance.IkBodyparts.SavePreInteractionTransforms();
		ikOffTimerRuns = false;
		ikDisabling = false;
		if(!FrogIk.Instance.IkBodyparts.IkActive)
		{
			FrogIk.Instance.SetBodyConstraints(false);
			FrogIk.Instance.ToggleBlendIk();
		}
		else if (FrogIk.Instance.IkModesSettings.GetCurrentIkModeName() == Enums.IkModes.LookAt)
		{
			FrogIk.Instance.SetBodyConstraints(false);
		}
	}

	/// <summary>
	/// Debug text: in Mouse mode it reports whether button 0 is held, otherwise the current touch
	/// count.
	/// </summary>
	public string TouchCount
	{
		get
		{
			if(iMode == Enums.InputMode.Mouse)
				return "MouseClickCount: " + (Input.GetMouseButton(0)?"1":"0");
			else return "TouchCount: " + GetTouchCount();
		}
	}
	public string LastRayCastHit
	{
		get
		{
			return lastRayCastHit;
		}
	}
	
	public int ActiveToucheCount 
	{
		get
		{
			return activeTouches.Count;
		}
	}
	
	private float lastUserInput;
	private bool ikOffTimerRuns;
	private void CheckIkTimeout ()
	{
		if(ikOffTimerRuns)
		{
			// Strictly greater, so the toggle happens on the first frame after the full delay, and
			// it happens once because the flag is cleared.
			if(Time.time > lastUserInput + ikOffAfterNoUserInputTime)
			{
				ikOffTimerRuns = false;
				FrogIk.Instance.ToggleBlendIk();
			}
		}
	}
	
	/// <summary>
	/// Hit test only; a raycast hit whose tag maps to no effector also returns false.
	/// </summary>
	public bool TouchedTheFrog(Vector2 touchPoint)
	{
		return GetEffectorAtTouchPoint(touchPoint) != null;
	}
	
	/// <summary>
	/// Screen pixels are divided by the screen size to get a viewport ray. With onlyHitTest any hit
	/// on the frog layer returns Body; otherwise the collider tag is mapped, and unknown tags or
	/// misses give None.
	/// </summary>
	public Enums.BodyPart GetHitBodyPart(Vector2 touchPoint, bool onlyHitTest = false)
	{
		RaycastHit hit;
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(touchPoint.x / Screen.width, touchPoint.y / Screen.height, 0));
		Debug.DrawLine(ray.origin, ray.origin + (ray.direction * 5f), Color.blue, 1f);
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, (int)RayCastFrogLayer))
		{
			if(onlyHitTest)
				return Enums.BodyPart.Body;
			switch (hit.collider.tag)
			{
					case "Head":
						return Enums.BodyPart.Head;
					case "Left Arm":
						return Enums.BodyPart.ArmLeft;
					case "Right Arm":
						return Enums.BodyPart.ArmRight;
					case "Left Leg":
						return Enums.BodyPart.LegLeft;
					case "Right Leg" :
						return Enums.BodyPart.LegRight;
					case "Body" :
						return Enums.BodyPart.Body;
					default:
						return Enums.BodyPart.None;
			}
		}
		return Enums.BodyPart.None;
	}

	/// <summary>
	/// Raycasts the screen point against the frog layer, records the hit tag for debugging, and
	/// returns the IK effector that FrogIk maps to that tag, or null on a miss.
	/// </summary>
	public GameObject GetEffectorAtTouchPoint(Vector2 touchPoint)
	{
		RaycastHit hit;
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(touchPoint.x / Screen.width, touchPoint.y / Screen.height, 0));
		Debug.DrawLine(ray.origin, ray.origin + (ray.direction * 5f), Color.red, 1f);
		
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, (int)RayCastFrogLayer))
		{
			lastRayCastHit =  hit.collider.tag;
			return FrogIk.Instance.IkBodyparts.GetEffectorFromBodyTag(hit.collider.tag);
		}	
		
		lastRayCastHit = "nothing";
		return null;
	}
	
	
	
	////////////////////////////////
	// Drag and Drop
	////////////////////////////////
	void AddActiveTouch(int fingerId, GameObject hitEffector, Vector2 touchPoint)
	{
		// The touch is refused while falling, in the pee state, for effectors without an
		// IkBodyPart, and for a body lift while not grounded when OnlyLiftUpWhenGrounded is set.
		if (AnimationController.Instance.IsFalling) return;
		if(AnimatorController.Instance.AnimatorInState(AnimatorStates.PeeState)) return;
		
		//check if bodyPart is allowed to interact - otherwise abort this
		IkBodyPart ikBodyPart = FrogIk.Instance.GetEffectorsIkBodyPart(hitEffector.transform);
		if(ikBodyPart == null)
		{
			DebugController.Log("No BodyPart found, that belongs to the Effector " + hitEffector.transform.name);
			return;
		}

		if (OnlyLiftUpWhenGrounded && ikBodyPart.BodyType == Enums.BodyType.Body && !AnimationController.Instance.IsGrounded) return;

		//check if body and arm or leg already active -> prevent this situation in every case!
		foreach (ActiveTouch a in activeTouches)
		{
			if(a.FingerId == fingerId) return;
			if(ikBodyPart.BodyType == Enums.BodyType.Body && 
				(a.AssignedIkBodyPart.BodyType == Enums.BodyType.Arm || a.AssignedIkBodyPart.BodyType == Enums.BodyType.Leg))
			{
				return;
			}
			if((ikBodyPart.BodyType == Enums.BodyType.Arm || ikBodyPart.BodyType == Enums.BodyType.Leg) &&
				(a.AssignedIkBodyPart.BodyType == Enums.BodyType.Body))
			{
				return;
			}
		}
		
#region TutorialCheckStuff
		// Tutorial path: outside the menu state machine, a running interruptible animation is
		// interrupted and input forced active so the touch goes through; if none is running the
		// touch is dropped. Inside the menu state machine nothing is checked here.
		if(AllowLiftWhileInInteruptibleAnimation)
		{
			if(!AnimatorController.Instance.InMenuStateMachine())
			{
				if(AnimationController.Instance.InterruptibleAnimationPlaying())
				{
					if(AnimationController.Instance.DebugOutput.ConsoleAnimationInterruption)
					{
						DebugController.Log("There is a interruptible animation running, so stop it and continue with the touch!");
					}
		        AnimationController.Instance.TryToInterruptAnimation(Enums.AnimationInterruption.DontReactivateInput, Enums.IkModes.None);
			        inputActive = true;
					
				}else
				{
					if(AnimationController.Instance.DebugOutput.ConsoleAnimationInterruption)
					{
						DebugController.Log("Input is deactivated and no interruptible animation is playing, can't process this touch... abort!");
					}
					return;
				}
			}
		}
#endregion	
		
		ActivateFrogIk();
		// A Body or None part lifts the whole frog in BodyDrag mode and counts a LiftUp for the
		// session; any other part uses Interaction mode.
		if(ikBodyPart.BodyType == Enums.BodyType.Body || ikBodyPart.BodyType == Enums.BodyType.None)
		{
			IsDraggingFrog = true;
			AnimationController.Instance.IsLifted = true;
			FrogIk.Instance.SetIkModeTo(Enums.IkModes.BodyDrag, false);
			Player.Instance.GesturesPerSession.LiftUp++;
	    }
	    else
	    {
	        FrogIk.Instance.SetIkModeTo(Enums.IkModes.Interaction, false);
	    }

		// Stops any return-to-pose blend that a previous release started for this part, so the
		// drag and the blend do not fight.
		ikBodyPart.DoTransformEffectorBack = false;
		ikBodyPart.IsDragged = true;
		if(ResetBodyEffectorRotationOnTouchStart && ikBodyPart.Description.Equals("Body"))
		{
			// Resets the body effector to a fixed 180-degree yaw so every lift starts from the
			// same orientation.
			ikBodyPart.Effector.transform.localEulerAngles = new Vector3(0, 180, 0);
		}
		
		// The touch origin is placed under the finger at a depth 0.1 closer to the camera than the
		// touched effector; its later motion becomes the drag delta.
		Vector3 newTouchOriginPosition = Camera.main.ViewportToWorldPoint(new Vector3(touchPoint.x / Screen.width, touchPoint.y / Screen.height, Helpers.VectorDistance(Camera.main.transform.position, hitEffector.transform.position) - 0.1f));
		GameObject g = (GameObject)Instantiate(TouchOriginPrefab, newTouchOriginPosition, ikBodyPart.Effector.rotation);
		g.name = "TouchOrigin " + fingerId;
		// In Touch mode the origin marker is hidden; it stays visible in the other modes.
		if(iMode == Enums.InputMode.Touch)
			g.renderer.enabled = false;

		activeTouches.Add (new ActiveTouch(fingerId, ikBodyPart, g));
		FrogIk.Instance.IkBodyparts.AllowIkInteraction = true;
	}

	ActiveTouch GetActiveTouch(int fingerId)
	{
		for (int i = 0; i < activeTouches.Count; i++)
		{
			ActiveTouch a = (ActiveTouch)activeTouches[i];
			if(a.FingerId == fingerId)
				return a;
		}
		return null;
	}
	
	public void RemoveActiveTouchInCustomizationTutorial()
	{
		RemoveActiveTouch(0);
	}	
	
	/// <summary>
	/// Ignores fingers with no ActiveTouch. A body release ends the drag, starts the fall and turns
	/// frog input off; then the released part, and the body if its effector was moved while one
	/// touch remains, get a timed blend back to the saved pose.
	/// </summary>
	void RemoveActiveTouch(int fingerId)
	{
		ActiveTouch activeTouch = GetActiveTouch(fingerId);
		if(activeTouch == null) return;
		//remove the touch origin from scene
		Destroy(activeTouch.TouchOrigin);
		if(activeTouch.AssignedIkBodyPart.bodyType == Enums.BodyType.Body)
		{
			IsDraggingFrog = false;
			AnimationController.Instance.SetFallingAfterDrag();
		    FrogIk.Instance.SetFrogInputActive(false);
			feedbackStarted = false;
		}
		
		FrogIk.Instance.IkBodyparts.AllowIkInteraction = false;
		SetupIkBodyPartReTransformation(activeTouch.AssignedIkBodyPart, CalculateReatransformationTime(activeTouch.AssignedIkBodyPart));
		if(FrogIk.Instance.IkBodyparts.BodyEffectorWasMoved)
		{
			if(emulatedTouchCount == 1 || GetTouchCount() == 1)
				SetupIkBodyPartReTransformation(FrogIk.Instance.IkBodyparts.Body, CalculateReatransformationTime(FrogIk.Instance.IkBodyparts.Body));
		}
		activeTouch.AssignedIkBodyPart.IsDragged = false;
		
		RemoveFromActiveTouches(fingerId);
	}

	/// <summary>
	/// Returns right after Remove, so the enumeration does not continue over the changed list. When
	/// the last touch goes and the frog is not falling, the next behaviour animation is held back
	/// by the timeout plus one second (6 with the default 5) and the frog is reactivated.
	/// </summary>
	private void RemoveFromActiveTouches(int fingerId)
	{ 
		foreach (ActiveTouch a in activeTouches)
		{
			if(a.FingerId == fingerId)
			{
			    activeTouches.Remove(a);
				if(activeTouches.Count == 0)
				{
					if(!AnimationController.Instance.IsFalling)
					{
						AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(ikOffAfterNoUserInputTime + 1);
						AnimationController.Instance.ReactivateFrog();
					}
				}
				return;
			}
		}
	}
	
	/// <summary>
	/// Converts the finger motion into the touch origin's world delta, clamps it for body drags,
	/// and applies it to the assigned effector. The if on the next line only governs the feedback
	/// check; the clamp block below runs for any part but only acts while IsDraggingFrog.
	/// </summary>
	void MoveAssignedBodyPartEffectorRelative(int fingerId, Vector2 touchPosition)
	{
		ActiveTouch at = GetActiveTouch(fingerId);
		if(at != null)
		{
			Vector3 relative = MoveTouchOriginToScreenPoint(at.TouchOrigin, touchPosition);
			
      	    if (at.AssignedIkBodyPart.BodyType == Enums.BodyType.Body)
			    if(AnimationController.Instance.DistToGround > 0.3f && !feedbackStarted)
			    {
				    feedbackStarted = true;
				    FeedbackAnimationController.Instance.StartAnimationFeedbackForGesture(Enums.Gesture.LiftUp, AnimationController.Instance.DistToGround);
			    }
				
				//restrict movements
				if (IsDraggingFrog)
				{
					// Each clamp zeroes only the delta component that pushes further past a hit
					// frustum edge or a distance limit. Example: body effector at y=3.9 with delta
					// y=0.2 gives delta y=0, while x still moves.
					if (UseFrustumBorderDetection && frustumCollisionDetector.HitTop)
					{
						if(relative.y > 0)
							relative.y = 0;
					}
					if (UseEffectorDistanceBorderDetection)
					{
						if ((FrogIk.Instance.IkBodyparts.Body.Effector.position.y >= MaxDragYDistance))
						{
							if(relative.y > 0)
								relative.y = 0;
						}
	                }				
																 
					if (UseFrustumBorderDetection && frustumCollisionDetector.HitLeft)
						if(relative.x < 0) relative.x = 0;
					if (UseEffectorDistanceBorderDetection)
						if ((FrogIk.Instance.IkBodyparts.Body.Effector.position.x <= -MaxDragXDistance))
						{
							if(relative.x < 0) relative.x = 0;
						}

					if (UseFrustumBorderDetection && frustumCollisionDetector.HitRight)
						if(relative.x > 0) relative.x = 0;
					if (UseEffectorDistanceBorderDetection)
						if ((FrogIk.Instance.IkBodyparts.Body.Effector.position.x >= MaxDragXDistance))
						{
							if(relative.x > 0) relative.x = 0;
						}
						
					if (UseFrustumBorderDetection && frustumCollisionDetector.HitBottom)
						if(relative.y < 0) relative.y = 0;
			    }

				FrogIk.Instance.MoveEffectorRelative(at.AssignedIkBodyPart, relative);
				// In Lift or Struggle mode the x part of the delta also shifts the saved
				// pre-interaction transforms, so the return target follows the sideways drag.
				var m = FrogIk.Instance.IkModesSettings.GetCurrentIkMode().name;
				if (m == Enums.IkModes.Lift || m == Enums.IkModes.Struggle)
				{
					relative.y = 0f;
					relative.z = 0f;
					FrogIk.Instance.TranslatePreInteractionTransformsWhileDrag(relative);
				}
			}			
	}

	/// <summary>
	/// Returns a zero vector for positions outside the screen. Depth is measured from the camera at
	/// the origin's height, and the origin keeps its z, so it moves in a fixed plane; the return
	/// value is its new position minus the old one.
	/// </summary>
	public Vector3 MoveTouchOriginToScreenPoint(GameObject touchOrigin, Vector2 touchPosition)
	{
		//because screen.width and screen.height can be greater than touch.x and touch.y (like in UMA and StandAlone Player) -> avoid influence by such movements
		if(touchPosition.x < 0 || touchPosition.x > Screen.width)
			return new Vector3();
		if(touchPosition.y < 0 || touchPosition.y > Screen.height)
			return new Vector3();
		
		Vector3 temp = touchOrigin.transform.position;
		Vector3 myPos = Camera.main.transform.position;
		myPos.y = touchOrigin.transform.position.y;
		float oldDist = Helpers.VectorDistance(myPos, temp);
		Vector3 touchOriginWorldPos = Camera.main.ViewportToWorldPoint(new Vector3(touchPosition.x / Screen.width, touchPosition.y / Screen.height, oldDist));
		touchOriginWorldPos.z = temp.z;
		touchOrigin.transform.position = touchOriginWorldPos;

		return touchOriginWorldPos - temp;
	}
	
	/// <summary>
	/// Return time depends on how far the effector is from its saved position: for Body the
	/// distance, 0..MaxFallHeight and MinFallTime..MaxFallTime are passed to Helpers.FXLinear; arms
	/// and legs use 0..twice their stretched length; Head is 0.5 s and any other type 1 s.
	/// </summary>
	float CalculateReatransformationTime(IkBodyPart ikBodyPart)
	{
		float distToPreInteractionPosition = Helpers.VectorDistance(ikBodyPart.Effector.position, ikBodyPart.PreInteractionPosition);
		float returnTime = 1f;
		
		switch (ikBodyPart.BodyType)
		{
			case Enums.BodyType.Body:
				returnTime = Helpers.FXLinear(distToPreInteractionPosition, 0, FrogIk.Instance.bodyConstraints.MaxFallHeight, FrogIk.Instance.bodyConstraints.MinFallTime, FrogIk.Instance.bodyConstraints.MaxFallTime, true);
				break;
			case Enums.BodyType.Arm:
				returnTime = Helpers.FXLinear(distToPreInteractionPosition, 0, FrogIk.Instance.IkBodyparts.ArmStrechedLength * 2, FrogIk.Instance.bodyConstraints.MinBodyPartReTransformTime, FrogIk.Instance.bodyConstraints.MinBodyPartReTransformTime, true);
				break;
			case Enums.BodyType.Leg:
				returnTime = Helpers.FXLinear(distToPreInteractionPosition, 0, FrogIk.Instance.IkBodyparts.LegStrechedLength * 2, FrogIk.Instance.bodyConstraints.MinBodyPartReTransformTime, FrogIk.Instance.bodyConstraints.MinBodyPartReTransformTime, true);
				break;
			case Enums.BodyType.Head:
				returnTime = 0.5f;
				break;				
		}
		return returnTime;
	}	

	/// <summary>
	/// Records the current pose and the start and end times, then sets DoTransformEffectorBack to
	/// start the blend; AddActiveTouch clears that flag if the part is grabbed again.
	/// </summary>
	static void SetupIkBodyPartReTransformation(IkBodyPart ikBodyPart, float transformationTime)
	{
		ikBodyPart.TransformBackStartPosition = ikBodyPart.Effector.position;
		ikBodyPart.TransformBackStartRotation = ikBodyPart.Effector.rotation;
		ikBodyPart.TransformEffectorBackStartTime = Time.time;
		ikBodyPart.TransformEffectorBackEndTime = Time.time + transformationTime;
		ikBodyPart.DoTransformEffectorBack = true;
	}
    /// <summary>
    /// Switch the two kinds of clamp used in MoveAssignedBodyPartEffectorRelative.
    /// </summary>
    public bool UseFrustumBorderDetection = true;
    public bool UseEffectorDistanceBorderDetection = true;
	//fingerGestures events
	////////////////
	//Input Detection
	void MyOnFingerDown(FingerDownEvent e)
	{
		// Finger-downs inside a fixed rectangle near the upper right (83.4%–98.1% of width,
		// 78.8%–86.7% of height) do not steer looking; elsewhere they move the look target or try
		// to start look mode.
		if(!(e.Finger.Position.x/Screen.width >0.834f && e.Finger.Position.x/Screen.width<0.981f &&
				e.Finger.Position.y/Screen.height>0.788f && e.Finger.Position.y/Screen.height<0.867f))
		{
			if(LookController.Instance.IsInLookAtMode)
			{
				LastFingerMotionTime = Time.time;
				LookController.Instance.SetLookScreenTarget(e.Finger.Position);
			}
			else
				LookController.Instance.TryToStartLookAtMode(e.Finger.Position);
		}		
		//if gesture is disabled, but you still want to switch into LookAt -> just touch the scene and not the frog
		if(!TouchAllowed())
		{
			LookController.Instance.TryToStartLookAtMode(e.Finger.Position);
			return;
		}
				
		GameObject effectorAtTouchPoint = GetEffectorAtTouchPoint(e.Finger.Position);
		if(effectorAtTouchPoint != null)
		{
			if(!CanDragBodyPart(effectorAtTouchPoint.tag)) return;
			if(effectorAtTouchPoint.tag.Equals("Head"))
			{
				effectorAtTouchPoint = FrogIk.Instance.IkBodyparts.GetEffectorFromBodyTag("Body");
			}
			// FingerGestures' finger Index serves as the finger id; grabbing the frog stops look
			// mode at once.
			AddActiveTouch(e.Finger.Index, effectorAtTouchPoint, e.Finger.Position);
			LookController.Instance.StopLookAtModeInstantly();
			return;
		}		
	}
	
	void MyOnFingerMove(FingerMotionEvent e)
	{
		if(!FrogIk.Instance.IkBodyparts.SavedPreInteractionTransforms)
			return;
		MoveAssignedBodyPartEffectorRelative(e.Finger.Index, e.Finger.Position);
	}
	
	void MyOnFingerUp(FingerUpEvent e)
	{
		RemoveActiveTouch(e.Finger.Index);
	}
	
	//GestureRecognizers
	////////////////////
	void MyOnTap(TapGesture gesture)
	{
	}
	
	/// <summary>
	/// A drag gesture only moves the look target; dragging effectors is handled by the finger
	/// events above.
	/// </summary>
	void MyOnDrag(DragGesture gesture)
	{
		LookController.Instance.SetLookScreenTarget(gesture.Position);
	}
	
	void MyOnLongPress(LongPressGesture gesture)
	{

	}
	
	//checks the allowed touches for the body part and returns the result
	bool CanDragBodyPart(string bodyPart)
	{
		switch (bodyPart)
		{
			case "Head":
				return AllowedTouchesForDrag.Head;
			case "Left Arm":
				return AllowedTouchesForDrag.LeftArm;
			case "Right Arm":
				return AllowedTouchesForDrag.RightArm;
			case "Left Leg":
				return AllowedTouchesForDrag.LeftLeg;
			case "Right Leg" :
				return AllowedTouchesForDrag.RightLeg;
			case "Body" :
				return AllowedTouchesForDrag.Body;
			default: 
				throw new ArgumentOutOfRangeException("bodyPart");
		}
	}
	
    /// <summary>
    /// Fallback swipe test: both swipe points are projected to world space at the frog's distance
    /// from the camera, their z is set to the head end bone's z, and a ray is cast between them.
    /// Later tag checks overwrite earlier ones, so an Arm hit reports Body and an unmatched tag
    /// leaves None.
    /// </summary>
    public Enums.BodyType CheckFrogIntersection(Vector2 swipeStartPoint, Vector2 swipeEndPoint)
    {
        if(AnimationController.Instance.DebugOutput.ConsoleSwipe)
            print("ScreenRaycaster did not hit a bodyPart, checking myself via Intersection check with RayCast");
        float itemDistToCamera = Helpers.VectorDistance(Camera.main.transform.position, FrogIk.Instance.transform.position);
        Vector3 lineStart = Camera.main.ViewportToWorldPoint(new Vector3(swipeStartPoint.x / Screen.width, swipeStartPoint.y / Screen.height, itemDistToCamera));
        Vector3 lineEnd = Camera.main.ViewportToWorldPoint(new Vector3(swipeEndPoint.x / Screen.width, swipeEndPoint.y / Screen.height, itemDistToCamera));
        //it's faster to use the head position and overwrite this rays z position in lateron swipe detection!
        lineEnd.z = FrogIk.Instance.IkBodyparts.Head.EndBone.transform.position.z;
        lineStart.z = FrogIk.Instance.IkBodyparts.Head.EndBone.transform.position.z;
        Ray r = new Ray(lineStart, lineEnd - lineStart);
        RaycastHit hitInfo;
        
        Enums.BodyType swipe = Enums.BodyType.None;
        if (Physics.Raycast(r, out hitInfo, Helpers.VectorDistance(lineStart, lineEnd), Helpers.MaskEverythingExceptTheLayer(LayerMask.NameToLayer("Frog"))))
        {
            if (hitInfo.collider.tag.Equals("Head"))
            {
                if(AnimationController.Instance.DebugOutput.ConsoleSwipe)
		            DebugController.Log("IntersectionCheck found a missed Swipe over Head!");
                //draw the ray shortly
                Debug.DrawRay(lineStart, lineEnd - lineStart, Color.green, 3);
                swipe = Enums.BodyType.Head;
            }
            if (hitInfo.collider.tag.Equals("Body"))
            {
                if(AnimationController.Instance.DebugOutput.ConsoleSwipe)
		            DebugController.Log("IntersectionCheck found a missed Swipe over Body!");
                Debug.DrawRay(lineStart, lineEnd - lineStart, Color.green, 3);
                swipe = Enums.BodyType.Body;
            }
            if (hitInfo.collider.tag.Contains("Leg"))
            {
                if(AnimationController.Instance.DebugOutput.ConsoleSwipe)
                DebugController.Log("IntersectionCheck found a missed Swipe over Leg!");
                Debug.DrawRay(lineStart, lineEnd - lineStart, Color.green, 3);
                swipe = Enums.BodyType.Leg;
            }
            if (hitInfo.collider.tag.Contains("Arm"))
            {
                if(AnimationController.Instance.DebugOutput.ConsoleSwipe)
		            DebugController.Log("IntersectionCheck found a missed Swipe over Arm, override to Body!");
                swipe = Enums.BodyType.Body;
                Debug.DrawRay(lineStart, lineEnd - lineStart, Color.green, 3);
            }
            // Logged for every hit while swipe debugging is on, including tags already matched
            // above.
            if(AnimationController.Instance.DebugOutput.ConsoleSwipe)
            {
                DebugController.Log("A Unknown BodyPart was hit: " + hitInfo.collider.name);
                Debug.DrawRay(lineStart, lineEnd - lineStart, Color.blue, 3);
            }
        }
        else 
        {
            Debug.DrawRay(lineStart, lineEnd - lineStart, Color.red, 3);
            swipe = Enums.BodyType.None; 
        }

        return swipe;
    }
}
