/*
 * Each LateUpdate, places the object HatHeightOffset above its parent, copies the head end bone's
 * rotation, then applies RotationCorrection locally.
 */
using UnityEngine;

public class HatRigidbodyLock : MonoBehaviour
{
	public Vector3 RotationCorrection;
	public float HatHeightOffset;

	private void LateUpdate()
	{
		transform.position =
			transform.parent.transform.position +
			new Vector3(0f, HatHeightOffset, 0f);
		transform.rotation = FrogIk.Instance.IkBodyparts.Head.EndBone.rotation;

		transform.Rotate(RotationCorrection, Space.Self);
	}
}
