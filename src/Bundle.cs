/*
 * Drives a bundle object that becomes active, idles, reacts to tap, drag, swipe and pinch
 * gestures, then opens and removes itself. Awake finds the gesture recognizers and Animator and
 * calls Drop either now or after three seconds; OnEnable and OnDisable attach and detach the
 * gesture handlers. Every handler funnels into StartBundleAnimation, which throttles input and
 * counts interactions. Update polls the Animator, opens the bundle once the count reaches its
 * threshold and spawns the landing effect once. OpenBundle then schedules Remove, which shrinks
 * and destroys the object.
 */
using UnityEngine;

public class Bundle : MonoBehaviour
{
    #region Animation and state properties
    /// <summary>
    /// Full-path hashes compared with AnimatorStateInfo.nameHash of layer 0, so they match only
    /// Base Layer states with exactly these names.
    /// </summary>
    public static readonly int BundleOpenState				= Animator.StringToHash("Base Layer.Bundle_open");
    public static readonly int BundleLandingState			= Animator.StringToHash("Base Layer.Bundle_landing");
    public static readonly int BundleIdleState				= Animator.StringToHash("Base Layer.Bundle_idle");
    public static readonly int BundlePokeLeftState			= Animator.StringToHash("Base Layer.Bundle_poke_left");
    public static readonly int BundlePokeRightState			= Animator.StringToHash("Base Layer.Bundle_poke_right");
    public static readonly int BundleStopState				= Animator.StringToHash("Base Layer.Bundle_stop");
    #endregion

    #region Effect properties
	public bool DisplayBundleLandingFx;

    [SerializeField]
    public GameObject RootBone;

    [SerializeField]
    public GameObject BundleLandingFx;
            
    [SerializeField]
    public GameObject BundleIdleFx;

    [SerializeField]
    public GameObject BundlePokeFx;
            
    [SerializeField]
    public GameObject BundleOpenFx;
    #endregion

    #region Audio properties    
    [SerializeField]
    public string AudioPathBundleFalls;
   
    [SerializeField]
    public string AudioPathBundleMoves;

    [SerializeField]
    public string AudioPathBundlePoke;

    [SerializeField]
    public string AudioPathBundleOpen;
    #endregion
            
    #region Private fields
    /// <summary>
    /// Raised by StartBundleAnimation; Update opens the bundle once it reaches interactionsToOpen.
    /// </summary>
    private int interactionCount;
    /// <summary>
    /// With a threshold of 1, the first accepted interaction already meets it, so
    /// StartBundleAnimation returns before any poke trigger and the bundle opens on the next
    /// Update.
    /// </summary>
    private int interactionsToOpen = 1;
	private TapRecognizer tapRecognizer;
	private DragRecognizer dragRecognizer;
    private SwipeRecognizer swipeRecognizer;
    private PinchRecognizer pinchRecognizer;
    private Animator animator;
    private bool isUnpacked;
	/// <summary>
	/// Gate for Update; stays false until Drop runs, so neither opening nor the landing effect can
	/// happen before then.
	/// </summary>
	private bool isEnabled;
	private bool createdBundleLandingFx;
	private AnimatorStateInfo currentAnimatorState;
	private int idleLoopCounter;
	private GameObject currentIdleEffect;
	private float stopTimer;
    private bool fingerIsSet;
    /// <summary>
    /// Set only by ShowFingerAtBundle and checked only by OnTap, so taps are ignored until the
    /// finger hint has been shown.
    /// </summary>
    private bool canOpenBundle;
    private float lastStartIdleEvent;
    #endregion

    #region Public properties
	public float DelayForRemoveAfterOpen				= 3f;
    public float ShrinkTimeOnRemove                     = 1f;
    public bool PauseAndHideOnAwake                     = true;
    public float MinTimeBetweenInteractions				= 0.2f;
	/// <summary>
	/// Starts at negative infinity so the first interaction always passes the throttle.
	/// </summary>
	private float lastInteractionTime					= float.NegativeInfinity;
	private bool dragAllowed 							= true;
	private bool pinchAllowed 							= true;
    #endregion


