/*
 * Owns the one on-screen hedgehog and swaps it between a rolling ball prefab and a standing
 * prefab, keeping ActiveHedgehog and the matching animation controller in step. The prefabs load
 * only when LaunchController raises InitAwake, so spawning needs that event first. ShowHedgehog
 * spawns a ball that rolls in and calls back InstanceHedgehog to become standing. HideHedgehog and
 * the roll methods send the hedgehog out again. The soccer methods pass moves to the standing
 * controller; the edge jump tweens the ball along a three-point path, then StopRolling swaps it
 * back.
 */
using UnityEngine;
using System;
using System.Collections;

public class HedgehogController : MonoBehaviour 
{
    public enum HedgehogState
    {
        Tutorial,
        Customization
    }
	
	public enum StandingHedgehogVisualState
	{
		Normal,
		Goalkeeper
	}

    public enum HedgehogAnimationState
    {
        Standing,
        Ball
    }
    #region Public members

    public static HedgehogController Instance = null;
    #endregion

    #region Private members
    private GameObject hedgehogStandingNormal;
	private GameObject hedgehogStandingGoalkeeper;
    private GameObject hedgehogBall;
    /// <summary>
    /// The single spawned hedgehog; every spawn destroys the previous object before assigning the
    /// new one here.
    /// </summary>
    public GameObject ActiveHedgehog;
    private HedgehogBallAnimationController ballAnimationController;
    private HedgehogStandingAnimationController standingAnimationController;

    /// <summary>
    /// Blocks a second ShowHedgehog and makes HideHedgehog do nothing while false. It is cleared
    /// when the hedgehog is sent out and set again by each InstanceHedgehog.
    /// </summary>
    private bool hedgehogActive;
    
    public string AudioHedgehogRollIn;
    public string AudioHedgehogRollOut;

    public delegate void HedgehogIdleStateReaced();
    public static event HedgehogIdleStateReaced OnIdleStateReached;

    /// <summary>
    /// Layer applied to every spawned hierarchy; SetLayer affects only later spawns.
    /// </summary>
    private string layerName = "Frog";
	
    /// <summary>
    /// Picks the standing prefab in InstanceHedgehog; changing it leaves a hedgehog that is already
    /// standing as it is.
    /// </summary>
    private StandingHedgehogVisualState currentStandingHedgehogVisualState = StandingHedgehogVisualState.Normal;
	public HedgehogState currentHedgehogState;
    public HedgehogAnimationState currentHedgehogAnimationState;
    #endregion

    #region Unity's Methods

    void Awake()
    {
        Instance = this;
        // Prefab loading waits for LaunchController's InitAwake event; OnDestroy unsubscribes so
        // the handler is not left on the static event.
        LaunchController.InitAwake += InitAwake;
    }

    void OnDestroy()
    {
        LaunchController.InitAwake -= InitAwake;
    }

