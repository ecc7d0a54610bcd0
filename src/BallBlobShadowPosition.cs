/*
 * Copies the followed object's world position onto this object every frame, and does nothing while
 * no object is assigned.
 */
using UnityEngine;

public class BallBlobShadowPosition : MonoBehaviour 
{
	public GameObject ObjectWhichToFollow;

	private void Update()
	{
		if (ObjectWhichToFollow)
		{
			gameObject.transform.position = new Vector3(ObjectWhichToFollow.transform.position.x, ObjectWhichToFollow.transform.position.y, ObjectWhichToFollow.transform.position.z);
		}
	}
}
