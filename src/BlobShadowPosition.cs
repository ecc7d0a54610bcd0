/*
 * Keeps this object YDistance above a target each frame, using the FrogIk body end bone when no
 * target is set. Nothing moves until LaunchController's InitAwake callback has cached the
 * transform and picked the target.
 */
using UnityEngine;

public class BlobShadowPosition : MonoBehaviour
{
	public Transform Target;
	public float YDistance = 0.5f;

	private Transform thisTransform;
	private bool isInitialized;

	private void Awake()
	{
		LaunchController.InitAwake += InitAwake;
	}

	private void InitAwake()
	{
		thisTransform = transform;

		if (!Target)
		{
			Target = FrogIk.Instance.IkBodyparts.Body.EndBone;
		}

		isInitialized = true;
	}

	private void Update ()
	{
		if (!isInitialized)
		{
			return;
		}

		// If the target is destroyed later, the body end bone is followed again.
		if (!Target)
		{
			thisTransform.position = FrogIk.Instance.IkBodyparts.Body.EndBone.position + new Vector3 (0.0f, YDistance, 0.0f);
		}
		else
		{
			thisTransform.position = Target.position + new Vector3 (0.0f, YDistance, 0.0f);
		}
	}
}
