/*
 * Orbits the target about the world up axis at 10 degrees per second, takes height from
 * heightCurve at the current Y angle in degrees (0 to 360), and faces the target.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {
	public Transform target;
	public AnimationCurve heightCurve;

	void Start () {
	
	}

	void Update () {
		if (target != null) {
			transform.RotateAround (target.transform.position, new Vector3 (0.0f, 1.0f, 0.0f), 10 * Time.deltaTime);
			transform.position = new Vector3 (transform.position.x, heightCurve.Evaluate (transform.localEulerAngles.y), transform.position.z);
			
			transform.LookAt (target);
		}
	}
}
