/*
 * Drives a teddy toy through an Animated and a Ragdoll state using first-finger gestures from the
 * "Gestures" object. A tap or a swipe that reaches the frog on the animated teddy asks
 * ToyController to drop it; a finger down on the ragdoll swaps it for a fresh copy in drag mode
 * that follows the finger. Releasing that copy hands it back to ToyController as a ragdoll, and
 * bringing it near the recorded start position restarts the toy animation. A ragdoll that stays
 * out of sight too long is replaced with a new toy.
 */
using UnityEngine;

public class Teddy : MonoBehaviour {
	public Vector3 TeddyAnimationInitPos;
	public float	GrabDistanceThreshold = 0.3f;
	public float	LookAtVelecityThreshold = 0.1f;
    /// <summary>
    /// Up vector for the LookRotation that aims the spine while it is dragged.
    /// </summary>
    private Vector3 lookUpwards = new Vector3(1, 0, 0);
    public Vector3 teddyLookRotation = new Vector3(0, 0, 0);

	/// <summary>
	/// Seconds a ragdoll may stay invisible before it is replaced.
	/// </summary>
	private const float			TtlOutOfSight = 3f;
	private float				ttlTimer;

	enum State
	{
		Animated = 0 ,
		Ragdoll = 1
	}
	
	State state;
	/// <summary>
	/// Set by SetRagdoll and GoPhysical, cleared by SetAnimated and InitDragMode; releasing a drag
	/// only hands off to the ragdoll while it is false.
	/// </summary>
	bool isPhysical;
	bool isDeactivated;
	bool isDragged;
	
	Vector3 touchPosScreen;
	Vector3 touchPosWorld;

	TapRecognizer		tapRecognizer;
	FingerDownDetector	fingerDownDetector;
	FingerMotionDetector	fingerMotionDetector;
	FingerUpDetector	fingerUpDetector;
	SwipeRecognizer		swipeRecognizer;
	
	SkinnedMeshRenderer	meshRenderer;

	public GameObject Spine;
	private float lastPickupTime;

	GameObject mainCamera;

	void Awake ()
	{
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		
		var gestureGameObject = GameObject.Find("Gestures");
		
		// OnEnable subscribes through these fields, so it relies on them being assigned here.
		if (gestureGameObject) 
		{
			tapRecognizer			= gestureGameObject.GetComponent<TapRecognizer>();
			fingerDownDetector		= gestureGameObject.GetComponent<FingerDownDetector>();
			fingerMotionDetector	= gestureGameObject.GetComponent<FingerMotionDetector>();
			fingerUpDetector		= gestureGameObject.GetComponent<FingerUpDetector>();
			swipeRecognizer			= gestureGameObject.GetComponent<SwipeRecognizer>();
		}

		if(Spine == null) {
			Debug.LogError("'Spine'-Variable of Teddy.cs is not set, please set 'Spine' to ''bear_spine_01_bone'' in the inspector and save the prefab!");
        }

		// The spine's starting position is the point a drag must come back to for the animation to
		// restart.
		TeddyAnimationInitPos  = Spine.transform.position;
		meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
	}
	
	void OnEnable()
	{
		tapRecognizer.OnGesture += OnTap;
		fingerDownDetector.OnFingerDown += OnFingerDown;
		fingerMotionDetector.OnFingerMove += OnFingerMove;
		fingerMotionDetector.OnFingerStationary += OnFingerStationary;
		fingerUpDetector.OnFingerUp += OnFingerUp;
		swipeRecognizer.OnGesture += OnSwipe;
	}
	
	void OnDisable()
	{
		tapRecognizer.OnGesture -= OnTap;
		fingerDownDetector.OnFingerDown -= OnFingerDown;
		fingerMotionDetector.OnFingerMove -= OnFingerMove;
		fingerMotionDetector.OnFingerStationary -= OnFingerStationary;
		fingerUpDetector.OnFingerUp -= OnFingerUp;
		swipeRecognizer.OnGesture -= OnSwipe;
	}
	
	public void SetAnimated()
	{
		state		= State.Animated;
		isPhysical	= false;
	}
	
	public void SetRagdoll()
	{
		state = State.Ragdoll;
		isPhysical = true;
	}
	
