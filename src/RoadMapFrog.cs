using System.Collections;
using UnityEngine;

/// <summary>
/// The frog figure on the road map: stands on the star of a level and, on level-up, hops from the
/// star it leaves to the star of the new level. It keeps its own depth (z) in front of the stars.
/// </summary>
public class RoadMapFrog : MonoBehaviour
{
	public float HopTime = 1.0f;
	public float HopHeight = 60f;
	public float HopDelay = 0.5f;
	public string AudioHop;

	public void SetFrog(Vector3 starPosition)
	{
		StopAllCoroutines();
		PlaceAt(starPosition);
	}

	public void SetFrogForLevelUp(Vector3 from, Vector3 to)
	{
		StopAllCoroutines();
		StartCoroutine(Hop(from, to));
	}

	private void PlaceAt(Vector3 position)
	{
		position.z = transform.localPosition.z;
		transform.localPosition = position;
	}

	private IEnumerator Hop(Vector3 from, Vector3 to)
	{
		PlaceAt(from);
		yield return new WaitForSeconds(HopDelay);
		if (!string.IsNullOrEmpty(AudioHop) && SoundController.Instance != null)
		{
			SoundController.Instance.PlayOneShot(AudioHop, SoundController.SoundLayer.GUI);
		}
		float t = 0f;
		while (t < HopTime)
		{
			t += Time.deltaTime;
			float k = Mathf.Clamp01(t / HopTime);
			Vector3 position = Vector3.Lerp(from, to, k);
			// A parabola over the straight line: highest halfway, back on the line at both ends.
			position.y += HopHeight * 4f * k * (1f - k);
			PlaceAt(position);
			yield return null;
		}
		PlaceAt(to);
	}
}
