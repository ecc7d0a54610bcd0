/*
 * Sends requests to a good worm's Animator as bool flags that act as one-shot triggers. Each Start
 * method sets one flag, and each Update reads the base layer state and clears a flag once the
 * animator is in its matching state, so a request stays pending until that state is reached.
 * Unlike WormBad1AnimationController, StartWormIdle here leaves the hit flags alone.
 */
using UnityEngine;

public class WormGood1AnimationController : MonoBehaviour
{
	/// <summary>
	/// These are hashes of full state paths, which must match the Animator controller's states
	/// exactly to be recognised.
	/// </summary>
	static public readonly int WormIdleState = Animator.StringToHash("Base Layer.Worm_idle_animation");
	static public readonly int WormComeOutSmile = Animator.StringToHash("Base Layer.Worm_come_out_smile");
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
		
		if( currentBaseState.nameHash == WormComeOutSmile )
		{
			if(wormAvatar.GetBool("StartOutSmile"))
			{
				wormAvatar.SetBool("StartOutSmile", false);
			}
		}
		
		if( currentBaseState.nameHash == WormComeOutSmile )
		{
			if(wormAvatar.GetBool("StartOutSmile"))
			{
				wormAvatar.SetBool("StartOutSmile", false);
			}
		}
		
		
		if( currentBaseState.nameHash == WormHit )
		{
			if(wormAvatar.GetBool("StartHit1"))
			{
				wormAvatar.SetBool("StartHit1", false);				
			}
		}
		
		if( currentBaseState.nameHash == WormHit1 )
		{
			if(wormAvatar.GetBool("StartHit2"))
			{
				wormAvatar.SetBool("StartHit2", false);				
			}
		}
		
		// WormHit2 is the Worm_hit_03 state and clears StartHit3, so after StartWormHit3 the flag
		// stays true until Worm_hit_03 plays.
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
	}
	
	public void StartWormComeOutSmile()
	{			
		wormAvatar.SetBool("StartOutSmile", true);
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