	public void Deactivate()
	{
		isDeactivated = true;
		// The object is destroyed five seconds later; every gesture handler except OnFingerUp
		// ignores input in the meantime.
		Invoke("Kill", 5f);
	}
	
	void Kill()
	{
		Destroy(gameObject);
	}
	
	public void GoPhysical()
	{
		isPhysical = true;
	}

	void Update () {
		if(state == State.Ragdoll)
		{
			// While the ragdoll moves faster than the threshold, the look target follows its
			// spine.
			if(Spine.rigidbody.velocity.magnitude > LookAtVelecityThreshold)
			{
				LookController.Instance.SetLookWorldTarget(Spine.transform.position);
			}
		}

		// check if Teddy reached its initial position, then restart the toy animation
		if(isDragged && ToyController.Instance.PlayingWithToySession && 
				Helpers.VectorDistance(Spine.transform.position, TeddyAnimationInitPos) < GrabDistanceThreshold
			)
		{
			isDragged = false;
			
			// This time starts the one-second window in which Drop refuses to act.
			lastPickupTime = Time.time;

			ToyController.Instance.RestartToyAnimation();
		}

		// The timer only runs while the ragdoll's mesh is not visible to any camera; one visible
		// frame resets it, e.g. at 60 frames per second it fires after about 181 hidden frames.
		if(state == State.Ragdoll && meshRenderer != null && meshRenderer.isVisible == false)
		{
			ttlTimer += Time.deltaTime;
		}
		else
		{
			ttlTimer = 0f;
		}
		
		if(ttlTimer > TtlOutOfSight)
		{
			// A replacement toy is asked for before this one is destroyed.
			ToyController.Instance.GetNewToy();
			Kill();
		}
	}
	
	void OnTap(TapGesture gesture)
	{
		// Only the first finger (index 0) counts, here and in the other handlers.
		if(gesture.Fingers[0].Index != 0) {
			return;
		}
		if(isDeactivated == true) {
			return;
		}
		
		if(isDragged == true) {
			return;
		}
		
		if(state != State.Animated) {
			return;
		}
		
		if (gesture.Selection != null) {
			// A hit counts only when its root object is this teddy's root object.
			if (!(gesture.Selection.transform.root.gameObject).Equals(gameObject)) {
				return;
			}

			if (state == State.Animated) {
				ToyController.Instance.StartBothering();
				ToyController.Instance.DropToy(false);
			}
		}
	}
	
	void OnFingerDown(FingerDownEvent e)
	{
		if(isDeactivated == true) {
			return;
		}
		
		if(e.Finger.Index != 0) {
			return;
		}
		
		if(state != State.Ragdoll) {
			return;
		}
		
		if(isDragged == false && SelectedTeddy(e.Selection)) {
			PickupTeddy();
		}
	}
	
	void OnSwipe(SwipeGesture gesture)
	{	
		if(gesture.Fingers[0].Index != 0) {
			return;
		}
		
		if(isDeactivated == true) {
			return;
		}
		
		if(isDragged == true) {
			return;
		}
		
		if(state != State.Animated) {
			return;
		}

		// don't throw the toy if we swipe on the frog.
		if(gesture.Selection != null && gesture.Selection != null && gesture.Selection.layer == LayerMask.NameToLayer("Frog")) {
			Drop();
			return;
		}

		// frog berrürt?
		if(FrogInputHandler.Instance.CheckFrogIntersection(gesture.StartPosition, gesture.Position) == Enums.BodyType.None) {
			return;
		}
 
		// throw the toy if we hit the frog.
		Drop();
	}
	
	void Drop ()
	{
		// E.g. after a pickup at 10.0 seconds, drops are refused until 11.0.
		if (Time.time < lastPickupTime + 1) {
			DebugController.Log(Time.time+" | Can not drop the teddy, not enouth time passed since the last drop!");
			return;
		}
		if(state == State.Animated) {
			ToyController.Instance.StartBothering();
			ToyController.Instance.DropToy(false);
		}
		else{
			DebugController.Log(Time.time+" | Can't drop the frof if state is not State.Animated!");
		}
	}
	
