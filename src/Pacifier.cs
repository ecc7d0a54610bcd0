using UnityEngine;

//! \ingroup Controllers
[RequireComponent(typeof(Animator))]
public class Pacifier : MonoBehaviour
{
    public enum SuckRestartAnimation
    {
        StartSuck = 0,
        Suck
    }

    //! how long outside of view until killing object
    public float TtlOutsideOfScreen = 3.0f;
    //! how close to the suck position in order to re-animate
    public float SuckInOnDragThreshold = 0.2f;

    [HideInInspector]
    public GUIText StartSuckPosDistance; //! Debugging only
    [HideInInspector]
    public GUIText SuckPosDistance; //! Debugging only

    //! a spot for the rigidbody to bind to in the event of a drag
    public GameObject PacifierCenter;
    //! the pacifiers restart points
    public SuckRestartAnimation SuckResetAnimation;
   
    //! flags
    private bool isPhysical = false; //! pacifier made Physical by animation event
    private bool isDragged = false; //! the pacifier has touched input
    private bool isActive = false; //! the pacifier can been dragged/interacted with
    private bool isDeactivated = false; //! the pacifier cannot be dragged
    
    //! The time spent outside of the screen before being destroyed
    private float ttlTimer = 0.0f;
    //! The mesh skinnedmesh being viewed
    private SkinnedMeshRenderer meshRenderer = null;
    private GameObject tongue = null;//! where the pacifier fingers bind to
    //! used for dragging aboit
    private Rigidbody theRigidbody = null;
    //! We use the rigidbody dragging to see how close in this pos its dragged to
    private Vector3 startSuckPos = new Vector3();
    private bool startSuckSet = false;
    private Vector3 suckPos = new Vector3();
    private bool suckPosSet = false;
    //! Animator for turning off trigger or bools for when physical
    private Animator animator;

    /// <summary>
    /// Hashes include the layer prefix so they match nameHash of layer 0 states.
    /// </summary>
    private static readonly int suckStartState = Animator.StringToHash("Base Layer.Pacifier_suck_start");
    private static readonly int suckState = Animator.StringToHash("Base Layer.Pacifier_suck");
    
    private int currentStateHash = 0;

    //! the game camera
    private GameObject mainCamera;

    //! Gesture delegates
    private FingerDownDetector fingerDownDetector = null;
    private FingerMotionDetector fingerMotionDetector = null;
    private FingerUpDetector fingerUpDetector = null;
    private TapRecognizer tapRecognizer = null;
    private SwipeRecognizer swipeRecognizer = null;

    //! these are for computing position on touch
    private Vector3 touchPosScreen;
    private Vector3 touchPosWorld;

    //! lookAt angles for target pointing
    private Vector3 lookUpwards = new Vector3(-1.0f, 0.0f, 0.0f);
    private Vector3 pacifierLookRotation = new Vector3(0.0f, 90.0f, 0.0f);

    private void Awake()
    {
        //! get the delegates
        GameObject gesture = GestureController.Instance.gameObject;
        // Camera.main is read here, so a camera tagged MainCamera must exist before the pacifier
        // wakes.
        mainCamera = Camera.main.gameObject;
        if (gesture)
        {
            fingerDownDetector = gesture.GetComponent<FingerDownDetector>();
            fingerMotionDetector = gesture.GetComponent<FingerMotionDetector>();
            tapRecognizer = gesture.GetComponent<TapRecognizer>();
            fingerUpDetector = gesture.GetComponent<FingerUpDetector>();
            swipeRecognizer = gesture.GetComponent<SwipeRecognizer>();
        }
        else
        {
            Debug.LogError("GestureController.Instance not set, unable to set delegates!");
        }
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        tongue = GameObject.FindGameObjectWithTag("Tongue");
        theRigidbody = GetComponentInChildren<Rigidbody>();
        animator = GetComponent<Animator>();

        GameObject shadow = GameObject.Find("GUI_StartSuckPos");
        if (shadow)
        {
            StartSuckPosDistance = shadow.GetComponent<GUIText>();
        }
        shadow = GameObject.Find("GUI_SuckPos");
        if (shadow)
        {
            SuckPosDistance = shadow.GetComponent<GUIText>();
        }
    }

    /*!
     * \fn void OnEnable()
     * \details Bind to the delegates
     * \return void
     */
    void OnEnable()
    {
        fingerDownDetector.OnFingerDown += OnFingerDown;
        fingerMotionDetector.OnFingerMove += OnFingerMove;
        fingerMotionDetector.OnFingerStationary += OnFingerStationary;
        fingerUpDetector.OnFingerUp += OnFingerUp;
        tapRecognizer.OnGesture += OnTap;
        swipeRecognizer.OnGesture += OnSwipe;
    }

