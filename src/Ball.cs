/*
 * Runs a ball toy that the first finger can grab, drag and throw, driven by events from the
 * gesture detectors found on the "Gestures" object. Awake finds those detectors, the centre bone,
 * the collider radius and the "Top" plane, and OnEnable hooks the handlers. The ball stays
 * non-physical until a touch lands within its radius, a selection named "ball" is pressed, or a
 * swipe touches the frog; MakeMePhysical then notifies ToyController. FixedUpdate measures the
 * centre bone's speed and direction, and finger-up turns them into a throw. Kill runs once, after
 * too long out of view or 3 seconds after Deactivate, and asks ToyController for the next toy
 * before destroying the ball.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Ball : MonoBehaviour {

    public string LayerName;
    public bool DisplayTouchVisual;
    public AudioClip BallBounceSound;
    public float Force = 5f;

    /// <summary>
    /// Seconds of continuous invisibility that ttlTimer may exceed before Update calls Kill.
    /// </summary>
    private const float TtlOutOfSight = 5f;
    private const float MaxLookAtDistance = 4f;

    /// <summary>
    /// Set only by MakeMePhysical and never cleared in this class. It decides between rigidbody
    /// moves and direct transform moves, and it gates sounds and throws.
    /// </summary>
    private bool isPhysical;
    private bool isDragged;
    /// <summary>
    /// Set only by Deactivate. Input handlers and Update then return early, and SetActive refuses
    /// to reactivate.
    /// </summary>
    private bool isDeactivated;
    /// <summary>
    /// Lets Kill run once even if both the invoked call and the out-of-sight timer reach it.
    /// </summary>
    private bool isKilled;
    private bool isActive;
    private float ttlTimer;

    private Vector3 touchPosScreen = Vector3.zero;
    private Vector3 touchPosWorld = Vector3.zero;

    private SkinnedMeshRenderer meshRenderer;
    
    private float ballRadius;
    private SphereCollider ballCollider;

    private GameObject ballCenter;
    private GameObject topCollisionPlane;
    private float topPointWorld;

    private Vector3 lastPosition;
    /// <summary>
    /// Speed of the centre bone in units per second from the last physics step. positionVector is
    /// the unit direction of that step.
    /// </summary>
    private float velocity;
    private Vector3 positionVector;

    private FingerDownDetector fingerDownDetector;
    private FingerMotionDetector fingerMotionDetector;
    private FingerUpDetector fingerUpDetector;
    private SwipeRecognizer swipeRecognizer;

    private DontGoThroughThingsBall dontGoThroughThingsBall;
    private GameObject mainCamera;

    private GameObject touchVisual;
    private bool blockSound = false;
    private bool isRollingOut = false;

    void OnEnable()
    {
        fingerDownDetector.OnFingerDown += OnFingerDown;
        fingerMotionDetector.OnFingerMove += OnFingerMove;
        fingerMotionDetector.OnFingerStationary += OnFingerStationary;
        fingerUpDetector.OnFingerUp += OnFingerUp;
        swipeRecognizer.OnGesture += OnSwipe;
    }

    void OnDisable()
    {
        fingerDownDetector.OnFingerDown -= OnFingerDown;
        fingerMotionDetector.OnFingerMove -= OnFingerMove;
        fingerMotionDetector.OnFingerStationary -= OnFingerStationary;
        fingerUpDetector.OnFingerUp -= OnFingerUp;
        swipeRecognizer.OnGesture -= OnSwipe;
    }

    private void Awake()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");

        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        if (!meshRenderer)
        {
            DebugController.LogWarning("Unable to find MeshRenderer on Ball!");
        }

        GameObject gestures = GameObject.Find("Gestures");
        if (gestures)
        {
            fingerDownDetector = gestures.GetComponent<FingerDownDetector>();
            fingerMotionDetector = gestures.GetComponent<FingerMotionDetector>();
            fingerUpDetector = gestures.GetComponent<FingerUpDetector>();
            swipeRecognizer = gestures.GetComponent<SwipeRecognizer>();
        }

        ballCollider = gameObject.GetComponentInChildren<SphereCollider>();

        if (ballCollider)
        {
            ballRadius = ballCollider.radius;
        }

        FindBallCenter();
        if (ballCenter)
        {
            // Seeding lastPosition keeps the first FixedUpdate from measuring a jump from the
            // origin.
            lastPosition = ballCenter.transform.position;
        }
        else
        {
            DebugController.LogWarning("Unable to find BallCenter!");
        }

        topCollisionPlane = GameObject.FindGameObjectWithTag("Top");
        if (topCollisionPlane == null && ToyController.Instance._Debug)
        {
            DebugController.LogWarning("Unable to find TopCollisionPlane!");
        }

        dontGoThroughThingsBall = gameObject.GetComponent<DontGoThroughThingsBall>();
    }
        
    private void FindBallCenter()
    {
        // Iterating a Transform enumerates its direct children, so only first-level children are
        // searched. The first whose name contains "bone" wins.
        foreach (Transform bone in gameObject.GetComponentInChildren<Transform>())
        {
            if (bone.name.Contains("bone"))
            {
                ballCenter = bone.gameObject;
                break;
            }
        }
    }

    private void FixedUpdate()
    {
        if (!isActive)
        {
            return;
        }

        // Example: a move of 0.1 units during a 0.02 s physics step gives a velocity of 5.
        velocity = (ballCenter.transform.position - lastPosition).magnitude/Time.deltaTime;
        positionVector = (ballCenter.transform.position - lastPosition).normalized;
        lastPosition = ballCenter.transform.position;
    }

    private void Update()
    {
        if (!isActive || isDeactivated)
        {
            return;
        }

        if (isPhysical)
        {
            // touchPosScreen.z holds the camera-to-ball distance stored by the touch handlers, so
            // this projects the finger to the ball's depth.
            topPointWorld = Camera.main.ScreenToWorldPoint(touchPosScreen).y;
            if (topCollisionPlane)
            {
                // The top plane collides only while the ball centre is higher than the finger's
                // world height.
                topCollisionPlane.collider.enabled = ballCenter.transform.position.y > topPointWorld;
            }
            
            if (meshRenderer.isVisible)
            {
                LookController.Instance.SetLookWorldTarget(transform.position);
            }
        }

        // With no renderer the timer stays at zero. Any visible frame resets it, so with
        // TtlOutOfSight 5 only an unbroken stretch of more than 5 s triggers Kill.
        if (meshRenderer && !meshRenderer.isVisible)
        {
            ttlTimer += Time.deltaTime;
        }
        else
        {
            ttlTimer = 0;
        }

        if (ttlTimer > TtlOutOfSight)
        {
            Kill();
        }
    }

    /// <summary>
    /// Puts this object and every descendant on LayerName when one is given, and enables their
    /// colliders. It does nothing once Deactivate has run.
    /// </summary>
    public void SetActive()
    {
        if (isDeactivated)
        {
            return;
        }
        isActive = true;
        foreach (Transform bone in gameObject.GetComponentsInChildren<Transform>())
        {
            if (!string.IsNullOrEmpty(LayerName))
            {
                bone.gameObject.layer = LayerMask.NameToLayer(LayerName);
            }
            if (bone.collider != null)
            {
                bone.collider.enabled = true;
            }
        }
        if (!string.IsNullOrEmpty(LayerName))
        {
            gameObject.layer = LayerMask.NameToLayer(LayerName);
        }
    }

    /// <summary>
    /// Stops updates at once. Invoke calls Kill by name after 3 seconds, which also works for a
    /// private method.
    /// </summary>
    public void Deactivate()
    {
        isActive = false;
        isDeactivated = true;
        Invoke("Kill", 3f);
    }

    private void MakeMePhysical()
    {
        ToyController.Instance.StartBothering();
        ToyController.Instance.DropToy(false);
        isPhysical = true;
    }
    
    /// <summary>
    /// Pixel coordinates divided by screen size give viewport coordinates. For example, (540, 960)
    /// on a 1080x1920 screen becomes (0.5, 0.5), projected at the camera-to-frog distance. z is
    /// then fixed at the frog's z minus 0.3.
    /// </summary>
    private void MoveToTouchPosition(Vector2 touchPoint)
    {
        touchPosScreen = touchPoint;
        touchPosScreen.z = Helpers.VectorDistance(Camera.main.transform.position, ballCenter.transform.position);
        float targetDistance = Helpers.VectorDistance(mainCamera.transform.position, FrogIk.Instance.transform.position);
        
        touchPosWorld = mainCamera.camera.ViewportToWorldPoint(
            new Vector3(touchPosScreen.x / Screen.width, touchPosScreen.y / Screen.height, targetDistance));
        touchPosWorld.z = FrogIk.Instance.transform.position.z - 0.3f;
        // Zeroing both velocities first means MovePosition places the body without keeping earlier
        // motion. A non-physical ball just has its centre bone moved.
        if (isPhysical)
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.MovePosition(touchPosWorld);
        }
        else
        {
            ballCenter.transform.position = touchPosWorld;
        }
    }

    void OnFingerDown(FingerDownEvent e)
    {
        if (isDeactivated)
        {
            return;
        }

        if (e.Finger.Index != 0)
        {
            return;
        }

        // A selection whose name contains "ball" starts a drag. No selection falls back to the
        // radius test. Any other selection is ignored.
        if (e.Selection != null)
        {
            if (e.Selection.name.Contains("ball"))
            {
                if (!isPhysical)
                {
                    MakeMePhysical();
                }
                isDragged = true;
                MoveToTouchPosition(e.Finger.Position);
                isRollingOut = false;
            }
        }
        else
        {
            CheckDistanceToBall(e.Finger.Position);
        }
    }

    void OnFingerMove(FingerMotionEvent e)
    {
        if (isDeactivated)
        {
            return;
        }

        if (e.Finger.Index != 0)
        {
            return;
        }
        CheckDistanceToBall(e.Finger.Position);
    }

    void OnFingerUp(FingerUpEvent e)
    {
        if (e.Finger.Index != 0)
        {
            return;
        }

        // A throw happens only if a drag was in progress on a physical ball.
        if (isDragged && isPhysical)
        {
            isDragged = false;
            // Velocity change along the drag direction, scaled by the last measured speed;
            // AddForce reads the vector in world axes.
            rigidbody.AddForce(positionVector * velocity, ForceMode.VelocityChange);
            // Draws the throw vector in the scene view for 5 seconds.
            Debug.DrawLine(ballCenter.transform.position,ballCenter.transform.position + positionVector*velocity, Color.blue, 5f);
        }

    }

    void OnFingerStationary(FingerMotionEvent e)
    {
        if (isDeactivated)
        {
            return;
        }

        if (e.Finger.Index != 0)
        {
            return;
        }

        CheckDistanceToBall(e.Finger.Position);
    }

    void OnSwipe(SwipeGesture gesture)
    {
        if (isDeactivated)
        {
            return;
        }

        if (gesture.Fingers[0].Index != 0)
        {
            return;
        }

        // Swipes can only wake a ball that is resting and not held.
        if (isDragged)
        {
            return;
        }

        if (isPhysical)
        {
            return;
        }

        // Do the swipe touch it?
        if (gesture.Selection != null && gesture.Selection.layer == LayerMask.NameToLayer("Frog"))
        {
            MakeMePhysical();
            return;
        }

        // Do we have a line instead?
        var bodyPart = FrogInputHandler.Instance.CheckFrogIntersection(gesture.StartPosition, gesture.Position);
        if (bodyPart == Enums.BodyType.None)
        {
            return;
        }

        MakeMePhysical();
    }

    /// <summary>
    /// Finds the centre bone on demand if Awake missed it. While dragging the ball follows the
    /// finger. Otherwise the touch is projected to ball depth and tested against the radius: with
    /// radius 0.5, a touch 0.4 away makes the ball physical and one 0.6 away does not.
    /// </summary>
    private void CheckDistanceToBall(Vector2 touchPoint)
    {
        if (!ballCenter)
        {
            FindBallCenter();
            if (!ballCenter)
            {
                return;
            }
        }

        if (isDragged)
        {
            MoveToTouchPosition(touchPoint);
        }
        else
        {
            touchPosScreen = touchPoint;
            touchPosScreen.z = Helpers.VectorDistance(Camera.main.transform.position, ballCenter.transform.position);
            touchPosWorld = Camera.main.ScreenToWorldPoint(touchPosScreen);

            // Toy touch visualize
            if (!touchVisual && DisplayTouchVisual)
            {
                touchVisual = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                // A primitive sphere has a diameter of 1, so scaling by twice the collider radius
                // matches the ball's size.
                touchVisual.transform.localScale = Vector3.one * (2 * ballRadius);
                // Disabling the collider keeps the marker from colliding with the ball or the
                // frog.
                touchVisual.collider.enabled = false;
                touchVisual.name = "_TouchVisual";
            }
            if (touchVisual)
            {
                touchVisual.transform.position = touchPosWorld;
            }

            // Check radius
            if (Helpers.VectorDistance(ballCenter.transform.position, touchPosWorld) <= ballRadius && !isPhysical)
            {
                MakeMePhysical();
            }
        }
    }

    private void SetDontGoThroughThings(bool status)
    {
        if (dontGoThroughThingsBall)
        {
            dontGoThroughThingsBall.enabled = status;
        }
    }

    /// <summary>
    /// Unsubscribes from the finger events so input stops reaching a destroyed ball. It skips
    /// requesting a toy if ToyController is already creating one.
    /// </summary>
    private void Kill()
    {
        if (isKilled)
        {
            return;
        }
        isKilled = true;
        isActive = false;

        // Kill events etc
        fingerDownDetector.OnFingerDown -= OnFingerDown;
        fingerMotionDetector.OnFingerMove -= OnFingerMove;
        fingerMotionDetector.OnFingerStationary -= OnFingerStationary;
        fingerUpDetector.OnFingerUp -= OnFingerUp;

        if (!ToyController.Instance.IsCreatingNewToy)
        {
            ToyController.Instance.GetNewToy();
        }

        Destroy(gameObject);
        if (touchVisual)
        {
            Destroy(touchVisual);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!isActive)
        {
            return;
        }

        // The AudioSource is added on first contact. Bounces sound only after the ball has become
        // physical.
        if (!audio)
        {
            gameObject.AddComponent<AudioSource>();
        }
        if (audio && !blockSound && isPhysical)
        {
            audio.PlayOneShot(BallBounceSound);
        }
    }

    void OnCollisionExit(Collision collision)
    {
        blockSound = false;
        if (collision.collider == null)
            return;
        // Leaving a "Platform" collider pushes the ball sideways.
        if (collision.collider.CompareTag("Platform"))
        {
            DoRollOut();
        }
    }

    void OnCollisionStay(Collision collisionInfo)
    {
        if (collisionInfo.collider.tag.Equals("Platform"))
        {
            // While resting on a platform and spinning slower than 2.5, the ball is pushed on
            // every physics step until it leaves.
            if (rigidbody.angularVelocity.magnitude < 2.5)
            {
                DoRollOut();
            }
        }
    }

    void DoRollOut()
    {
        // The push is away from x = 0: a ball at x = -1 goes left, and a ball at x = 0 goes right.
        // The force uses the default ForceMode.Force.
        if (ballCenter.transform.position.x >= 0)
        {
            rigidbody.AddForce(Vector3.right*10);
        }
        else
        {
            rigidbody.AddForce(Vector3.left*10);
        }
        if (!isRollingOut)
        {
            isRollingOut = true;
        }
    }
}
