/*
 * Each frame after animation, moves this object to the frog body end bone.
 */
using UnityEngine;

public class BonusBoostIndicator : MonoBehaviour {
		
	void LateUpdate () {
		gameObject.transform.position = FrogIk.Instance.IkBodyparts.Body.EndBone.transform.position;
	}
}
