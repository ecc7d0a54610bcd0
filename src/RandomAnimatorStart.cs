/*
 * On Awake, restarts the Animator's current layer-0 state at a random normalized time; does
 * nothing without an Animator.
 */
using UnityEngine;

public class RandomAnimatorStart : MonoBehaviour {

	private Animator animator;

	void Awake()
	{
		animator = GetComponent<Animator>();

		if(animator)
		{
			animator.Play(animator.GetCurrentAnimatorStateInfo(0).nameHash, 0 ,Random.Range(0f,1f));
		}
	}
}
