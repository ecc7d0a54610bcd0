/*
 * Drives the standing hedgehog's Animator through cached state and trigger hashes. Update raises
 * HedgehogController's idle event once each time idle is entered. The roll sequences fire
 * JumpToGo, then a coroutine polls layer 0 each frame. It spawns a cover effect at a set point in
 * the jump and, at the jump's end, swaps in the ball form through HedgehogController. It then
 * hands over the roll and usually destroys this object. The soccer jump steps move the object with
 * iTween, timed against the jump animation.
 */
using UnityEngine;
using System.Collections;

public class HedgehogStandingAnimationController : MonoBehaviour {

    /// <summary>
    /// Full "Layer.State" path hashes, compared against nameHash of layer 0 state info.
    /// </summary>
    public static readonly int IdleState = Animator.StringToHash("Base Layer.Hedgehog_idle");
    public static readonly int IntroductionState = Animator.StringToHash("Base Layer.Hedgehog_introduction");
    public static readonly int WavingState = Animator.StringToHash("Base Layer.Hedgehog_waving");
    public static readonly int JumpToGoState = Animator.StringToHash("Base Layer.Hedgehog_JumpToGo");
    public static readonly int SoccerIdleState = Animator.StringToHash("Soccer.Hedgehog_Idle_Goalkeeper");
    public static readonly int SoccerSideJumpRightState = Animator.StringToHash("Soccer.Hedgehog_Side_Jump_Right");
    public static readonly int SoccerSideJumpLeftState = Animator.StringToHash("Soccer.Hedgehog_Side_Jump_Left");
    public static readonly int SoccerJumpUpState = Animator.StringToHash("Soccer.Hedgehog_Jump_Up");
    public static readonly int SoccerFrontalHeaderState = Animator.StringToHash("Soccer.Hedgehog_Frontal_Header");
    public static readonly int SoccerJumpGoToState = Animator.StringToHash("Soccer.Hedgehog_JumpToGo");
    public static readonly int Presenting01LeftState = Animator.StringToHash("Base Layer.Hedgehog_present_01_left");
    public static readonly int Presenting02LeftState = Animator.StringToHash("Base Layer.Hedgehog_present_02_left");
    public static readonly int Presenting01RightState = Animator.StringToHash("Base Layer.Hedgehog_present_01_right");
    public static readonly int Presenting02RightState = Animator.StringToHash("Base Layer.Hedgehog_present_02_right");

    /// <summary>
    /// Hashes of Animator trigger parameters.
    /// </summary>
    public static readonly int StartIntroductionHash = Animator.StringToHash("StartIntroduction");
    public static readonly int StartWavingHash = Animator.StringToHash("StartWaving");
    public static readonly int StartJumpToGoHash = Animator.StringToHash("StartJumpToGo");

    public static HedgehogStandingAnimationController Instance;
    public GameObject FxToCoverMeshSwap;
    /// <summary>
    /// Compared after subtracting 1.0, so a value of 1.8 spawns the effect once normalizedTime
    /// reaches 0.8.
    /// </summary>
    public float NormalizedTimeOfJumpForFx;

    Vector3 mousePositionInWorld;
    Ray ray;
    RaycastHit hit;
    public LayerMask RayCastHedgehogLayer;

    public Animator Animator;
    /// <summary>
    /// The waiting coroutines spawn the cover effect only while this is false, so they create it at
    /// most once.
    /// </summary>
    bool createdFx;

    Enums.Direction directionToRollOut = Enums.Direction.Left;
    public float TimeToLifeOnRollOut = 3.0f;

    /// <summary>
    /// Latch that limits the idle event to once per entry into idle; cleared when a transition
    /// heads anywhere else.
    /// </summary>
    bool throwEventForIdleState;

    void Awake()
    {
        Instance = this;
        Animator = GetComponent<Animator>();
    }

    public void PlayIntroductionAnimation()
    {
        Animator.SetTrigger(StartIntroductionHash);
    }

    public void PlayWavingAnimation()
    {
        Animator.SetTrigger(StartWavingHash);
    }

