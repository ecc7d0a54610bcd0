using UnityEngine;

/// <summary>
/// Moves the stage curtain in and out with an iTween move and opens or closes it through Animator
/// triggers.
/// </summary>
public class CameraCurtainController : MonoBehaviour
{
	public static CameraCurtainController Instance;
	
	// Animations
	private GameObject curtainsGo;
	
	[SerializeField]
	private GameObject curtainMesh;
	
	private Animator animator;
	
	/// <summary>
	/// Curtain rest position when shown; hiding offsets z by InvisibleZOffset from this point.
	/// </summary>
	static Vector3 VISIBLE_POSITION = new Vector3(0, -0.64f, 8.36f);
	
	static int CurtainOpenStateHash = Animator.StringToHash("Base Layer.Curtains_Open");
	static int CurtainCloseStateHash = Animator.StringToHash("Base Layer.Curtains_Idle_Close");
	
	[SerializeField]
	float InvisibleZOffset = -1.5f;
	
	[SerializeField]
	float TweenSpeed = 2f;
	
	bool newCurtainVisibility;
	bool newOpenState;
	
	bool isInVisibilityAnimation;
	bool isInOpenCloseAnimation;
	int targetAnimationState;
	
	bool isVisible;
	
	/// <summary>
	/// Gets a value indicating whether this instance is visible.
	/// </summary>
	/// <value><c>true</c> if is visible; otherwise, <c>false</c>.</value>
	public bool IsVisible
	{
		get { return isVisible; }
		private set 
		{
			isVisible = value;
			
			// call change event
			if (OnCameraCurtainVisibilityChanged != null) 
			{
				OnCameraCurtainVisibilityChanged(isVisible);
			}
		}
	}
	
	bool isOpen = true;
	
	/// <summary>
	/// Gets a value indicating whether this instance is open.
	/// </summary>
	/// <value><c>true</c> if is open; otherwise, <c>false</c>.</value>
	public bool IsOpen
	{
		get { return isOpen; }
		private set 
		{ 
			isOpen = value;
			
			// call change event
			if (OnCameraCurtainOpenStateChanged != null) 
			{
				OnCameraCurtainOpenStateChanged(isOpen);
			}
		}
	}
	
	#region Delegates

	/// <summary>
	/// DELEGATE METHODE FOR CAMERA CURTAIN VISIBILITY CHANGED
	/// </summary>
	public delegate void OnCameraCurtainVisibilityChangedHandler(bool isVisible);

	/// <summary>
	/// EVENT HANDLER FOR CAMERA CURTAIN VISIBILITY CHANGED
	/// </summary>
	public static event OnCameraCurtainVisibilityChangedHandler OnCameraCurtainVisibilityChanged;

	/// <summary>
	/// DELEGATE METHODE FOR CAMERA CURTAIN OPEN STATE CHANGED
	/// </summary>
	public delegate void OnCameraCurtainOpenStateChangedHandler(bool isOpen);

	/// <summary>
	/// EVENT HANDLER FOR CAMERA CURTAIN OPEN STATE CHANGED
	/// </summary>
	public static event OnCameraCurtainOpenStateChangedHandler OnCameraCurtainOpenStateChanged;
	#endregion

	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		curtainsGo = gameObject;
		
