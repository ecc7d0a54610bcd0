/*
 * Moves the frog sideways to a target x position with a FixedUpdate state machine. CrawlToPoint or
 * CrawlToCenter store the target and lock mode, and InitMovement skips short distances and fires
 * the start trigger. Each physics step then moves StartCrawling to Crawling once the animator
 * reaches a crawl state, fires the end trigger within StopDistance, and returns to None on idle.
 * Awake sets the singleton, but FixedUpdate does nothing until LaunchController's InitAwake event
 * has fired; a separate coroutine plays a timed crawl for the tutorial.
 */
using UnityEngine;
using System.Collections;

public class Crawler : MonoBehaviour
{
	//singleton
	public static Crawler Instance;
	
	//config
	public float MinCrawlDistance = 0.5f;
	/// <summary>
	/// Distance to the target at which Crawling ends: the end trigger fires and iTween slides the
	/// frog the rest of the way.
	/// </summary>
	public float StopDistance = 0.1f;
	
	//debugging
	public bool _debug = false;
	/// <summary>
	/// When assigned, FixedUpdate writes the crawl state and current target distance into it every
	/// step.
	/// </summary>
	public GUIText GuiDebug = null;
	
	//internal vars
	private bool isInitialized = false;
	
	//movement-vars
	private Enums.Direction targetDirection;
	private float targetPositionX;
	/// <summary>
	/// On return to idle the frog is reactivated only if this is Unlocked; otherwise it stays
	/// locked after the sequence.
	/// </summary>
	private Enums.LockMode lockStateAfterSequence;
	
	//state
	private CrawlState crawlState = CrawlState.None;
	/// <summary>
	/// Set true when a crawl sequence starts and false when StopCrawling reaches idle; the tutorial
	/// sequence does not set it.
	/// </summary>
	public bool IsCrawling { get; set; }	

	private enum CrawlState
	{
		None,
		StartCrawling,
		Crawling,
		StopCrawling,
		/// <summary>
		/// Entered only when the end animation has no trigger hash; FixedUpdate has no case for
		/// Error, so once set the crawler stops advancing.
		/// </summary>
		Error
	}
	
	void Awake()
	{
		Instance = this;
		
		// Initialization is deferred to this event, and OnDestroy unsubscribes so the static event
		// does not keep calling a destroyed instance.
		LaunchController.InitAwake += OnInitAwake;
	}
	
	void OnDestroy()
	{
		LaunchController.InitAwake -= OnInitAwake;
	}
	
	private void OnInitAwake()
	{
		isInitialized = true;
	}

	/// <summary>
	/// Example: if the distance reported for the target is 0.4, it is at most MinCrawlDistance 0.5
	/// and InitMovement returns without crawling.
	/// </summary>
	public void CrawlToPoint(float point, Enums.LockMode lockStateAfterSequence = Enums.LockMode.Unlocked)
	{
		this.lockStateAfterSequence = lockStateAfterSequence;
		this.targetPositionX = point;
		
		InitMovement();
	}

	/// <summary>
	/// Tutorial variant with no target position or state machine, only a timed start and end
	/// trigger pair run by the coroutine.
	/// </summary>
	public void CrawlAtPointInTutorial(Enums.Direction crawlDirection)
	{
		AnimationController.Instance.GotoIdle ();
		lockStateAfterSequence = Enums.LockMode.Unlocked;
		StartCoroutine (PlayCrawlAnimationSequenceInTutorial (crawlDirection));

	}
	