	void PickupTeddy ()
	{	
		
		// A new prefab copy is made at the frog's position with its Animator off, so this script
		// alone moves its spine.
		var toyPrefab = ToyController.Instance.GetToyPefab(Enums.ToyType.Teddy);
		
		var newToy = (GameObject) Instantiate(toyPrefab, FrogIk.Instance.transform.position,
		                                      toyPrefab.transform.rotation);
		
		newToy.transform.localScale = transform.localScale;
		// The controller is pointed at the new toy before this one is destroyed at the end.
		ToyController.Instance.SetCurrentToyReference(newToy);
		newToy.GetComponent<Animator>().enabled = false;
		
		Teddy teddyScript = (Teddy) newToy.GetComponent("Teddy");
		
		teddyScript.InitDragMode();
		// The new copy starts from this teddy's spine pose and tuning values.
		teddyScript.MoveSpine(Spine.transform.position, Spine.transform.rotation);
		teddyScript.TeddyAnimationInitPos = TeddyAnimationInitPos;
		teddyScript.GrabDistanceThreshold = GrabDistanceThreshold;
		teddyScript.LookAtVelecityThreshold = LookAtVelecityThreshold;

		Kill();
	}

	void OnFingerMove(FingerMotionEvent e)
	{
		if(isDeactivated == true) {
			return;
		}
		
		if(e.Finger.Index != 0) {
			return;
		}
		
		if(isDragged == true)
		{
			// Moving and stationary events both do this, so the held teddy keeps following the
			// finger.
			MoveToTouchPosition(e.Finger.Position);
			LookController.Instance.SetLookWorldTarget(Spine.transform.position);
		}
	}
	
	void OnFingerStationary(FingerMotionEvent e)
	{
		if(isDeactivated == true) {
			return;
		}
		
		if(e.Finger.Index != 0) {
			return;
		}
		
		if(isDragged == true)
		{
			MoveToTouchPosition(e.Finger.Position);
			LookController.Instance.SetLookWorldTarget(Spine.transform.position);
		}
	}
	
	void OnFingerUp(FingerUpEvent e)
	{
		if(e.Finger.Index != 0) {
			return;
		}
		
		if(isDragged == true && isPhysical == false)
		{
			isDragged = false;
			ToyController.Instance.TeddyGoRagdoll(false);
		}
	}
	
	void MoveToTouchPosition(Vector2 touchPoint)
	{
		touchPosScreen = touchPoint;
		touchPosScreen.z = Helpers.VectorDistance(Camera.main.transform.position, Spine.transform.position);
		
		float vectorDistance = Helpers.VectorDistance(mainCamera.transform.position, FrogIk.Instance.transform.position);
		// Pixels become viewport coordinates at the camera-to-frog distance, then the depth is
		// pinned 0.3 below the frog's z.
		touchPosWorld = mainCamera.camera.ViewportToWorldPoint(new Vector3(touchPosScreen.x / Screen.width, touchPosScreen.y / Screen.height, vectorDistance));
		touchPosWorld.z = FrogIk.Instance.transform.position.z - .3f;
		
		// The forward direction is taken from the spine's old position to the body effector,
		// before the spine is moved.
		Vector3 forwardVec = ( FrogIk.Instance.IkBodyparts.Body.Effector.transform.position - Spine.transform.position ).normalized;
		Spine.transform.position = touchPosWorld;
		Spine.transform.rotation = Quaternion.LookRotation(forwardVec, lookUpwards);
		// The inspector value adds a further local rotation after the spine is aimed.
		Spine.transform.Rotate(teddyLookRotation, Space.Self);
	}
	
	bool SelectedTeddy(GameObject selection)
	{
		if (selection == null) {
			return false;
		}
		return (selection.transform.root.gameObject).Equals(gameObject);	
	}
	
	/// <summary>
	/// PickupTeddy calls this on the new copy so it starts in drag mode.
	/// </summary>
	public void InitDragMode()
	{
		isPhysical = false;
		isDragged = true;
	}
	
	public void MoveSpine(Vector3 pos, Quaternion rotation)
	{
		Spine.transform.position = pos;
		Spine.transform.rotation = rotation;
	}
}
