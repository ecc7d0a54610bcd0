/*
 * Sends requests to a bad worm's Animator as bool flags that act as one-shot triggers. Each Start
 * method sets one flag, and each Update reads the base layer state and clears a flag once the
 * animator is in its matching state. StartWormIdle also cancels pending hit requests, and
 * StopWormIdle drops the idle request without waiting for the state.
 */
using UnityEngine;

public class WormBad1AnimationController : MonoBehaviour
{
	/// <summary>
	/// These are hashes of full state paths, compared against nameHash of layer 0, so they must
	/// match the state paths in the Animator controller exactly.
	/// </summary>
	static public readonly int WormIdleState = Animator.StringToHash("Base Layer.Worm_idle_animation");
	static public readonly int WormComeOutBad = Animator.StringToHash("Base Layer.Worm_come_out_bad");
	static public readonly int WormHit = Animator.StringToHash("Base Layer.Worm_hit");
	static public readonly int WormHit1 = Animator.StringToHash("Base Layer.Worm_hit_02");
	static public readonly int WormHit2 = Animator.StringToHash("Base Layer.Worm_hit_03");
	
	Animator wormAvatar;	
	AnimatorStateInfo currentBaseState;	
	
	void Awake()
	{
		// Requires an Animator on this same object.
		wormAvatar = gameObject.GetComponent<Animator>();
	}
	
	void Update ()
	{
		if (enabled)
		{				
			//Notify animator change
			currentBaseState = wormAvatar.GetCurrentAnimatorStateInfo(0);
			
			CheckBehaviorAnimationFlags();			
		}
	}
		
	
	
	void CheckBehaviorAnimationFlags()
	{			
		if( currentBaseState.nameHash == WormIdleState )
		{
			if(wormAvatar.GetBool("StartWormIdle"))
			{
				wormAvatar.SetBool("StartWormIdle", false);				
			}
		}
		
		if( currentBaseState.nameHash == WormComeOutBad )
		{
			if(wormAvatar.GetBool("StartOutBad"))
			{
				wormAvatar.SetBool("StartOutBad", false);
			}
		}		
		
		if( currentBaseState.nameHash == WormHit )
		{
			if(wormAvatar.GetBool("StartHit1"))
			{
				wormAvatar.SetBool("StartHit1", false);				
			}
		}
		
		// WormHit1 is the Worm_hit_02 state and clears StartHit2. For example, after StartWormHit2
		// the flag stays true until Worm_hit_02 plays, and the next Update then clears it.
		if( currentBaseState.nameHash == WormHit1 )
		{
			if(wormAvatar.GetBool("StartHit2"))
			{
				wormAvatar.SetBool("StartHit2", false);				
			}
		}
		
		if( currentBaseState.nameHash == WormHit2 )
		{
			if(wormAvatar.GetBool("StartHit3"))
			{
				wormAvatar.SetBool("StartHit3", false);				
			}
		}
		
	}
		
	
	//Behavior AI Animation Toggling		
	
	public void StartWormIdle()
	{			
		wormAvatar.SetBool("StartWormIdle", true);			
		wormAvatar.SetBool("StartHit1", false);
		wormAvatar.SetBool("StartHit2", false);
		wormAvatar.SetBool("StartHit3", false);
	}
	
	public void StopWormIdle()
	{			
		wormAvatar.SetBool("StartWormIdle", false);
					
	}
	
	public void StartWormComeOutBad()
	{			
		wormAvatar.SetBool("StartOutBad", true);
	}	
	
	
	public void StartWormHit1()
	{			
		wormAvatar.SetBool("StartHit1", true);
	}
	
	public void StartWormHit2()
	{			
		wormAvatar.SetBool("StartHit2", true);
	}
	
	public void StartWormHit3()
	{			
		wormAvatar.SetBool("StartHit3", true);
	}	
}
