/*
 * Controls a wall hedgehog that switches between a standing form and a rolling ball form, each a
 * child object with its own Animator. In standing form it plays soccer idle and jumps after a
 * random delay on each OnPlayerShoot event, matching its root back to the pre-jump point.
 * RollToPoint plays the jump-to-go animation to its end if standing, swaps to the ball, turns it
 * toward the target, rolls along x until it gets there and swaps back to standing. OnLeaveField
 * rolls toward x = 10 and destroys the object five seconds after the call.
 */
using UnityEngine;
using System.Collections;


public class MiniGameSoccerHedgehogWallTransformer : MonoBehaviour
{
	#region member variables

	public GameObject HedgehogBallGameObject;
	public GameObject HedgehogStandingGameObject;


	private const float normalizedTimeOfJumpForFx = 0.8f;
	private const float speedForTranslation = 2f;

	private Animator ballAnimator;
	private Animator standingAnimator;

	public readonly static int SoccerJumpUpState = Animator.StringToHash("Soccer.Hedgehog_Jump_Up");
  	public readonly static int SoccerJumpGoToState = Animator.StringToHash("Soccer.Hedgehog_JumpToGo");
    public readonly static int IdleState = Animator.StringToHash("Base Layer.Hedgehog_idle");
	public readonly static int JumpToGoState = Animator.StringToHash("Base Layer.Hedgehog_JumpToGo");

	private Vector3 jumpStartPoint;
	private Quaternion jumpStartRotation;

	/// <summary>
	/// Starts false; ExecuteRollToPoint reads it to decide whether the jump-to-go animation must
	/// play before the swap to ball form.
	/// </summary>
	private bool isInStandingForm = false;
	/// <summary>
	/// Records which way the ball model faces, so RotateBallToRollToTarget turns it 180 degrees
	/// only when the roll direction changes.
	/// </summary>
	private bool ballIsRotatingLeft = true;

    /// <summary>
    /// Target x for the Roll context-menu command, limited to -5..5 in the Inspector.
    /// </summary>
    [Range(-5, 5)]
    public float RollTargetX;
    
    public GameObject FxToCoverMeshSwap;

	public float MinCharSize = 0.7f;
	public float MaxCharSize = 1.2f;
    
	public float MinJumpDelay = 0.1f;
	public float MaxJumpDeley = 0.25f;

    private bool isWaiting = false;

	#endregion


	#region unity callbacks

	void OnEnable()
	{
		MiniGameSoccerController.OnPlayerShoot += this.OnPlayerShot;
	}

	void OnDisable()
	{
		MiniGameSoccerController.OnPlayerShoot -= this.OnPlayerShot;
	}


	/// <summary>
	/// Activates exactly one of the two children; switching to standing also schedules SetSoccer
	/// 0.25 to 0.5 seconds later.
	/// </summary>
	void SwitchForm(bool isStanding)
	{
		this.isInStandingForm = isStanding;

		this.HedgehogStandingGameObject.SetActive(isStanding);
		this.HedgehogBallGameObject.SetActive(!isStanding);

		if (isStanding)
			this.Invoke("SetSoccer", Random.Range(0.25f, 0.5f));
	}

	// For debugging

	[ContextMenu ("Toggle State")]
	private void DebugToggleState()
	{
		this.SwitchForm(!this.isInStandingForm);
	}

	[ContextMenu ("Roll to set RollTargetX")]
	private void DebugRollThere()
	{
		this.RollToPoint(this.RollTargetX);
	}

	[ContextMenu("LeaveField")]
	private void DebugLeaveField()
	{
		this.OnLeaveField();
	}

    void Awake()
    {
        standingAnimator = HedgehogStandingGameObject.GetComponent<Animator>();
		this.ballAnimator = this.HedgehogBallGameObject.GetComponent<Animator> ();
        
		gameObject.transform.localScale = Vector3.one * Random.Range(MinCharSize,MaxCharSize);

	}

	/// <summary>
	/// Runs on each OnPlayerShoot event while enabled and delays the jump by a random MinJumpDelay
	/// to MaxJumpDeley seconds.
	/// </summary>
	private void OnPlayerShot()
	{
		this.Invoke("Jump", Random.Range(MinJumpDelay, MaxJumpDeley));
	}


	/// <summary>
	/// The five-second destroy timer starts now, so the object is removed at that time whether or
	/// not the roll has finished.
	/// </summary>
	void OnLeaveField()
	{
		this.RollToPoint(10f);
		this.DestroyYourself(5f);
	}

	#endregion

	public void RollToPoint(float xPos)
	{
		StartCoroutine(this.ExecuteRollToPoint(xPos));
	}