    void Awake()
    {
		tapRecognizer		= GetComponent<TapRecognizer>();
		dragRecognizer		= GetComponent<DragRecognizer>();
        swipeRecognizer     = GetComponent<SwipeRecognizer>();
        pinchRecognizer     = GetComponent<PinchRecognizer>();

        animator			= GetComponent<Animator>();

        // Hidden start: Update stays inactive and the root bone is moved along its local z axis
        // until Drop runs three seconds later.
        if (PauseAndHideOnAwake)
        {
            isEnabled = false;
            if (RootBone)
                RootBone.transform.Translate(0f,0f,5.88546f);
            Invoke("Drop", 3f);
        }
        else
            Drop();
    }
    
    
    void OnEnable()
    {
		tapRecognizer.OnGesture		+= OnTap;
		dragRecognizer.OnGesture	+= OnDrag;
        swipeRecognizer.OnGesture   += OnSwipe;
        pinchRecognizer.OnGesture   += OnPinch;
    }

    
    void OnDisable()
    {
		tapRecognizer.OnGesture		-= OnTap;
		dragRecognizer.OnGesture	-= OnDrag;
        swipeRecognizer.OnGesture   -= OnSwipe;
        pinchRecognizer.OnGesture   -= OnPinch;
    }

    
    void OnTap(TapGesture gesture)
    {
        if (canOpenBundle == false)
            return;

        // Screen-half split: with a width of 1080, a tap at x = 400 is below 540 and counts as
        // Left.
        if (SelectedMe(gesture.Selection))
			StartBundleAnimation(gesture.Position.x < Screen.width/2.0f ? Enums.Direction.Left : Enums.Direction.Right);
    }

    
    void OnDrag(DragGesture gesture)
    {
		if (!dragAllowed)
			return;

		if (gesture.Phase == ContinuousGesturePhase.Ended)
			dragAllowed = true;

		// Once a drag on the bundle starts an animation the flag is false, and the method returns
		// at the top for later drag events.
		if (SelectedMe(gesture.Selection))
		{
			dragAllowed = false;
			StartBundleAnimation(gesture.DeltaMove.x <= 0f ? Enums.Direction.Left : Enums.Direction.Right);
		}
    }

    void OnSwipe(SwipeGesture gesture)
    {
        // Swipes are not checked against the selection or canOpenBundle and pick a direction at
        // random.
        StartBundleAnimation(Random.value <= 0.5f ? Enums.Direction.Left : Enums.Direction.Right);
    }

    void OnPinch(PinchGesture gesture)
    {
        if (!pinchAllowed)
            return;

        if (gesture.Phase == ContinuousGesturePhase.Ended)
			pinchAllowed = true;

		if (SelectedMe(gesture.Selection))
		{
			pinchAllowed = false;
        	StartBundleAnimation(Random.value <= 0.5f ? Enums.Direction.Left : Enums.Direction.Right);
		}
    }
    
    void StartBundleAnimation(Enums.Direction direction)
    {
		// Uses the component's own enabled flag, not isEnabled; after unpacking no further
		// interaction counts.
		if (!enabled || isUnpacked)
			return;

		// Throttle: with the default 0.2 s, a gesture 0.1 s after the last accepted one is dropped
		// without updating lastInteractionTime.
		if (Time.time - lastInteractionTime < MinTimeBetweenInteractions)
			return;

		lastInteractionTime = Time.time;

        interactionCount++;
        // Reaching the threshold hands over to Update, which calls OpenBundle; only interactions
        // below it play a poke.
        if (interactionCount >= interactionsToOpen)
            return;

		stopTimer = 0f;
        HideFinger();

		switch (direction)
		{
			case Enums.Direction.Left:
				if (currentAnimatorState.nameHash != BundlePokeLeftState)
				{
					animator.SetTrigger("StartPokeRight");
					PokeTheBundleFx();
				}
				break;

			case Enums.Direction.Right:
				if (currentAnimatorState.nameHash != BundlePokeRightState)
				{
				animator.SetTrigger("StartPokeLeft");
					PokeTheBundleFx();
				}
				break;
		}
    }

