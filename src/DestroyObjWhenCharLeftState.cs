/*
 * Destroys its own GameObject once the shared animator's layer 0 leaves, or starts leaving, the
 * state given to SetState. The check runs every FixedUpdate.
 */
using UnityEngine;

public class DestroyObjWhenCharLeftState : MonoBehaviour {

	private int stateHashToStayAlive;
	
	public void SetState( int stateHash) {
		stateHashToStayAlive = stateHash;
	}
	
	void FixedUpdate()
	{
		// A transition towards any other state destroys the object at once.
		if(AnimatorController.Instance.IsInTransition(0) && AnimatorController.Instance.GetNextAnimationStateNameHash(0) != stateHashToStayAlive)
		{
			Object.Destroy (this.gameObject);
			return;
		}
		
		if(!AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(stateHashToStayAlive, 0))
		{
			Object.Destroy (this.gameObject);
			return;
		}
	}
}
