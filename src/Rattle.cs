using UnityEngine;

//! \ingroup Controllers
public class Rattle : MonoBehaviour 
{
    //! how long it may stay out of sight until it is removed
    private const float TtlOutOfSight = 3.0f;

    //! world space center from which the FXs also spawn 
    public GameObject RattleCenter;
    //! how close to the frog/catapult is needed before any physical drags
    public float GrabOnDragThreshold = 0.3f; 
    //! how much to bump up the colliders for easy grabbling size
    public float PositionOffsetDeepOnDrag = 0.4f; 
    //! how big of a collider to temporarily have while in the wild
    public float ColliderOnShaceScaleFactor = 2.0f; 
    

    //! how long it has been out of sight
    private float ttlTimer = 0.0f;
    //! its been dropped so its physical or nah
    private bool isPhysical = false;
    //! used for being stuck in the catapult, tmp variable
    private BoxCollider theCollider;
    //! used to restore collider size
    private Vector3 defaultScale;

    //! Gesture delegates
    private FingerDownDetector fingerDownDetector;
    private FingerMotionDetector fingerMotionDetector;
    private FingerUpDetector fingerUpDetector;
    private TapRecognizer tapRecognizer;
    private SwipeRecognizer swipeRecognizer;

    private SkinnedMeshRenderer meshRenderer = null;
    private GameObject leftHandMountPoint = null;

    private bool isDeactivated = false; //! the toy is deactivated, moving up for food
    private bool isDragged = false; //! no flings for actually

    private GameObject mainCamera = null;
    private Vector3 touchPosScreen;
    private Vector3 touchPosWorld;
    private Rigidbody theRigidbody;

    private Vector3 lookUpwards = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 rattleLookRotation = new Vector3(0.0f, 0.0f, 0.0f);

    void Awake()
    {
        // The camera is found by tag, so it must carry the MainCamera tag.
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");

        //! Register the delegates
        GameObject gesture = GameObject.Find("Gestures");
        if (gesture)
        {
            fingerDownDetector = gesture.GetComponent<FingerDownDetector>();
            fingerMotionDetector = gesture.GetComponent<FingerMotionDetector>();
            tapRecognizer = gesture.GetComponent<TapRecognizer>();
            fingerUpDetector = gesture.GetComponent<FingerUpDetector>();
            swipeRecognizer = gesture.GetComponent<SwipeRecognizer>();
        }

        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        theRigidbody = GetComponentInChildren<Rigidbody>();
        leftHandMountPoint = GameObject.FindGameObjectWithTag(Enums.MountPoint.MountLeftHand.ToString());
        theCollider = gameObject.GetComponentInChildren<BoxCollider>();
        // The original size is saved before enlarging so a drop can restore it.
        defaultScale = theCollider.size;

        //! make larger for drags
        theCollider.size = theCollider.size * ColliderOnShaceScaleFactor;
    }

    void OnEnable()
    {
        // OnFingerDown is never subscribed here, so a drag starts only from the mouse raycast in
        // Update.
        fingerMotionDetector.OnFingerMove += OnFingerMove;
        fingerMotionDetector.OnFingerStationary += OnFingerStationary;
		fingerUpDetector.OnFingerUp += OnFingerUp;
        tapRecognizer.OnGesture += OnTap;
        swipeRecognizer.OnGesture += OnSwipe;
    }

    void OnDisable()
    {
        fingerMotionDetector.OnFingerMove -= OnFingerMove;
        fingerMotionDetector.OnFingerStationary -= OnFingerStationary;
		fingerUpDetector.OnFingerUp -= OnFingerUp;
        tapRecognizer.OnGesture -= OnTap;
        swipeRecognizer.OnGesture -= OnSwipe;
    }

    public void GoPhysical()
    {
        isPhysical = true;
    }