    /*!
     * \fn void OnDisable()
     * \details Unbind from the delegates
     * \return void
     */
    void OnDisable()
    {
        fingerDownDetector.OnFingerDown -= OnFingerDown;
        fingerMotionDetector.OnFingerMove -= OnFingerMove;
        fingerMotionDetector.OnFingerStationary -= OnFingerStationary;
        fingerUpDetector.OnFingerUp -= OnFingerUp;
        tapRecognizer.OnGesture -= OnTap;
        swipeRecognizer.OnGesture -= OnSwipe;
    }

    /*!
     * \fn void GoPhysical()
     * \details Mark the pacifier as active and physical
     * \return void
     */
    public void GoPhysical()
    {
        isActive = true;
        isPhysical = true;
    }

    /*!
     * \fn void Deactivate()
     * \details Make uninteractablel and go away la
     * \return void
     */
    public void Deactivate()
    {
        isActive = false;
        isDeactivated = true;
        // Kill runs by name after 2.5 seconds, so renaming Kill breaks this delayed removal.
        base.Invoke("Kill", 2.5f);
    }

    /*!
     * \fn void MoveToTouchPosition()
     * \details translate a touchpoint to screen position
     * \return void
     */
    private void MoveToTouchPosition(Vector2 touchPoint)
    {
        touchPosScreen = touchPoint;
        // This depth is overwritten below, since the viewport conversion uses the frog depth
        // instead.
        touchPosScreen.z = Helpers.VectorDistance(Camera.main.transform.position, PacifierCenter.transform.position);

        //depth is distance between main camera and middle of frog
        float depth = Helpers.VectorDistance(mainCamera.transform.position, FrogIk.Instance.transform.position);
        // Screen pixels are divided by screen size to get 0 to 1 viewport coordinates; a touch at
        // 540 on a 1080 wide screen gives 0.5.
        touchPosWorld = mainCamera.camera.ViewportToWorldPoint(new Vector3(touchPosScreen.x / Screen.width,
                                                                            touchPosScreen.y / Screen.height,
                                                                            depth));
        // Depth is pinned to 0.3 in front of the frog along z whatever the camera distance.
        touchPosWorld.z = FrogIk.Instance.transform.position.z - 0.3f;//adjust to be below the frogs mouth
        Vector3 directionToTongue = (tongue.transform.position - theRigidbody.transform.position).normalized;
        //set position and look
        if (isPhysical)//if physical
        {
            // Clearing velocities first stops leftover momentum from carrying the body past the
            // finger.
            theRigidbody.velocity = Vector3.zero;
            theRigidbody.angularVelocity = Vector3.zero;
            theRigidbody.MovePosition(touchPosWorld);
            PacifierCenter.transform.LookAt(tongue.transform.position, lookUpwards);
            PacifierCenter.transform.Rotate(pacifierLookRotation, Space.World);
        }
        else //if not physical, directly move into touch position and set look angle
        {
            PacifierCenter.transform.position = touchPosWorld;
            PacifierCenter.transform.LookAt(tongue.transform.position, lookUpwards);
            PacifierCenter.transform.Rotate(pacifierLookRotation, Space.World);
        }
    }

    /*!
     * \fn void CheckAnimatorFlags()
     * \details
     * -# get animator state
     * -# if start positions flag not set
     *    - if flagging state and in specified start state
     *      - set flag, compute pos
     *    - if flagging state but in specified suck state
     *      - set flag, compute pos
     * -# turn off triggers and bools appropriately for the state
     * \return void
     */
    private void CheckAnimatorFlags()
    {
        currentStateHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;

        //! checking positions
        if (!startSuckSet || !suckPosSet)
        {
            //! check for start suck
            if (!startSuckSet && currentStateHash == suckStartState)
            {
                startSuckPos = PacifierCenter.transform.position;
                startSuckSet = true;
                return;
            }
            else if (!suckPosSet && InSuckState())
            {
                suckPos = PacifierCenter.transform.position;
                suckPosSet = true;
                return;
            }
        }

        //! Reset triggers
        if (currentStateHash == suckStartState)
        {
            // The jump bool is cleared once its state is entered so the transition does not fire
            // again.
            animator.SetBool("JumpPacifierSuckStart", false);
        }
        else if (currentStateHash == suckState)
        {
            animator.SetBool("JumpPacifierSuck", false);
        }
    }

