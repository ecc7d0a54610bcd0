/*
 * Drives one wall hedgehog's Animator. Awake picks a random scale between MinCharSize and
 * MaxCharSize and sets DoPlaySoccer 0.25 to 0.5 seconds later. Each OnPlayerShoot event schedules
 * a jump after a random delay. The jump records the current pose and fires StartJumpUp, and a
 * coroutine then waits for the jump-up state and matches the root back to that pose.
 */
using UnityEngine;
using System.Collections;

public class MiniGameSoccerHedgehogWallPlayer : MonoBehaviour
{
	public readonly static int SoccerJumpUpState = Animator.StringToHash ("Soccer.Hedgehog_Jump_Up");
  
	
	private Animator animator = null;

	private Vector3 jumpStartPoint;
	private Quaternion jumpStartRotation;
    
	public float MinCharSize = 0.7f;
	public float MaxCharSize = 1.2f;
    
    public float MinJumpDelay = 0.1f;
    public float MaxJumpDeley = 0.25f;


	void OnEnable ()
	{
		MiniGameSoccerController.OnPlayerShoot += this.OnPlayerShot;
	}

	void OnDisable ()
	{
        MiniGameSoccerController.OnPlayerShoot -= this.OnPlayerShot;
	}
	
	void Awake ()
	{
		this.animator = this.GetComponent<Animator> ();
		
		gameObject.transform.localScale = Vector3.one * Random.Range(MinCharSize,MaxCharSize);
		
		Invoke("SetSoccer",Random.Range(0.25f,0.5f));
	}
	
	
	private void OnPlayerShot ()
	{
        Invoke("Jump",Random.Range(MinJumpDelay,MaxJumpDeley));
	}
	
	private void OnLeaveFiled()
	{
		
	}
	
	private void SetSoccer()
	{
		this.animator.SetBool ("DoPlaySoccer", true);
	}
	
	
	private void Jump ()
	{
		this.jumpStartPoint = transform.position;
		this.jumpStartRotation = transform.rotation;
		this.animator.SetTrigger ("StartJumpUp");
		
		this.StartCoroutine (this.WaitForStateToApplyMatchTarget ());
	}
	
	/// <summary>
	/// Polls layer 0 at the end of each frame until the jump-up state is current. MatchTarget then
	/// uses weight 1 for position and 0 for rotation, applied between 60% and 95% of the clip.
	/// </summary>
	private IEnumerator WaitForStateToApplyMatchTarget ()
	{
		while (true)
		{
			if (this.animator.GetCurrentAnimatorStateInfo (0).nameHash == SoccerJumpUpState)
			{
				this.animator.MatchTarget (this.jumpStartPoint, this.jumpStartRotation, AvatarTarget.Root, new MatchTargetWeightMask (Vector3.one, 0), 0.6F, 0.95F);
				yield break;
			}
			
			yield return new WaitForEndOfFrame ();
		}
	}
}
