/*
 * Orbits rotationCenter around world up at speed degrees per second. The static flag pauses every
 * instance.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour
{
	public Transform rotationCenter;
	public float speed = 30.0f;
	
	public static bool rotating = true;
	
	void Update ()
	{
		if (rotating)
		{
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
		}
	}		
}