		animator = curtainMesh.GetComponent<Animator>();
	}
	
	/// <summary>
	/// Updates this instance to check if opening/closing animations already finished.
	/// </summary>
	void Update()
	{
		if (!animator)
		{
			return;
		}
		
		if (!isInOpenCloseAnimation)
		{
			return;
		}
		
        AnimatorStateInfo cs = animator.GetCurrentAnimatorStateInfo(0);

        // The change counts as finished only once the target state has played all the way through,
        // with normalizedTime reaching 1.
        if (cs.nameHash == targetAnimationState &&
            cs.normalizedTime >= 1.0f)
        {
            ActionCurtainOpenStateChangeEnded();
            isInOpenCloseAnimation = false;
        }
	}
	
	/// <summary>
	/// Sets the curtain open state.
	/// </summary>
	/// <param name="open">If set to <c>true</c> open the curtain, otherwise close it.</param>
	public void SetCurtainOpenState(bool open)
	{
		// A repeat request for the current state is ignored, so the trigger is never fired twice.
		if (IsOpen == open)
		{
			return;
		}
		
		// remember new open state
		newOpenState = open;
		
		// remember target animation and set animator parameters
		targetAnimationState = open ? CurtainOpenStateHash : CurtainCloseStateHash;
		string trigger = open ? "StartOpen" : "StartClose";
		animator.SetTrigger(trigger);
		
		// mark animation as running and remember it's target
		isInOpenCloseAnimation = true;
	}
	
	/// <summary>
	/// Sets the curtain visibility without any animation. E.g. for the very first start.
	/// </summary>
	public void SetCurtainVisibilityInstant(bool visible)
	{
		// check if curtain is visible
		if (isVisible == visible && curtainsGo.activeSelf == visible && !isInVisibilityAnimation)
		{
			// Returns when the curtain already has the requested visibility and is not moving.
			DebugController.Log("SetCurtainVisibilityInstant(" + visible + ") returned! isVisible=" + isVisible + ", isInVisibilityAnimation=" + isInVisibilityAnimation);
			return;
		}
		
		// reset animation flag
		isInVisibilityAnimation = false;

		// stop movement animation
		iTween.Stop(curtainsGo);
			
		// place the curtain at the rest position for the requested visibility
		Vector3 instantPos = curtainsGo.transform.localPosition;
		instantPos.z = visible ? VISIBLE_POSITION.z : VISIBLE_POSITION.z + InvisibleZOffset;
		curtainsGo.transform.localPosition = instantPos;
		curtainMesh.SetActive(visible);
			
		// toogle visibility
		curtainsGo.SetActive(visible);
		IsVisible = visible;
	}
	
	/// <summary>
	/// Sets the curtain visibility, e.g. show/hide.
	/// </summary>
	/// <param name="visible">If set to <c>true</c> visible.</param>
	public void SetCurtainVisibility(bool visible, bool startOpenState = true)
	{
		// check if curtain is visible
		if (IsVisible == visible || isInVisibilityAnimation)
		{
			// A new show or hide is ignored while one is still tweening, so it never fights the
			// running tween.
			return;
		}
		
		// move the curtains out of visible area
		Vector3 currentPos = curtainsGo.transform.localPosition;
		float animationTargetPosZ = visible ? VISIBLE_POSITION.z : VISIBLE_POSITION.z + InvisibleZOffset;
		
		// set the currentPosition to the same values, but only if the curtain is NOT visible, so we dont't see the hide transitions
		currentPos.z = IsVisible ? VISIBLE_POSITION.z : VISIBLE_POSITION.z + InvisibleZOffset;
		curtainsGo.transform.localPosition = currentPos;
		
		// show mesh
		curtainsGo.SetActive(true);
		curtainMesh.SetActive(true);
		
		// set open curtain to the inital state
		if (visible && !startOpenState && isOpen)
		{
			// isOpen is set directly, without the change event, so listeners are not told about
			// this close.
			animator.SetTrigger("StartClose");
			isOpen = false;
		}
		
		// do a tween animation to show/hide it
		isInVisibilityAnimation = true;
		
		iTween.MoveTo(curtainsGo, iTween.Hash(
			"z", animationTargetPosZ,
			"islocal", true,
			"looptype", iTween.LoopType.none,
			"easetype", visible ? iTween.EaseType.easeOutElastic : iTween.EaseType.easeInSine,
			"oncompletetarget", gameObject,
			"oncomplete", "ActionCurtainVisibilityChangedEnded",
			"time", visible ? TweenSpeed : TweenSpeed / 2f));
		
		newCurtainVisibility = visible;
	}
	
	/// <summary>
	/// Called when the visibility change animation finished
	/// </summary>
	void ActionCurtainVisibilityChangedEnded()
	{
		DebugController.Log("Tween to " + (newCurtainVisibility ? "show" : "hide") + " curtains ended!");
		
		// toogle visibility
		IsVisible = newCurtainVisibility;
		
		isInVisibilityAnimation = false;
		
		// The mesh stays active during the hide tween and is disabled only once it ends.
		curtainMesh.SetActive(newCurtainVisibility);
	}
	
	/// <summary>
	/// Called when the curtains open/close animation finished.
	/// </summary>
	void ActionCurtainOpenStateChangeEnded()
	{
		DebugController.Log("Animation to " + (newOpenState ? "open" : "close") + " curtains ended!");
		
		// toogle open state
		IsOpen = newOpenState;
	}
	
	/// Debug Contextmenu Items
	
	[ContextMenu("Open Curtaion")]
	private void OpenCurtaion()
	{
		SetCurtainOpenState(true);
	}
	
	[ContextMenu("Close Curtaion")]
	private void CloseCurtaion()
	{
		SetCurtainOpenState(false);
	}
	
	[ContextMenu("Show Curtain")]
	private void ShowCurtain()
	{
		SetCurtainVisibility(true, true);
	}
	
	[ContextMenu("Hide Curtain")]
	private void HideCurtain()
	{
		SetCurtainVisibility(false, true);
	}
}