    /*!
     * \fn void Update()
     * \details check if we should be destroyed ir fallen off screen!
     * \note these are called by delegates in gestures, they sort themselves out
     * \return void
     */
    void Update()
    {
        //! if it is out of bounds after a ttl then we should destroy it
        if(meshRenderer && !meshRenderer.isVisible)
        {
            ttlTimer += Time.deltaTime;
        }
        else
        {
            ttlTimer = 0.0f;
        }
        if (ttlTimer > TtlOutOfSight)
        {
            Kill();
        }

        // if mouse down, not dragged yet, not deactivated
        if (isPhysical && !isDragged && !isDeactivated && Input.GetMouseButtonDown(0))
        {
            RaycastHit hit = new RaycastHit();
            
            //! where on screen, project a ray to that point from screen
            Ray ray = mainCamera.camera.ViewportPointToRay(new Vector2(Input.mousePosition.x / Screen.width,
                                                                    Input.mousePosition.y / Screen.height));

            // Only the Toy layer is hit, so the rattle was touched.
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, Helpers.MaskEverythingExceptTheLayer("Toy")))
            {
                //! grab it on screen if physical
                isDragged = true;
                MoveToTouchPosition(Input.mousePosition);
            }
        }
        //! if physical and dragging, is it close enough
        if (isDragged && ToyController.Instance.PlayingWithToySession 
            && Helpers.Distance2D(leftHandMountPoint.transform.position, transform.position)
            <= GrabOnDragThreshold)
        {
            // Destroy is deferred to frame end, so the lines below still run on this frame.
            Kill();

            theRigidbody.isKinematic = true;
            theRigidbody.useGravity = false;
            isDragged = false;
            isPhysical = false;
        }
    }

    /*!
     * \page Gestures
     * \details Logic for movement/interaction
     */
    private void OnFingerDown(FingerDownEvent e)
    {
        if (e.Finger.Index != 0)
        { return; }
        if (isDeactivated)
        { return; }
        if (isDragged || !isPhysical)
        { return; }
        if (SelectedRattle(e.Selection))
        {
            isDragged = true;
            MoveToTouchPosition(e.Finger.Position);
        }
    }

    private void OnFingerMove(FingerMotionEvent e)
    {
        if (e.Finger.Index != 0)
        { return; }
        if (isDeactivated)
        { return; }
        if (!isPhysical)
        { return; }
        if (!isDragged)
        { return; }
		
        MoveToTouchPosition(e.Finger.Position);
        LookController.Instance.SetLookScreenTarget(transform.position);
    }

    private void OnFingerStationary(FingerMotionEvent e)
    {
        if (e.Finger.Index != 0)
        { return; }
        if (isDeactivated)
        { return; }
        if (!isPhysical || !isDragged)
        { return; }
		
        MoveToTouchPosition(e.Finger.Position);
        LookController.Instance.SetLookScreenTarget(transform.position);
    }

    private void OnFingerUp(FingerUpEvent e)
    {
        if (e.Finger.Index != 0)
        { return; }
        if (isDragged)
        {
            isDragged = false;
        }
    }

    private void OnTap(TapGesture gesture)
    {
        if (gesture.Fingers[0].Index != 0)
        { return; }
        if (isDragged)
        { return; }
        if (isPhysical)
        { return; }

        if (SelectedRattle(gesture.Selection))
        {
            // Dropping shrinks the collider back so physics uses its real size.
            theCollider.size = defaultScale;
            ToyController.Instance.StartBothering();
            ToyController.Instance.DropToy(false);

            isPhysical = true;
        }
    }

    private void OnSwipe(SwipeGesture gesture)
    {
        if (gesture.Fingers[0].Index != 0)
        { return; }
        if (isDragged)
        { return; }
        if (isPhysical)
        { return; }

        //! if the frog is swiped, drop the rattle
        if (gesture.Selection != null && gesture.Selection.layer == LayerMask.NameToLayer("Frog"))
        {
            Drop();
        }
        else if (FrogInputHandler.Instance.CheckFrogIntersection(
                            gesture.StartPosition, gesture.Position) != Enums.BodyType.None)
        {
            Drop();
        }
    }

    /*!
     * \fn void Drop()
     * \return void
     */
    private void Drop()
    {
        theCollider.size = defaultScale;
        ToyController.Instance.StartBothering();
        // Marking physical right after the drop blocks further taps and swipes from dropping it
        // again.
        ToyController.Instance.DropToy(false); //! will result in new toy call(physical)
        
        isPhysical = true;
    }
    
    /*!
     * \fn void MoveToTouchPosition(Vector2 touchPoint)
     * \details will translate the touch point in screen space to world coords
     * \return void
     */
    private void MoveToTouchPosition(Vector2 touchPoint)
    {
        touchPosScreen = touchPoint;
        touchPosScreen.z = Helpers.VectorDistance(Camera.main.transform.position, transform.position);

        //depth is distance between main camera and middle of frog
        float depth = Helpers.VectorDistance(mainCamera.transform.position, FrogIk.Instance.transform.position);
        touchPosWorld = mainCamera.camera.ViewportToWorldPoint(new Vector3(touchPosScreen.x / Screen.width,
                                                                            touchPosScreen.y / Screen.height,
                                                                            depth));
        // Depth is pinned to 0.3 in front of the frog along z as for the pacifier.
        touchPosWorld.z = FrogIk.Instance.transform.position.z - 0.3f;//adjust to be below the frogs mouth
        Vector3 directionToLeftHand = (leftHandMountPoint.transform.position - theRigidbody.transform.position).normalized;
        //set position and look
        if (isPhysical)//if physical
        {
            theRigidbody.velocity = Vector3.zero;
            theRigidbody.angularVelocity = Vector3.zero;
            theRigidbody.MovePosition(touchPosWorld);

            // With an up vector and extra rotation of zero, orientation comes only from the look
            // direction.
            transform.LookAt(leftHandMountPoint.transform.position, lookUpwards);
            transform.Rotate(rattleLookRotation, Space.World);
        }
        else //if not physical, directly move into touch position and set look angle
        {
            transform.position = touchPosWorld;
            transform.LookAt(leftHandMountPoint.transform.position, lookUpwards);
            transform.Rotate(rattleLookRotation, Space.World);
        }
    }
    
    private bool SelectedRattle(GameObject selection)
    {
        return (selection != null && selection == RattleCenter);
    }

    public void Deactivate()
    {
        isDeactivated = true;
        // Kill runs by name after 2.5 seconds, so the method name must stay Kill.
        base.Invoke("Kill", 2.5f);
    }

    //! called when this toys been played out
    private void Kill()
    {
        //! remove hooks
        fingerDownDetector.OnFingerDown -= OnFingerDown;
        fingerMotionDetector.OnFingerMove -= OnFingerMove;
        fingerMotionDetector.OnFingerStationary -= OnFingerStationary;
		fingerUpDetector.OnFingerUp -= OnFingerUp;
        tapRecognizer.OnGesture -= OnTap;

        // A new toy is requested only if the controller is not already making one, so two kills do
        // not spawn two toys.
        if (!ToyController.Instance.IsCreatingNewToy)
        {
            ToyController.Instance.GetNewToy();
        }
        //! what else would you do
        Destroy(gameObject);
    }
}
