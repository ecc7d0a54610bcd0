/*
 * Test passes when an object whose name contains WormGood enters this trigger.
 */
using UnityEngine;

public class IntegrationTestWhackAWormCollider : MonoBehaviour {

	void OnTriggerEnter(Collider theCollider)
	{
		if(theCollider.gameObject.name.Contains("WormGood"))
		{
			IntegrationTest.Pass(gameObject);
		}
	}
}