    /// <summary>
    /// Checks layer 0 only, for both the base and soccer variants of JumpToGo.
    /// </summary>
    bool IsInJumpToGoState()
    {
        return Animator.GetCurrentAnimatorStateInfo(0).nameHash == JumpToGoState
            || Animator.GetCurrentAnimatorStateInfo(0).nameHash == SoccerJumpGoToState;
    }
	
	public bool IsInIdleState() {
        return Animator.GetCurrentAnimatorStateInfo(0).nameHash == IdleState || 
			Animator.GetCurrentAnimatorStateInfo(0).nameHash == SoccerIdleState;
	}

	/// <summary>
	/// During a transition the target state is checked, so the event fires as soon as a blend into
	/// idle starts. Tracing one cycle: a transition from idle to waving clears the latch, the
	/// transition back to idle fires once, and staying in idle fires nothing more. The else branch
	/// covers starting directly in idle.
	/// </summary>
	void Update () {
        if (Animator.IsInTransition(0))
        {
            if (Animator.GetNextAnimatorStateInfo(0).nameHash == IdleState
                || Animator.GetNextAnimatorStateInfo(0).nameHash == SoccerIdleState)
            {
                if (!throwEventForIdleState)
                {
                    HedgehogController.Instance.InvokeIdleStateReaced();
                    throwEventForIdleState = true;
                }
            }
            else
            {
                throwEventForIdleState = false;
            }
        }
        else if(IsInIdleState())
        {
            if (!throwEventForIdleState)
            {
                HedgehogController.Instance.InvokeIdleStateReaced();
                throwEventForIdleState = true;
            }
        }
	}

    /// <summary>
    /// Only Left and Right are accepted. The direction is stored in a field because the coroutine
    /// reads it when the jump ends.
    /// </summary>
    public void PlayRollOutOfSceneSequence(Enums.Direction direction)
    {
        if (direction != Enums.Direction.Left && direction != Enums.Direction.Right)
        {
            Debug.LogError("Invalid argument for direction, only 'left' and 'right' is allowed!");
            return;
        }
        directionToRollOut = direction;
        Animator.StopPlayback();
        if (Animator)
        {
            Animator.SetTrigger(StartJumpToGoHash);
        }

        StartCoroutine(WaitForEndOfJumpSwapAndRollOut());
    }

    public void PlayPresentAnimation(Enums.Direction direction)
    {
        if (direction != Enums.Direction.Left && direction != Enums.Direction.Right)
        {
            DebugController.LogWarning("Wrong using of PlayPresentAnimation(direction) - only left and right is allowed!");
            return;
        }

        // The trigger name is built from the enum text with a 50/50 suffix, for example
        // "StartPresentLeft01" or "StartPresentRight02".
        Animator.SetTrigger("StartPresent" + direction + (Random.value < 0.5f ? "01" : "02"));

    }


    /// <summary>
    /// The direction only sets the sign of the ball's rotation; the roll itself lasts timeToRoll.
    /// </summary>
    public void RollWhileNotMoving(float timeToRoll, Enums.Direction direction)
    {
        if (Animator)
        {
            Animator.StopPlayback();
        }

        if (Animator)
        {
            Animator.SetTrigger(StartJumpToGoHash);
        }
        StartCoroutine(WaitForEndOfJumpSwapAndRollWhileNotMoving(timeToRoll, direction));
    }

