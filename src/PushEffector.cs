/*
 * Moves its object every frame by the world-space velocity (x, y, z), in units per second, while
 * moveEffector is true.
 */
using UnityEngine;

public class PushEffector : MonoBehaviour {
	private Vector3 direction;

	public float x;
	public float y;
	public float z;

	public bool moveEffector	=	true;

	private void Update () {
		if (moveEffector) {
			direction.x = x;
			direction.y = y;
			direction.z = z;

			transform.Translate (direction * Time.deltaTime, Space.World);
		}
	}
}
