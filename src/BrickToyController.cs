/*
 * Runs a brick-stack toy as a four-state cycle: Animation, Physical, PhysicTimeOut and Rebuilding.
 * First-finger drags over a selected object blast nearby "Brick" colliders into physics with
 * explosion impulses. Releasing the finger starts a countdown, after which OnInitRebuild is raised
 * and the animation restarts. Awake registers the static Instance and finds the ToyController and
 * gesture detectors. Every frame Update also clears animator bools once their target states are
 * reached.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

public class BrickToyController : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last brick toy to wake is the one referenced.
    /// </summary>
    public static BrickToyController Instance;

    public GameObject[] Bricks;
    public GameObject RootBone;
    public bool VisualizePhysic = false;
    public Material AlphaRedMaterial;

    [HideInInspector]
    public ToyController ToyController;

    /// <summary>
    /// Receives BrickStackRebuildTime so listeners know how long the rebuild lasts.
    /// </summary>
    public delegate void BrickCommunicator( float setTimeToRebuildStack);

    public delegate void BrickInitCommunicator();

    public event BrickCommunicator OnInitRebuild;

    public event BrickInitCommunicator OnInitToy;

    public float StartCryDelay = 1f;
    public float RebuildTimeOut = 5f;       //Seconds to stay physical
    public float BrickStackRebuildTime = 1f;
    
    private Animator brickAnimator;          //Main animator of the brick toy    
    private FingerMotionDetector fingerMotionDetector;
    private FingerUpDetector fingerUpDetector;

    private enum BrickState
    {
        Animation,
        Physical,
        PhysicTimeOut,
        Rebuilding,
    }
    private BrickState brickState;

    private Collider[] hitBricks;
    /// <summary>
    /// Starts far away so the first drag is never throttled by the distance check in OnFingerMove.
    /// </summary>
    private Vector3 lastCastPosition = new Vector3(1000, 1000, 1000);
    private ToyPhysicSettings toyPhysicSettings;
    private bool isCrying;
    private float rebuildTimer;
    private int currentAnimatorStateNameHash;
    /// <summary>
    /// Compared against the animator's current nameHash in ResetAnimatorFlags.
    /// </summary>
    private static readonly int BrickIdleState = Animator.StringToHash("Base Layer.Bricks_IDLE");
    private static readonly int BrickStackState = Animator.StringToHash("Base Layer.Bricks_stack");
    private static readonly int BrickBalanceState = Animator.StringToHash("Base Layer.Bricks_balance");
    private static readonly int BrickBalanceStartState = Animator.StringToHash("Base Layer.Bricks_balance_start");


    private void Awake()
    {
        Instance = this;
        GameObject controller = GameObject.FindGameObjectWithTag("CharacterController");
        if (controller)
        {
            ToyController = controller.GetComponent<ToyController>();
        }
        var gestures = GameObject.Find("Gestures");
        if (gestures)
        {
            fingerMotionDetector = gestures.GetComponent<FingerMotionDetector>();
            fingerUpDetector = gestures.GetComponent<FingerUpDetector>();
        }
        else
        {
            DebugController.LogWarning("Unable to find Gestures on BrickToyController.cs... no Gestures for bricks!");
        }

        brickAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// Raises OnInitToy for listeners to set up the toy.
    /// </summary>
    public void InitToy()
    {
        OnInitToy();

    }

    void OnEnable()
    {
        fingerMotionDetector.OnFingerMove += OnFingerMove;
        fingerMotionDetector.OnFingerStationary += OnFingerStationary;
        fingerUpDetector.OnFingerUp += OnFingerUp;
    }

    void OnDisable()
    {
        fingerMotionDetector.OnFingerMove -= OnFingerMove;
        fingerMotionDetector.OnFingerStationary -= OnFingerStationary;
        fingerUpDetector.OnFingerUp -= OnFingerUp;
    }

    void OnFingerMove(FingerMotionEvent fingerMotionEvent)
    {
        if (fingerMotionEvent.Finger.Index != 0)
        {
            return;
        }

        if (fingerMotionEvent.Selection == null)
        {
            return;
        }

        toyPhysicSettings = ToyController.GetCurrentToyPhysicSettings();

        // Limits blasts to one per ExplosionRadius of finger travel. With radius 0.5, a hit 0.3
        // from the last blast is skipped and one 0.6 away fires.
        if (Helpers.VectorDistance(lastCastPosition, fingerMotionEvent.Raycast.Hit3D.point) <
            toyPhysicSettings.ExplosionRadius)
        {
            return;
        }

        lastCastPosition = fingerMotionEvent.Raycast.Hit3D.point;

        // Only colliders tagged "Brick" among the overlaps are affected.
        hitBricks = Physics.OverlapSphere(fingerMotionEvent.Raycast.Hit3D.point, 
            ToyController.GetCurrentToyPhysicSettings().ExplosionRadius);
                    
        int hitBrickIndex;
        //Apply force to the bricks within the radius
        for (hitBrickIndex = 0; hitBrickIndex < hitBricks.Length; hitBrickIndex++)
        {
            if (hitBricks[hitBrickIndex].tag.Equals("Brick"))
            {
                ToyController.DisableToyAnimator();
                hitBricks[hitBrickIndex].gameObject.SendMessage("GoPhysical");
                brickState = BrickState.Physical;
                //Start Cry if its the first contact
                if (isCrying == false)
                {
                    isCrying = true;
                    Invoke("LetHimCry", StartCryDelay);
                }
                //Launch part away from the explosion point
                if (hitBricks[hitBrickIndex].rigidbody)
                    {
                        // An impulse scaled by distance within ExplosionRadius pushes each hit
                        // brick away from the touch point. UpwardsModifier adds lift.
                        hitBricks[hitBrickIndex].rigidbody.AddExplosionForce(
                            toyPhysicSettings.Force, fingerMotionEvent.Raycast.Hit3D.point,
                            toyPhysicSettings.ExplosionRadius,
                            toyPhysicSettings.UpwardsModifier, ForceMode.Impulse);
                    }
            }
        }
        if (VisualizePhysic)
        {
            VisualizeExplosion(fingerMotionEvent.Raycast.Hit3D.point, toyPhysicSettings.ExplosionRadius, toyPhysicSettings.UpwardsModifier);
        }
    }

    private void OnFingerStationary(FingerMotionEvent fingerStationaryEvent)
    {

    }

    private void OnFingerUp(FingerUpEvent fingerUpEvent)
    {
        if (fingerUpEvent.Finger.Index != 0)
        {
            return;
        }
        // Ends an interaction; the countdown starts only if bricks are physical.
        StartRebuildTimer();
    }

    /// <summary>
    /// Sends every brick in Bricks to physics at once, instead of only the ones hit by a blast.
    /// </summary>
    public void GoPhysical()
    {
        ToyController.DisableToyAnimator();
        foreach (GameObject brick in Bricks)
        {
            brick.SendMessage("GoPhysical");
        }
        brickState = BrickState.Physical;
    }

    private void StartRebuildTimer()
    {
        // Other states are ignored, so repeated finger-ups during a countdown or rebuild don't
        // restart it.
        if (brickState == BrickState.Physical)
        {
            rebuildTimer = 0;
            brickState = BrickState.PhysicTimeOut;
        }
    }

    private void RestartBrickAnimation()
    {
        brickState = BrickState.Animation;
        isCrying = false;
        ToyController.RestartToyAnimation();
    }

    /// <summary>
    /// With RebuildTimeOut 5, time builds up until it reaches 5, and the next frame raises the
    /// rebuild. RestartBrickAnimation is scheduled 0.1 s after the rebuild duration so it runs once
    /// the rebuild is over.
    /// </summary>
    void Update()
    {
        ResetAnimatorFlags();
        if (brickState == BrickState.PhysicTimeOut)
        {
            if (rebuildTimer < RebuildTimeOut)
            {
                rebuildTimer += Time.deltaTime;
            }
            else if(brickState != BrickState.Rebuilding)
            {
                //Timer is Up. Start to Rebuild
                OnInitRebuild(BrickStackRebuildTime);
                Invoke("RestartBrickAnimation", BrickStackRebuildTime + 0.1f);
                brickState = BrickState.Rebuilding;
            }
        }
    }

    /// <summary>
    /// Reads base layer 0. Once the animator sits in a target state, the bool that leads there is
    /// cleared.
    /// </summary>
    private void ResetAnimatorFlags()
    {
        currentAnimatorStateNameHash = brickAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
        if (currentAnimatorStateNameHash == BrickIdleState)
        {
            brickAnimator.SetBool("Reset", false);
            return;
        }
        if (currentAnimatorStateNameHash == BrickBalanceState || 
            currentAnimatorStateNameHash == BrickBalanceStartState)
        {
            brickAnimator.SetBool("GoToPlayWithBricksBalance", false);
            return;
        }
        if (currentAnimatorStateNameHash == BrickStackState)
        {
            brickAnimator.SetBool("GoToPlayWithBricksStack", false);
            return;
        }
    }

    /// <summary>
    /// Runs StartCryDelay after the first blast. It sends every brick to physics, including ones
    /// the blast missed.
    /// </summary>
    private void LetHimCry()
    {
        ToyController.StartBothering();
        for (int index = 0; index < Bricks.Length; index++)
        {
            Bricks[index].SendMessage("GoPhysical");
        }
    }

    public void Kill()
    {
        foreach (GameObject brick in Bricks)
        {
            Destroy(brick);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// A marker sphere, raised by the upwards modifier, grows from 0.1 to explosionRadius scale
    /// over 0.1 s. It loses its collider so it cannot push the bricks, and it is destroyed after 3
    /// seconds.
    /// </summary>
    void VisualizeExplosion(Vector3 explosionPoint, float explosionRadius, float explosionUpwardsModifier = 0)
    {
        GameObject explosion = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        explosion.transform.position = explosionPoint + new Vector3(0f, explosionUpwardsModifier, 0f);
        explosion.transform.localScale = Vector3.one * 0.1f;
        if (AlphaRedMaterial != null)
        {
            explosion.renderer.material = AlphaRedMaterial;
        }
        TweenScale.Begin(explosion, 0.1f, Vector3.one * explosionRadius);
        if (explosion.collider != null)
        {
            Destroy(explosion.collider);
        }
        Destroy(explosion, 3);
    }

}