    /// <summary>
    /// The loop ends only once a JumpToGo state on layer 0 reaches normalizedTime 1.0.
    /// </summary>
    IEnumerator WaitForEndOfJumpSwapAndRollWhileNotMoving(float timeToRoll, Enums.Direction direction)
    {
        while (true)
        {
            if (IsInJumpToGoState())
            {
                if (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= NormalizedTimeOfJumpForFx - 1.0f)
                {
                    if (!createdFx)
                    {
                        if (FxToCoverMeshSwap != null)
                        {
                            Instantiate(FxToCoverMeshSwap, transform.position, FxToCoverMeshSwap.transform.rotation);
                            createdFx = true;
                        }
                    }
                }
            }
            if (IsInJumpToGoState())
            {
                if (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                {
                    break;
                }
            }

            // Polls once per frame.
            yield return new WaitForEndOfFrame();
        }
        // The ball is created at this position before this standing object is destroyed. A
        // timeToRoll of zero or less leaves the ball rotated but not rolling.
        SwapMesh();
        //roll in same direction
        HedgehogController.Instance.RotateHedgehogBall(direction == Enums.Direction.Right ? -180 : 180, Space.World);
        if (timeToRoll > 0.0f)
        {
            HedgehogController.Instance.RollWhileNotMoving(timeToRoll);
        }
        Destroy(gameObject);
    }

    IEnumerator WaitForEndOfJumpSwapAndRollOut()
    {
        while (true)
        {
            if (IsInJumpToGoState())
            {
                if (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= NormalizedTimeOfJumpForFx - 1.0f)
                {
                    if (!createdFx)
                    {
                        if (FxToCoverMeshSwap != null)
                        {
                            Instantiate(FxToCoverMeshSwap, transform.position, FxToCoverMeshSwap.transform.rotation);
                            createdFx = true;
                        }
                    }
                }
            }
            if (IsInJumpToGoState())
            {
                if (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                {
                    break;
                }
            }

            yield return new WaitForEndOfFrame();
        }
        SwapMesh();
        // Uses the direction stored by PlayRollOutOfSceneSequence.
        HedgehogController.Instance.RollOutAndDestroy(directionToRollOut, TimeToLifeOnRollOut);
        Destroy(gameObject);
    }

    /// <summary>
    /// The trigger is set, but the coroutine does not wait for it.
    /// </summary>
    public void InstantRollWhileNotMoving(float timeToRoll, Enums.Direction direction)
    {
        if (Animator)
        {
            Animator.StopPlayback();
        }

        if (Animator)
        {
            Animator.SetTrigger(StartJumpToGoHash);
        }

        StartCoroutine(InstantSwapAndRollWhileNotMoving(timeToRoll, direction));
    }

    /// <summary>
    /// There is no yield before the end, so the whole body runs inside the StartCoroutine call. The
    /// effect spawns unconditionally if assigned, and the swap and destroy happen in the same
    /// frame.
    /// </summary>
    IEnumerator InstantSwapAndRollWhileNotMoving(float timeToRoll, Enums.Direction direction)
    {
        if (FxToCoverMeshSwap != null)
        {
            Instantiate(FxToCoverMeshSwap, transform.position, FxToCoverMeshSwap.transform.rotation);
            createdFx = true;
        }

        SwapMesh();
        //roll in same direction
        HedgehogController.Instance.RotateHedgehogBall(direction == Enums.Direction.Right ? -180 : 180, Space.World);
        if (timeToRoll > 0.0f)
        {
            HedgehogController.Instance.RollWhileNotMoving(timeToRoll);
        }
        Destroy(gameObject);
        yield break;
    }

    /// <summary>
    /// Only creates the ball form; callers destroy this object themselves afterwards.
    /// </summary>
    void SwapMesh()
    {
        HedgehogController.Instance.InstanceHedgehog(HedgehogController.HedgehogAnimationState.Ball, transform.position);
    }

    [ContextMenu("PlayRollOutOfSceneSequence(Left)")]
    void RollOutLeft()
    {
        PlayRollOutOfSceneSequence(Enums.Direction.Left);
    }

    [ContextMenu("PlayRollOutOfSceneSequence(Right)")]
    void RollOutRight()
    {
        PlayRollOutOfSceneSequence(Enums.Direction.Right);
    }

    public void RollToPoint(float xPos)
    {
        if (Animator)
        {
            Animator.SetTrigger(StartJumpToGoHash);
        }
        StartCoroutine(WaitForEndOfJumpSwapAndRollToPoint(xPos));
    }

    /// <summary>
    /// After the swap, control passes to HedgehogBallAnimationController with the target x
    /// position.
    /// </summary>
    IEnumerator WaitForEndOfJumpSwapAndRollToPoint(float xPos)
    {
        while (true)
        {
            if (IsInJumpToGoState())
            {
                if (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= NormalizedTimeOfJumpForFx - 1.0f)
                {
                    if (!createdFx)
                    {
                        if (FxToCoverMeshSwap != null)
                        {
                            Instantiate(FxToCoverMeshSwap, transform.position, FxToCoverMeshSwap.transform.rotation);
                            createdFx = true;
                        }
                    }
                }
            }
            if (IsInJumpToGoState())
            {
                if (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                {
                    break;
                }
            }

            yield return new WaitForEndOfFrame();
        }
        SwapMesh();
        HedgehogBallAnimationController.Instance.PlayRollIntoSceneSequence(xPos);
    }

    public void JumpStep(Enums.Direction direction)
    {
        StartCoroutine(JumpStepWithScripedMotion(direction));
    }

    /// <summary>
    /// Worked timing: movement starts at normalizedTime 0.15 and lasts (0.65 - 0.15) * 1.0 = 0.5 s.
    /// A Left step moves along local +x and a Right step along local -x, by 0.55 units.
    /// </summary>
    IEnumerator JumpStepWithScripedMotion(Enums.Direction direction)
    {
        float nJumpStart = 0.15f; // Beginning of Jump (Animator timing as Normalized Time from "Soccer.Hedgehog_Side_Jump_Right")
        float nJumpEnd = 0.65f;
        float animationLenght = 1.0f; // Animation takes 1 second
        int stateNameHash = 0;
        Vector3 jumpPos;
        Vector3 dir;

        dir = direction == Enums.Direction.Left ? Vector3.right : Vector3.left;
        jumpPos = transform.position + (transform.TransformDirection(dir)) * 0.55f;
        // When a soccer controller exists, depth is pinned to the keeper's default z so repeated
        // steps stay on the goal line.
        if (MiniGameSoccerController.Instance != null)
        {
            jumpPos.z = MiniGameSoccerController.Instance.KeeperDefaultPos.z;
        }
        
        switch (direction)
        {
            case Enums.Direction.Left:
                stateNameHash = SoccerSideJumpLeftState;
                Animator.SetTrigger("StartJumpLeft");
                break;
            case Enums.Direction.Right:
                stateNameHash = SoccerSideJumpRightState;
                Animator.SetTrigger("StartJumpRight");
                break;
        }

        while(true)
        {
            if ((Animator.IsInTransition(0) && Animator.GetNextAnimatorStateInfo(0).nameHash == stateNameHash) ||
                (Animator.GetCurrentAnimatorStateInfo(0).nameHash == stateNameHash))
            {
                // While blending, the next state's time is used because the current state is still
                // the previous one.
                float nTime = (Animator.IsInTransition(0) ? Animator.GetNextAnimatorStateInfo(0).normalizedTime : Animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                if (nTime >= nJumpStart)
                {
                    // Jump as long as the animation is visible:
                    float jumpTime = (nJumpEnd - nJumpStart) * animationLenght;
                    iTween.MoveTo(gameObject, iTween.Hash("position", jumpPos, "easetype", iTween.EaseType.easeInBack, "time", jumpTime));
                    yield break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// With useMatchTarget false, it only fires the trigger. Otherwise it waits until the jump
    /// state is current, then asks the Animator once to bring the root to a point 0.45 units to the
    /// side. The position has full weight and the rotation has none.
    /// </summary>
    IEnumerator JumpStepWithMatchTarget(Enums.Direction direction, bool useMatchTarget)
    {
        int stateHash = -1;
        float jumpDistance;
        Vector3 dir;

        jumpDistance = 0.45f;
        dir = direction == Enums.Direction.Left ? Vector3.right : Vector3.left;
        Vector3 matchPos = transform.position + (transform.TransformDirection(dir)) * jumpDistance;
        switch(direction)
        {
            case Enums.Direction.Left:
                Animator.SetTrigger("StartJumpLeft");
                stateHash = SoccerSideJumpLeftState;
                break;
            case Enums.Direction.Right:
                Animator.SetTrigger("StartJumpRight");
                stateHash = SoccerSideJumpRightState;
                break;
        }

        if (!useMatchTarget)
        {
            yield break;
        }

        while (true)
        {
            if (Animator.GetCurrentAnimatorStateInfo(0).nameHash == stateHash)
            {
                Animator.MatchTarget(matchPos,
                                gameObject.transform.rotation,
                                AvatarTarget.Root,
                                new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 1.0f), 0.0f),
                                0.6f, // = 60% of animation
                                0.95f // = 95% of animation
                                );
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    
	public void JumpUp ()
	{
		Animator.SetTrigger("StartJumpUp");
	}

	public void SoccerFrontalHeader ()
	{
		Animator.SetTrigger("StartFrontalHeader");
	}
}