    /*!
     * \fn void Update()
     * \return void
     */
    void Update()
    {
        // Runs before the deactivated check so trigger bools are still cleared while the pacifier
        // waits to be removed.
        CheckAnimatorFlags();
        
        //! destroy if deactivated
        if (isDeactivated)
        {
            return;
        }

        if (StartSuckPosDistance && startSuckSet)
        {
            StartSuckPosDistance.text = "StartSuckPos Distance: " +
                Helpers.VectorDistance(startSuckPos, PacifierCenter.transform.position);
        }
        if (SuckPosDistance && suckPosSet)
        {
            SuckPosDistance.text = "SuckPos Distance: " +
                Helpers.VectorDistance(suckPos, PacifierCenter.transform.position);
        }

        //! Stall while not active
        if (!isActive)
        {
            return;
        }

        //! if not physical then we dont care yet!
        if (!isPhysical)
        {
            return;
        }

        //! if its out of view then track and kill if its below a time
        if (meshRenderer && !meshRenderer.isVisible)
        {
            // The timer only grows while the mesh is not rendered by any camera; being seen again
            // resets it.
            ttlTimer += Time.deltaTime;
        }
        else
        {
            ttlTimer = 0.0f;
        }
        if (ttlTimer > TtlOutsideOfScreen)
        {
            Kill();
        }

        //! if we have been put in the right position while dragging
        //! and we are in the right suck state then retrigger the suckin
        if (isDragged && ToyController.Instance.PlayingWithToySession
            && Helpers.VectorDistance(suckPos, PacifierCenter.transform.position) <= SuckInOnDragThreshold)
        {
            switch (SuckResetAnimation)
            {
                case SuckRestartAnimation.StartSuck:
                    ToyController.Instance.SetBothAnimators("JumpPacifierSuckStart", true);
                    break;
                case SuckRestartAnimation.Suck:
                    ToyController.Instance.SetBothAnimators("JumpPacifierSuck", true);
                    break;
            }
            ToyController.Instance.StopBothering();
            ToyController.Instance.SetContinuePlayWithToy();

            // Making the body kinematic hands control back to the animation.
            theRigidbody.isKinematic = true;
            theRigidbody.useGravity = false;
            isDragged = false;
            isPhysical = false;
        }
    }

    private bool InSuckState()
    {
        return currentStateHash == suckState;
    }

    //! called when this pacifier has been fit for integer enough
    private void Kill()
    {
        //! remove hooks
        fingerDownDetector.OnFingerDown -= OnFingerDown;
        fingerMotionDetector.OnFingerMove -= OnFingerMove;
        fingerMotionDetector.OnFingerStationary -= OnFingerStationary;
        tapRecognizer.OnGesture -= OnTap;
        fingerUpDetector.OnFingerUp -= OnFingerUp;

        // A replacement toy is requested only when the frog is in the bothering state.
        if (ToyController.Instance.IsBothering)
        {
            ToyController.Instance.GetNewToy();
        }

        //! what else would you do?
        Destroy(gameObject);
    }

    //! gestures
    private void OnFingerDown(FingerDownEvent e)
    {
        //! only receive from user 1
        if (e.Finger.Index != 0)
        { return; }
        //! if we are deactivated then dont hold it
        if (isDeactivated)
        { return; }
        //! if we are being dragged or are not physical dont grab
        if (isDragged || !isPhysical)
        { return; }
        //! set if selected
        if (SelectedPacifier(e.Selection))
        {
            isDragged = true;
            MoveToTouchPosition(e.Finger.Position);
        }
    }

    private void OnFingerMove(FingerMotionEvent e)
    {
        //! as usual
        if (e.Finger.Index != 0)
        { return; }
        if (isDeactivated)
        { return; }
        //! if a physical object and is dragged then move on! (with LookController)
        if (!isPhysical)
        { return; }
        if (!isDragged)
        { return; }

        MoveToTouchPosition(e.Finger.Position);
        LookController.Instance.SetLookScreenTarget(PacifierCenter.transform.position);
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
        LookController.Instance.SetLookScreenTarget(PacifierCenter.transform.position);
    }

    private void OnTap(TapGesture gesture)
    {
        //! as usual
        if (gesture.Fingers[0].Index != 0)
        { return; }
        if (isDeactivated)
        { return; }
        if (isDragged)
        { return; }
        if (isPhysical)
        { return; }
        // Tapping works only during the suck animation, while the frog holds the pacifier.
        if (!InSuckState())
        { return; }

        //! if the target is selected.. start suckin woo!
        if (SelectedPacifier(gesture.Selection))
        {
            ToyController.Instance.StartBothering();
            ToyController.Instance.DropToy(false);
        }
    }

    private void OnSwipe(SwipeGesture gesture)
    {
        //! as usual
        if (gesture.Fingers[0].Index != 0)
        { return; }
        if (isDeactivated)
        { return; }
        if (isDragged)
        { return; }
        if (isPhysical)
        { return; }
        if (!InSuckState())
        { return; }

        //! if the target is selected.. start suckin woo!
        if (gesture.Selection != null && gesture.Selection.layer == LayerMask.NameToLayer("Frog"))
        {
            ToyController.Instance.StartBothering();
            ToyController.Instance.DropToy(false);
        }
        else if (FrogInputHandler.Instance.CheckFrogIntersection(
                            gesture.StartPosition, gesture.Position) != Enums.BodyType.None)
        {
            ToyController.Instance.StartBothering();
            ToyController.Instance.DropToy(false);
        }
    }

    private void OnFingerUp(FingerUpEvent e)
    {
        if (e.Finger.Index != 0)
        { return; }
        if (isDragged)
        {
            // Releasing the finger ends a drag even if the release is over another object.
            isDragged = false;
        }
    }

    private bool SelectedPacifier(GameObject selection)
    {
        return (selection != null && selection == PacifierCenter);
    }
}
