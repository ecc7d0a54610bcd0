/*
 * Drives the rolling ball form of the hedgehog. It turns the ball toward its goal, sets the
 * Animator's roll flag, and moves it each step with Translate unless root motion moves it. When
 * the ball reaches a target x, it spawns the cover effect, asks HedgehogController to spawn the
 * standing hedgehog there and destroys itself. The rollOut flag, set by the public roll methods,
 * ends a running roll-in loop. The static Instance lets HedgehogController find the current ball.
 */
using UnityEngine;
using System.Collections;

public class HedgehogBallAnimationController : MonoBehaviour
{
    #region Public members

    /// <summary>
    /// Set to the ball that wakes and cleared when a ball is destroyed; HedgehogController's soccer
    /// jump polls it until a ball exists, then tweens that ball.
    /// </summary>
    public static HedgehogBallAnimationController Instance;

    public Animator Animator;
    public GameObject FxToCoverMeshSwap;
    /// <summary>
    /// When true, the coroutines leave movement to the Animator's root motion and only check
    /// position; when false, they translate the transform themselves.
    /// </summary>
    public bool UseRootMotionForMovement;
    /// <summary>
    /// Once the ball is this close in x to the target, it is snapped onto the target. The snap also
    /// meets the stop check in the same loop pass, so the effect and the swap happen together.
    /// </summary>
    public float DistanceFromTargetToCreateFx = 0.1f;
    /// <summary>
    /// Speed in world units per second for self-driven movement. It is also halved to set
    /// Animator.speed, so 10 plays the roll animation at 5x.
    /// </summary>
    public float SpeedForTranslation = 10f;

    [HideInInspector]
    public static readonly int RollState = Animator.StringToHash("Base Layer.Hedgehog_Ball_Rolling");
    [HideInInspector]
    public static readonly int StandingState = Animator.StringToHash("Base Layer.Hedgehog_Ball_Standing");
    [HideInInspector]
    public static readonly int DoRollHash = Animator.StringToHash("DoRoll");
    #endregion

    #region Private members
    /// <summary>
    /// Read on each step to pick Vector3.left or Vector3.right; only Left and Right are handled.
    /// </summary>
    private Enums.Direction rollDirection;
    private bool createdFx;
    /// <summary>
    /// Once true, the roll-in loop ends on its next pass without swapping meshes.
    /// </summary>
    private bool rollOut;
    #endregion

    #region Unity's Methods