	private IEnumerator PlayCrawlAnimationSequenceInTutorial(Enums.Direction crawlDirection)
	{
		AnimationSettings crawlAnimationSettings;
		
		if (crawlDirection == Enums.Direction.Left)
				crawlAnimationSettings = AnimationController.Instance.GetAnimationSettings (Enums.AnimationType.CrawlLeftStart);
		else
				crawlAnimationSettings = AnimationController.Instance.GetAnimationSettings (Enums.AnimationType.CrawlRightStart);

		// Root motion is off while the crawl plays so the animation does not move the frog, and it
		// is restored after the end trigger.
		FrogIk.Instance.GetComponent<Animator> ().applyRootMotion = false;
		FrogIk.Instance.Animator.SetTrigger (crawlAnimationSettings.StartBoolHash);
		
		// show a little bit of the room at the beginning of the tutorial
		if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 4 && StageController.Instance.GetActualStageIndex() != 0)
		{
			
			// The menu camera animator is paused while the camera yaws to -40 degrees over 3 s and
			// back over 3 s, 6 s in total.
			MenuCamera.Instance.StopAnimator();
			
			iTween.RotateTo(Camera.main.gameObject, iTween.Hash("y", -40f, "easetype", iTween.EaseType.easeOutSine, "time", 3f));
			yield return new WaitForSeconds(3f);
			iTween.RotateTo(Camera.main.gameObject, iTween.Hash("y", 0f, "easetype", iTween.EaseType.easeInSine, "time", 3f));
			yield return new WaitForSeconds(3f);
			
			MenuCamera.Instance.ActivateAnimator();
		}
		else
		{
			// Same 6 seconds as the camera pan, so the crawl lasts equally long on either path.
			yield return new WaitForSeconds(6f);
		}
			