    void PokeTheBundleFx()
    {
        if(BundlePokeFx!=null)
            Instantiate(BundlePokeFx, FrogIk.Instance.transform.position, BundlePokeFx.transform.rotation);
        
        RemoveCurrentIdleEffect(); 
        SoundController.Instance.PlayOneShot(AudioPathBundlePoke, SoundController.SoundLayer.Frog); //bundle poke sound
    }

    void RemoveCurrentIdleEffect()
    {
        if(currentIdleEffect!=null)
            Destroy(currentIdleEffect);
    }

	void StartIdleSound() 
    {
        // Rate limit: a second call within 0.5 s of the last one spawns no effect and plays no
        // sound.
        if ((Time.time - lastStartIdleEvent) > 0.5f)
        {
            // Kept so a poke or Remove can destroy it; a newer effect replaces this reference.
            currentIdleEffect = Instantiate(BundleIdleFx, FrogIk.Instance.transform.position, BundleIdleFx.transform.rotation) as GameObject;
            SoundController.Instance.PlayOneShot(AudioPathBundleMoves, SoundController.SoundLayer.Frog);
            lastStartIdleEvent = Time.time;
        }
    }

    void Update()
    {
		if (!isEnabled)
			return;

		currentAnimatorState = animator.GetCurrentAnimatorStateInfo(0);

        // isUnpacked is set inside OpenBundle, so it runs once even though the count stays at or
        // above the threshold.
        if (interactionCount >= interactionsToOpen && !isUnpacked)
            OpenBundle();

		// The landing effect appears once, when the landing state is at least 15% through its
		// normalized time.
		if (DisplayBundleLandingFx && !createdBundleLandingFx && currentAnimatorState.nameHash == BundleLandingState &&
			 currentAnimatorState.normalizedTime >= 0.15f)
		{
			Instantiate(BundleLandingFx, FrogIk.Instance.transform.position, BundleLandingFx.transform.rotation);
			createdBundleLandingFx = true;
		}
    }

    void OpenBundle()
    {
        HideFinger();
        FingerAnimationController.Instance.RemoveFingerAnimation();
        FirstThreeMinutesController.Instance.CharacterMeshRenderer.enabled = true;

        animator.SetBool("DoOpen", true);
        Instantiate(BundleOpenFx, FrogIk.Instance.transform.position, BundleOpenFx.transform.rotation);
        isUnpacked = true;
        // Remove runs DelayForRemoveAfterOpen seconds later, 3 s by default.
        Invoke("Remove", DelayForRemoveAfterOpen);
		
        FirstThreeMinutesController.Instance.SetRebornAnimationSequence();
        SoundController.Instance.PlayOneShot(AudioPathBundleOpen, SoundController.SoundLayer.Frog);

        // Optional extra effect loaded by path; if the prefab is missing it is skipped.
        GameObject bundleEffect = Resources.Load("Prefabs/FX/Bundle_open_fx") as GameObject;
        if (bundleEffect != null)
            Instantiate(bundleEffect);
    }

    public void Remove()
    {
        iTween.ScaleTo(gameObject, Vector3.zero, ShrinkTimeOnRemove);

        // With the default 1 s shrink, the object is destroyed at 1.1 s, after the scale tween has
        // had time to finish.
        Destroy(gameObject, ShrinkTimeOnRemove + 0.1f);

        if (currentIdleEffect)
            Destroy(currentIdleEffect);
    }

	void Drop()
	{
		isEnabled = true;
        animator.SetTrigger("StartIdle");
	}

	bool SelectedMe(GameObject selection)
	{
		// Compares the hit's root object, so selecting any child collider counts as the bundle.
		return selection != null && selection.transform.root.gameObject.Equals(gameObject);
	}

    public void ShowFingerAtBundle()
    {
        // Runs once per hint: fingerIsSet blocks repeats until HideFinger clears it, and nothing
        // happens after opening.
        if (fingerIsSet == false && isUnpacked == false)
        {
            fingerIsSet = true;
            FingerAnimationController.Instance.StartFingerAnimationForBundle();
            canOpenBundle = true;
        }
    }

    void HideFinger()
    {
        FingerAnimationController.Instance.RemoveFingerAnimation();
        fingerIsSet = false;
    }
}
