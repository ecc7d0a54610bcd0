/*
 * About once a second, destroys the object if it has no children left.
 */
using UnityEngine;

public class SuicideParent : MonoBehaviour
{
	float timer;

	void Update ()
	{
		timer += Time.deltaTime;
		if (timer > 1)
		{
			if (transform.childCount == 0) Destroy(gameObject);
			timer = 0;
		}
	}
}