		if (crawlDirection == Enums.Direction.Left)
			crawlAnimationSettings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.CrawlLeftEnd);
		else
			crawlAnimationSettings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.CrawlRightEnd);;

		FrogIk.Instance.Animator.SetTrigger(crawlAnimationSettings.StartBoolHash);
		FrogIk.Instance.GetComponent<Animator> ().applyRootMotion = true;

	}
	
	public void CrawlToCenter(Enums.LockMode lockStateAfterSequence = Enums.LockMode.Unlocked)
	{
		CrawlToPoint(0f, lockStateAfterSequence);
	}
	
	private void InitMovement()
	{
		if (_debug) DebugController.Log("Crawler.InitMovement() - Checking crawl to " + this.targetPositionX);
		// Direction comes from comparing the frog's current x with the target, and distance is
		// then measured along that direction.
		float posX = FrogIk.Instance.transform.position.x;
		this.targetDirection = Walker.GetTargetDirection(posX, this.targetPositionX);
		float distanceToTarget = Walker.GetDistanceToTarget(this.targetDirection, this.targetPositionX);

		if (distanceToTarget <= this.MinCrawlDistance)
		{
			if (_debug) DebugController.Log("no need to move, already close enouth to the target point!");
			return;
		}
	
		StartCrawlSequence(this.targetDirection == Enums.Direction.Left
		                                                 ? 	Enums.AnimationType.CrawlLeftStart
		                                                 : 	Enums.AnimationType.CrawlRightStart);
			
		
		// crawlState stays None if StartCrawlSequence found no settings or trigger, so the frog is
		// neither marked as crawling nor locked.
		if (this.crawlState != CrawlState.None)
		{
			this.IsCrawling = true;
			
			AnimationController.Instance.LockFrog();
			if (_debug) DebugController.Log("Crawling initialized, starting now!");
		}
	}

	private void StartCrawlSequence(Enums.AnimationType crawlStartAnimation)
	{
		// The sit layer is disabled before the checks, so it stays disabled even when starting
		// fails.
		SitLayerController.Instance.DisableSitLayer();
		AnimationSettings animationSettings = AnimationController.Instance.GetAnimationSettings(crawlStartAnimation);

		if (animationSettings == null)
		{
			Debug.LogError("Unable to start crawling, because no AnimationSettings for " + crawlStartAnimation);
			return;
		}
		
		// A hash of 0 is treated as no trigger configured.
		if (animationSettings.StartBoolHash != 0)
		{
			FrogIk.Instance.Animator.SetTrigger(animationSettings.StartBoolHash);
			this.crawlState = CrawlState.StartCrawling;
		}
		else
		{
			Debug.LogError("Unable to start crawling, because no StartBool is set for Animation " + crawlStartAnimation);
			return;
		}
	}
	
	void FixedUpdate()
	{
		// Nothing runs, including the debug keys, until the init event has fired.
		if (!isInitialized) return;
		
		if (GuiDebug)
		{
			GuiDebug.text = "Crawlstate: " + crawlState.ToString() 
				+ "\nTargetDistance: " + (IsCrawling ? Walker.GetDistanceToTarget(targetDirection, targetPositionX) : 0f);
		}
		
		switch(this.crawlState)
		{
		case CrawlState.None:
			if (this._debug)
			{
				// Debug-only test inputs: left and right crawl to x=-1 and x=1, and down crawls to
				// the center, each only when not already crawling.
				if(Input.GetKeyDown(KeyCode.LeftArrow))
				{
					if (!this.IsCrawling)
					{
						this.CrawlToPoint(-1f, Enums.LockMode.Unlocked);
					}
				}
				else if(Input.GetKeyDown(KeyCode.RightArrow))
				{
					if (!this.IsCrawling)
					{
						this.CrawlToPoint(1f, Enums.LockMode.Unlocked);
					}
				}
				else if(Input.GetKeyDown(KeyCode.DownArrow))
				{
					if (!this.IsCrawling)
					{
						this.CrawlToCenter(Enums.LockMode.Unlocked);
					}
				}
			}
			break;
			
		case CrawlState.StartCrawling:
			// Distance checks begin only once animator layer 0 is in, or moving into, either crawl
			// state.
			if (AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.CrawlLeftState, 0)
			    || AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.CrawlRightState, 0))
			{
				this.crawlState = CrawlState.Crawling;
				if(_debug) DebugController.Log("StartCrawling-State ended, move to Crawling-State");
			}
			break;
			
		case CrawlState.Crawling:
			if (Walker.GetDistanceToTarget(targetDirection, targetPositionX) <= this.StopDistance)
			{
				// Tweens the frog onto the exact target x over 0.5 s, closing the gap of up to
				// StopDistance.
				iTween.MoveTo(FrogIk.Instance.gameObject,
				              iTween.Hash("x", this.targetPositionX
				            , "time", 0.5f));
				if(_debug) DebugController.Log("Reached StopDistance, stop Crawling now!");
			
				AnimationSettings animationSettings;
				
				if (this.targetDirection == Enums.Direction.Left)
					animationSettings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.CrawlLeftEnd);
				else
					animationSettings = AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.CrawlRightEnd);

				if (animationSettings == null)
				{
					Debug.LogError("Unable to stop crawling, because no AnimationSettings for crawl-Direction " + this.targetDirection);
					// The state is left unchanged, so the next step retries this branch and calls
					// MoveTo again.
					return;
				}
				
				if (animationSettings.StartBoolHash != 0)
				{
					FrogIk.Instance.Animator.SetTrigger(animationSettings.StartBoolHash);
					this.crawlState = CrawlState.StopCrawling;
				}
				else
				{
					Debug.LogError("Unable to stop crawling, because no StartBool is set for Animation " + animationSettings.Description);
					this.crawlState = CrawlState.Error;
					return;
				}
			}
			break;
			
		case CrawlState.StopCrawling:
			// The sequence ends only when the animator is back in idle, which is where IsCrawling
			// is cleared.
			if (AnimatorController.Instance.IsInIdleState())
			{
				if (_debug) DebugController.Log("StopCrawling detected!");
				
				this.crawlState = CrawlState.None;
				this.IsCrawling = false;
				
				if (this.lockStateAfterSequence == Enums.LockMode.Unlocked)
				{
					AnimationController.Instance.ReactivateFrog();
				}
			}
			break;
		}
	}
}
