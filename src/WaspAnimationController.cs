/*
 * Drives a wasp's Animator with bool flags that work as one-shot requests. StartWaspAttack sets
 * StartAttack, and each Update reads the base layer state and clears StartWaspFly or StartAttack
 * once the matching state is playing. SetWaspObject must run first; until then Update returns
 * early and StartWaspAttack has no Animator.
 */
using UnityEngine;

public class WaspAnimationController : MonoBehaviour
{
	static public readonly int WaspFlyState = Animator.StringToHash("Base Layer.Wasp_flying 0");
	static public readonly int WaspAttackState = Animator.StringToHash("Base Layer.Wasp_attack_01");
	
	GameObject wasp;
	Animator waspAvatar;
	
	
	AnimatorStateInfo currentBaseState;
		
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A null or destroyed wasp converts to false here.
		if(Wasp==false) return;	
		
		currentBaseState = waspAvatar.GetCurrentAnimatorStateInfo(0);
		
		CheckBehaviorAnimationFlags();
		
	}
	
	void CheckBehaviorAnimationFlags()
	{			
		if( currentBaseState.nameHash == WaspFlyState )
		{
			if(waspAvatar.GetBool("StartWaspFly"))
			{
				waspAvatar.SetBool("StartWaspFly", false);				
			}
		}
		
		
		if( currentBaseState.nameHash == WaspAttackState )
		{
			if(waspAvatar.GetBool("StartAttack"))
			{
				waspAvatar.SetBool("StartAttack", false);
			}
		}
		
		
	}
		
	
	//Behavior AI Animation Toggling				
	public void StartWaspAttack()
	{	
		waspAvatar.SetBool("StartAttack", true);
	}
	
	public void SetWaspObject(GameObject go)
	{		
		Wasp = go;
		waspAvatar = Wasp.GetComponent<Animator>() as Animator;
		
	}
	
	public GameObject Wasp
	{
		get { return wasp; }
		set { wasp = value; }
	}
	
}
