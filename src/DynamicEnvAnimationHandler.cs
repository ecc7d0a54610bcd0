using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on a placed environment customization object and animates it: a scale pop when the object
/// is set into its slot, and a sway against the turn when the world rotates to another stage
/// (direction -1 or 1, optionally after a delay).
/// </summary>
public class DynamicEnvAnimationHandler : MonoBehaviour
{
	public string AudioPlacement;
	public float PlacementTime = 0.5f;
	public float RotationSwayAngle = 10f;
	public float RotationSwayTime = 0.65f;

	private Vector3 defaultScale;
	private Quaternion defaultRotation;
	private bool defaultsTaken;

	private void Awake()
	{
		TakeDefaults();
	}

	private void TakeDefaults()
	{
		if (defaultsTaken)
		{
			return;
		}
		defaultScale = transform.localScale;
		defaultRotation = transform.localRotation;
		defaultsTaken = true;
	}

	public void PlayCustomizationAnimationAfterPlacement(bool withSound)
	{
		TakeDefaults();
		StopAllCoroutines();
		transform.localRotation = defaultRotation;
		StartCoroutine(PopIn());
		if (withSound && !string.IsNullOrEmpty(AudioPlacement) && SoundController.Instance != null)
		{
			SoundController.Instance.PlayOneShot(AudioPlacement, SoundController.SoundLayer.Fx);
		}
	}

	public void PlayStageRotationAnimation(int direction, float delay = 0f)
	{
		TakeDefaults();
		StopAllCoroutines();
		transform.localScale = defaultScale;
		StartCoroutine(StageRotation(direction, delay));
	}

	private IEnumerator StageRotation(int direction, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		float t = 0f;
		while (t < RotationSwayTime)
		{
			t += Time.deltaTime;
			float angle = Mathf.Sin(Mathf.Clamp01(t / RotationSwayTime) * Mathf.PI) * RotationSwayAngle * -Mathf.Sign(direction);
			transform.localRotation = defaultRotation * Quaternion.Euler(0f, 0f, angle);
			yield return null;
		}
		transform.localRotation = defaultRotation;
	}

	private IEnumerator PopIn()
	{
		float t = 0f;
		while (t < PlacementTime)
		{
			t += Time.deltaTime;
			float k = Mathf.Clamp01(t / PlacementTime);
			// Grows to 115 % in the first half and settles on the default scale in the second.
			float scale = k < 0.5f ? Mathf.Lerp(0.001f, 1.15f, k * 2f) : Mathf.Lerp(1.15f, 1f, (k - 0.5f) * 2f);
			transform.localScale = defaultScale * scale;
			yield return null;
		}
		transform.localScale = defaultScale;
	}
}
