/*
 * Destroys the object on the first frame it has no children, even one that starts empty.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour
{
	void Update ()
	{
		if (transform.childCount == 0) Destroy(gameObject);
	}
}