    void Awake()
    {
        Instance = this;
        Animator = GetComponent<Animator>();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Rolls the ball to the given x position and swaps it for the standing hedgehog there.
    /// </summary>
    /// <param name="targetXPos">World space x position where the ball stops.</param>
    /// <param name="playIntroductionAnimation">Play the introduction animation after the swap.</param>
    /// <param name="fast">Roll with double speed.</param>
    public void PlayRollIntoSceneSequence(float targetXPos, bool playIntroductionAnimation = true, bool fast = false)
    {
        if (transform.position.x < targetXPos)
        {
            rollDirection = Enums.Direction.Right;
        }
        else
        {
            rollDirection = Enums.Direction.Left;
        }

        if (rollDirection == Enums.Direction.Right)
        {
            // Rightward rolls turn the ball 180 degrees about Y; leftward rolls keep the prefab's
            // rotation.
            transform.Rotate(new Vector3(0, 180, 0));
        }

        if (Animator != null)
        {
            Animator.SetBool("DoRoll", true);
        }
        else
        {
            DebugController.LogWarning("No Animator!");
        }

        StartCoroutine(CheckPositionToStopAndSwapMeshes(targetXPos, playIntroductionAnimation, fast));
    }

    public void RollOutAndDestroy(Enums.Direction direction, float timeToLive)
    {
        rollOut = true;
        rollDirection = direction;

        if (direction != Enums.Direction.Left && direction != Enums.Direction.Right)
        {
            Debug.LogError("Invalid argument for direction, only 'left' and 'right' is allowed!");
            return;
        }

        if (direction == Enums.Direction.Right)
        {
            transform.Rotate(new Vector3(0, 180, 0));
        }

        if (Animator)
        {
            Animator.SetBool(DoRollHash, true);
        }
        else
        {
            DebugController.LogWarning("No Animator!");
        }

        // With root motion, the Animator moves the ball and no translation coroutine starts. In
        // either case, Kill destroys the ball after timeToLive seconds.
        if (!UseRootMotionForMovement)
        {
            StartCoroutine(TranslateToDirection());
        }

        Invoke("Kill", timeToLive);
    }

    public void RollWhileNotMoving(float timeToRoll)
    {
        rollOut = true;

        if (Animator)
        {
            Animator.SetBool(DoRollHash, true);
        }
        else
        {
            DebugController.LogWarning("No Animator!");
        }

        StartCoroutine("StopAndSwapMeshDelayed", timeToRoll);
    }

    public void StopAndSwapMeshDelayed(float delayInSeconds)
    {
        StartCoroutine(StopAndSwapMeshDelayed(delayInSeconds, true));
    }

    public void StopAndSwapMeshNow(bool playIntroductionAnimation = true)
    {
        StartCoroutine(StopAndSwapMeshDelayed(0f, playIntroductionAnimation));
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Runs once per physics step until the ball reaches or passes targetXPos, or until rollOut is
    /// set. Equal start and target positions pick Left, so the loop stops on its first pass.
    /// </summary>
    IEnumerator CheckPositionToStopAndSwapMeshes(float targetXPos, bool playIntroductionAnimation, bool fast = false)
    {
        while (!rollOut)
        {
            if (!UseRootMotionForMovement)
            {
                // After WaitForFixedUpdate, deltaTime is the fixed step: for example 10 * 0.02 =
                // 0.2 units per step, or 0.4 when fast.
                float speed = SpeedForTranslation * Time.deltaTime;
                if (fast)
                {
                    speed *= 2f;
                }
                Animator.speed = SpeedForTranslation / 2f;
                Vector3 direction = rollDirection == Enums.Direction.Left ? Vector3.left : Vector3.right;
                gameObject.transform.Translate(direction * speed, Space.World);
            }

            if (!createdFx)
            {
                if (Mathf.Abs(transform.position.x - targetXPos) < DistanceFromTargetToCreateFx)
                {
                    transform.position = new Vector3(targetXPos, transform.position.y, transform.position.z);
                    if (FxToCoverMeshSwap != null)
                    {
                        Instantiate(FxToCoverMeshSwap, transform.position, FxToCoverMeshSwap.transform.rotation);
                    }
                    createdFx = true;
                }
            }

            // Comparing by direction catches a step that jumps past the target. For example,
            // rolling left from 0.6 to 0.4 with target 0.5 snaps back to 0.5 before the swap.
            if (rollDirection == Enums.Direction.Left)
            {
                if (transform.position.x <= targetXPos)
                {
                    transform.position = new Vector3(targetXPos, transform.position.y, transform.position.z);
                    StopAndSwapMesh(playIntroductionAnimation);
                    // Unity defers Destroy to the end of the frame, so the object stays usable
                    // until the break.
                    Destroy(gameObject);
                    break;
                }
            }
            else if (transform.position.x >= targetXPos)
            {
                transform.position = new Vector3(targetXPos, transform.position.y, transform.position.z);
                StopAndSwapMesh(playIntroductionAnimation);
                Destroy(gameObject);
                break;
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Moves the ball once per frame with no exit; only Kill destroying the object ends it.
    /// </summary>
    IEnumerator TranslateToDirection()
    {
        while (true)
        {
            float speed = SpeedForTranslation * Time.deltaTime;
            Animator.speed = SpeedForTranslation / 2f;
            Vector3 direction = rollDirection == Enums.Direction.Left ? Vector3.left : Vector3.right;
            gameObject.transform.Translate(direction * speed, Space.World);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator StopAndSwapMeshDelayed(float delayInSeconds, bool playIntroductionAnimation)
    {
        // The cover effect appears 0.5 s before the swap: a delay of 2 spawns it at 1.5 s and
        // swaps at 2 s. A delay under 0.5 makes the first wait non-positive.
        yield return new WaitForSeconds(delayInSeconds - 0.5f);

        if (FxToCoverMeshSwap != null)
        {
            Instantiate(FxToCoverMeshSwap, transform.position, FxToCoverMeshSwap.transform.rotation);
        }

        yield return new WaitForSeconds(0.5f);
        StopAndSwapMesh(playIntroductionAnimation);
    }

    /// <summary>
    /// Clears the roll flag, then HedgehogController replaces the active hedgehog with a standing
    /// one at this spot and, if asked, plays its introduction.
    /// </summary>
    void StopAndSwapMesh(bool playIntroductionAnimation)
    {
        if (Animator != null)
        {
            Animator.SetBool(DoRollHash, false);
        }

        HedgehogController.Instance.InstanceHedgehog(HedgehogController.HedgehogAnimationState.Standing, transform.position);

        if (playIntroductionAnimation)
        {
            HedgehogController.Instance.PlayIntroductionAnimation();
        }
    }

    void Kill()
    {
        Destroy(gameObject);
    }

    [ContextMenu("PlayRollIntoSceneSequence(0.5f, true)")]
    void DebugPlayRollIntoSceneSequenceLeft()
    {
        PlayRollIntoSceneSequence(0.5f, true);
    }

    [ContextMenu("PlayRollIntoSceneSequence(-0.5f, true)")]
    void DebugPlayRollIntoSceneSequenceRight()
    {
        PlayRollIntoSceneSequence(-0.5f, true);
    }

    #endregion
}