    void InitAwake()
    {
        hedgehogBall = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Character, "Hedgehog_Ball_Pref");
		hedgehogStandingNormal = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Character, "Hedgehog_Pref");
        hedgehogStandingGoalkeeper = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Character, "Hedgehog_Goalkeeper_Pref");
		
		currentHedgehogState = HedgehogState.Customization;
        currentHedgehogAnimationState = HedgehogAnimationState.Ball;
		
		
		Instance = this;
    }

    #endregion
	
	#region Hedgehog visuall state methods
	
	/// <summary>
	/// Use this to get the current active hedgehog mesh prefab for the standing hedgehog.
	/// </summary>
	/// <returns>The current standing hedgeh visual state prefab.</returns>
	private GameObject GetCurrentStandingHedgeVisualStatePrefab()
	{
		switch (currentStandingHedgehogVisualState)
		{
		case StandingHedgehogVisualState.Normal: 
			return hedgehogStandingNormal;
		case StandingHedgehogVisualState.Goalkeeper:
			return hedgehogStandingGoalkeeper;
		// Any value outside the enum falls back to the normal prefab.
		default:
			return hedgehogStandingNormal;
		}
	}

    public StandingHedgehogVisualState GetCurrentStandingHedgehogVisualState()
    {
        return currentStandingHedgehogVisualState;
    }

	/// <summary>
	/// Sets the standing hedgehog visual state.
	/// </summary>
	/// <param name="newState">New state.</param>
	public void SetStandingHedgehogVisualState(StandingHedgehogVisualState newState)
	{
		//check if current state is same as new state
		if(newState == currentStandingHedgehogVisualState)
			return;
		
		//set currentState
		currentStandingHedgehogVisualState = newState;
	}
	
	#endregion

    #region Public Methods

    /// <summary>
    /// Shows the hedgehog. The hedgehog will Roll in the scene in ball mode, and will be changed to a standing pose.
    /// </summary>
    /// <param name="fromXPosition">World space position on the x ach from where the hedgehog should jump in the scene.</param>
    /// <param name="toXPosition">World space position on the x ach to where the hedgehog should jump in the scene.</param>
    /// <param name="hedgehogState"></param>
    public void ShowHedgehog(float fromXPosition, float toXPosition, HedgehogState hedgehogState = HedgehogState.Customization)
    {
        if (hedgehogActive)
        {
            return;
        }

        Destroy(ActiveHedgehog);

        // The ball starts at fromXPosition but keeps the prefab's own y, z and rotation.
        ActiveHedgehog = Instantiate(hedgehogBall, new Vector3(fromXPosition, hedgehogBall.transform.position.y, hedgehogBall.transform.position.z), hedgehogBall.transform.rotation) as GameObject;
        Helpers.ChangeLayerInHirarchie(ref ActiveHedgehog, layerName);
        ballAnimationController = ActiveHedgehog.GetComponent<HedgehogBallAnimationController>();
        // On arrival, the ball calls InstanceHedgehog(Standing) and then PlayIntroductionAnimation
        // on this controller.
        ballAnimationController.PlayRollIntoSceneSequence(toXPosition, true);

        currentHedgehogState = hedgehogState;
        currentHedgehogAnimationState = HedgehogAnimationState.Ball;
        
        hedgehogActive = true;
        
        SoundController.Instance.PlayOneShot(AudioHedgehogRollIn, SoundController.SoundLayer.Fx);
    }

    /// <summary>
    /// Hides the hedgehog. When the animation is in standing state, please specify the direction in which the hedgehog should roll.
    /// The standing animation doesn't have a 'jump' play animation. The direction is 'right' by default.
    /// </summary>
    /// <param name="rollDirection">The direction in which the mini hedgehog should roll while jumping.</param>
    public void HideHedgehog(Enums.Direction rollDirection = Enums.Direction.Right)
    {
        if (hedgehogActive == false)
        {
            return;
        }

        if (ActiveHedgehog == null)
        {
            return;
        }

        // A ball rolls off and is destroyed after 2 s. This path returns before the roll-out
        // sound, so only a standing hedgehog plays it.
        if (currentHedgehogAnimationState == HedgehogAnimationState.Ball)
        {
            ballAnimationController.RollOutAndDestroy(rollDirection, 2.0f);
            hedgehogActive = false;
            return;
        }

        standingAnimationController.PlayRollOutOfSceneSequence(rollDirection);
        hedgehogActive = false;

        SoundController.Instance.PlayOneShot(AudioHedgehogRollOut, SoundController.SoundLayer.Fx);
    }

    /// <summary>
    /// This call is only allowed if the animation is in state standing
    /// </summary>
    public void PlayIntroductionAnimation()
    {
        // Relies on standingAnimationController from an earlier standing spawn, with no null
        // check.
        standingAnimationController.PlayIntroductionAnimation();
    }

    /// <summary>
    /// This call is only allowed when the animation is in state standing!
    /// </summary>
    /// <param name="direction"></param>
    public void PlayPresentAnimation(Enums.Direction direction)
    {
        if (standingAnimationController != null)
        {
            standingAnimationController.PlayPresentAnimation(direction);
        }
    }


    public void InstantPlayRollWhileNotMoving(float timeToRoll, Enums.Direction direction)
    {
        standingAnimationController.InstantRollWhileNotMoving(timeToRoll, direction);
        SoundController.Instance.PlayOneShot(AudioHedgehogRollIn, SoundController.SoundLayer.Fx);
    }

    public void RollWhileNotMoving(float timeToRoll)
    {
        ballAnimationController.RollWhileNotMoving(timeToRoll);
    }

    public void RollOutAndDestroy(Enums.Direction direction, float timeToLive)
    {
        ballAnimationController.RollOutAndDestroy(direction, timeToLive);
        hedgehogActive = false;
    }
	
	/// <summary>
	/// Change hedgehog state (BALL|CHARACTER)
	/// </summary>
	/// <param name="state"></param>
	/// <param name="position"></param>
	public void InstanceHedgehog(HedgehogAnimationState state, Vector3 position)
	{
		// Unity defers Destroy to the end of the frame, so a ball calling this from its own
		// coroutine finishes that pass intact.
		Destroy(ActiveHedgehog);

		//ball
		if (state == HedgehogAnimationState.Ball)
		{
			ActiveHedgehog = Instantiate(hedgehogBall, position, hedgehogBall.transform.rotation) as GameObject;
			Helpers.ChangeLayerInHirarchie(ref ActiveHedgehog, layerName);
			ballAnimationController = ActiveHedgehog.GetComponent<HedgehogBallAnimationController>();
            currentHedgehogAnimationState = HedgehogAnimationState.Ball;
		}
		
		//normal
		if (state == HedgehogAnimationState.Standing)
		{
			// Standing spawns follow the current visual state; ball spawns always use the single
			// ball prefab.
			GameObject goToSpawn = GetCurrentStandingHedgeVisualStatePrefab();

			ActiveHedgehog = Instantiate(goToSpawn, position, goToSpawn.transform.rotation) as GameObject;
			Helpers.ChangeLayerInHirarchie(ref ActiveHedgehog, layerName);
			standingAnimationController = ActiveHedgehog.GetComponent<HedgehogStandingAnimationController>();
            currentHedgehogAnimationState = HedgehogAnimationState.Standing;
		}

        // Set for both states, so a later ShowHedgehog is blocked until the hedgehog is hidden or
        // rolled out.
        hedgehogActive = true;
	}

    public void RotateHedgehogBall(int degree, Space relationSpace)
    {
        if (ballAnimationController != null)
        {
            // Rotates about Y only, in the given space; it does nothing before a ball has been
            // spawned.
            ballAnimationController.gameObject.transform.Rotate(new Vector3(0,degree,0), relationSpace);
        }
    }

    public void SetLayer(string layerName)
    {
        this.layerName = layerName;
    }

    public void SoccerRollToEdge(float xPos)
    {
        if ( standingAnimationController != null )
        {
            standingAnimationController.RollToPoint(xPos);
        }
    }

    public void SoccerJumpToEdge(Enums.Direction direction, float xPos, float yPos)
    {
        if ( standingAnimationController != null )
        {
            // Total seconds from this call until the ball lands at the far end of the jump path.
            float timeForWholeSequence = 1.35f;

            standingAnimationController.RollWhileNotMoving(-1, direction);

            // DateTime.Now records wall-clock time, so the tween gets only what remains of the
            // 1.35 s.
            StartCoroutine(WaitForRollingBallToJumpTo(DateTime.Now, timeForWholeSequence, direction, xPos, yPos));
        }
    }

    /// <summary>
    /// Polls each frame until a ball Instance exists, then builds the path once, starts the tween
    /// and exits.
    /// </summary>
    IEnumerator WaitForRollingBallToJumpTo(DateTime startTime, float timeForWholeSequence, Enums.Direction direction, float xPos, float yPos)
    {
        while (true)
        {
            if (HedgehogBallAnimationController.Instance == null)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            // The three points are the ball's start, the given target (using the keeper's default
            // z when a soccer controller exists), and an end point beyond it.
            var path = new Vector3[3];
            path[0] = HedgehogBallAnimationController.Instance.transform.position;
            path[1] = path[0];
            path[1].x = xPos;
            path[1].y = yPos;
            if (MiniGameSoccerController.Instance != null)
            {
                path[1].z = MiniGameSoccerController.Instance.KeeperDefaultPos.z;
            }

            var dist = Mathf.Abs(path[0].x - path[1].x);
            var offset = Vector3.zero;
            // The end lies twice the x distance from the start, in the given direction. For
            // example, a start at x 0, xPos 1 and Right give path x values 0, 1, 2.
            offset.x = direction == Enums.Direction.Left ? -2 * dist : 2 * dist;
            path[2] = path[0] + offset;
            if (MiniGameSoccerController.Instance != null)
            {
                path[2].y = MiniGameSoccerController.Instance.KeeperDefaultPos.y;
            }

            var timePassedToGetHere = DateTime.Now.Subtract(startTime);
            // For example, a ball that appears 0.1 s after the call gets a 1.25 s tween.
            var movementTime = timeForWholeSequence - (float)timePassedToGetHere.TotalSeconds;
            InitEdgeJump(path, movementTime);
            break;
        }
    }

    public void SoccerJumpStep(Enums.Direction direction)
    {
        if ( standingAnimationController != null )
        {
            standingAnimationController.JumpStep(direction);
        }
    }

    public void SoccerJumpUp()
    {
        if ( standingAnimationController != null )
        {
            standingAnimationController.JumpUp();
        }
    }

    public void SoccerGetBackToCenter()
    {
        if ( standingAnimationController != null )
        {
            var xPos = standingAnimationController.transform.position.x;

            // Under 0.1 from center counts as arrived. At 0.85 or more the hedgehog rolls back,
            // and in between it takes one jump step toward center: x 0.5 steps Left, x -0.5 steps
            // Right.
            if (Mathf.Abs(xPos) < 0.1f)
            {
                if (MiniGameSoccerController.Instance != null)
                {
                    MiniGameSoccerController.Instance.OnGoalkeeperMovingBackToStart();
                }
                return;
            }
            else if (Mathf.Abs(xPos) >= 0.85f)
            {
                standingAnimationController.RollToPoint(0f);
            }
            else
            {
                SoccerJumpStep(xPos > 0f ? Enums.Direction.Left : Enums.Direction.Right);
            }
        }

        // Reached after a roll or jump step, and also when no standing controller exists; the
        // arrived case notifies above and returns.
        if (MiniGameSoccerController.Instance != null)
        {
            MiniGameSoccerController.Instance.OnGoalkeeperMovingBackToStart();
        }
    }
    
    public void InitEdgeJump(Vector3[] path, float movementTime)
    {
        // Moves the ball through the path at constant speed over movementTime, then calls
        // StopRolling on this controller's object.
        iTween.MoveTo(HedgehogBallAnimationController.Instance.gameObject, iTween.Hash("path", path, "easetype", iTween.EaseType.linear, "time", movementTime, "oncomplete", "StopRolling", "oncompletetarget", gameObject));
    }

    public void SoccerFrontalHeader()
    {
        if ( standingAnimationController != null )
        {
            standingAnimationController.SoccerFrontalHeader();
        }
    }

    public void StopRolling()
    {
        // Swaps the ball back to the standing hedgehog without the introduction animation.
        HedgehogBallAnimationController.Instance.StopAndSwapMeshNow(false);
    }
    #endregion

    #region Event Invokation

    public void InvokeIdleStateReaced()
    {
        // The event is null when nothing is subscribed, so the check avoids invoking it empty.
        if (OnIdleStateReached != null)
        {
            OnIdleStateReached();
        }
    }

    #endregion
}