	private IEnumerator ExecuteRollToPoint(float xPos)
	{
        // Polls layer 0 each frame until the jump-to-go animation reaches normalizedTime 1, so the
        // mesh swap happens only after it ends.
        if (isInStandingForm)
        {
            this.standingAnimator.SetTrigger("StartJumpToGo");
            var createdFx = false;
            while (true)
            {
                if (this.IsInJumpToGoState())
                {
                    // Spawns the cover effect at most once, on the first jump-to-go frame past
                    // this threshold, and only if a prefab is assigned.
                    if (this.standingAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= -0.19999999f
                        && createdFx == false
                        && this.FxToCoverMeshSwap != null)
                    {
                        Instantiate(this.FxToCoverMeshSwap, transform.position, this.FxToCoverMeshSwap.transform.rotation);
                        createdFx = true;
                    }
                }
                    
                if (this.IsInJumpToGoState())
                {
                    if (this.standingAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        DebugController.Log("Reaced end of JumpGoTo-Animation!");
                        break;
                    }
                        
                }
                
                yield return new WaitForEndOfFrame();
            }
            
            // Also sets isInStandingForm to false, so later rolls skip the jump-to-go step.
            this.SwitchForm(false);
        }
        
        this.RotateBallToRollToTarget(xPos);
        // Computed once from the first frame's delta; for example, 2 × 0.02 s gives 0.04 units per
        // frame for the whole roll, whatever later frame times are.
        var speed = speedForTranslation * Time.deltaTime;
	    this.ballAnimator.speed = 1;
	    // The direction is chosen once. Going from x = 0 to xPos = -1, it moves left until x ≤ -1.
	    // If xPos equals the current x, it picks right and the loop exits at once.
	    var direction = xPos < transform.position.x ? Vector3.left : Vector3.right;
        var movingLeft = direction == Vector3.left;

	    while (true)
	    {
            if (movingLeft)
            {
                if (transform.position.x <= xPos) break;
            } else
            {
                if (transform.position.x >= xPos) break;
            }
            
            // Translate uses the object's local axes by default, so the step follows this object's
            // own rotation.
            gameObject.transform.Translate(direction * speed);
	        yield return new WaitForEndOfFrame();
	    }


        // A second cover effect hides the swap back to standing form.
        if (this.FxToCoverMeshSwap != null)
	        Instantiate(this.FxToCoverMeshSwap, transform.position, this.FxToCoverMeshSwap.transform.rotation);

        this.SwitchForm(true);
	}
    

    /// <summary>
    /// Turns the ball child 180 degrees only when the target lies on the side it is not facing. For
    /// example, if it faces left and the target is to the right, it rotates once and records false.
    /// </summary>
    private void RotateBallToRollToTarget(float xPos)
    {
        if(xPos < transform.position.x && ballIsRotatingLeft )
            return;
        if(xPos > transform.position.x && !ballIsRotatingLeft)
            return;

        if (xPos < transform.position.x)
        {
            HedgehogBallGameObject.transform.Rotate(0, 180, 0);
            ballIsRotatingLeft = true;
            return;
        }
        
        HedgehogBallGameObject.transform.Rotate(0, 180, 0);
        ballIsRotatingLeft = false;
    }

	public void DestroyYourself(float delay)
	{
	    Destroy(gameObject, delay);
	}
	#region private methods
	/// <summary>
	/// Runs after each return to standing: it restarts from idle, then sets DoPlaySoccer.
	/// </summary>
	private void SetSoccer()
	{
		this.standingAnimator.Play(IdleState);
		this.standingAnimator.SetBool ("DoPlaySoccer", true);
	}

	private void Jump()
	{
		this.jumpStartPoint = transform.position;
		this.jumpStartRotation = transform.rotation;
		this.standingAnimator.SetTrigger ("StartJumpUp");
		this.StartCoroutine (this.WaitForStateToApplyMatchTarget ());
	}
	
	/// <summary>
	/// Waits for the standing animator's jump-up state, then matches the root position to the
	/// pre-jump point between 60% and 95% of the clip, with rotation weight 0.
	/// </summary>
	private IEnumerator WaitForStateToApplyMatchTarget ()
	{
		while (true)
		{
			if (this.standingAnimator.GetCurrentAnimatorStateInfo (0).nameHash == SoccerJumpUpState)
			{
				this.standingAnimator.MatchTarget (this.jumpStartPoint, this.jumpStartRotation, AvatarTarget.Root, new MatchTargetWeightMask (Vector3.one, 0), 0.6F, 0.95F);
				yield break;
			}
			
			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Accepts either of two state hashes, one under the Soccer path and one under Base Layer.
	/// </summary>
	private bool IsInJumpToGoState()
	{
		return this.standingAnimator.GetCurrentAnimatorStateInfo(0).nameHash == SoccerJumpGoToState
		       ||
		       this.standingAnimator.GetCurrentAnimatorStateInfo(0).nameHash == JumpToGoState;
	}

	#endregion
}
