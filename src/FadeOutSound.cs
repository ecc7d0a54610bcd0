using UnityEngine;

/// <summary>
/// Added to a playing sound effect by SoundController: lowers the AudioSource volume to zero over
/// the given time, then stops the source and destroys the sound's GameObject.
/// </summary>
public class FadeOutSound : MonoBehaviour
{
	private AudioSource source;
	private float fadeTime = 1f;
	private float startVolume;
	private float elapsed;
	private bool fading;

	public void InitFadeOut(float time)
	{
		source = GetComponent<AudioSource>();
		fadeTime = Mathf.Max(time, 0.0001f);
		startVolume = source != null ? source.volume : 0f;
		elapsed = 0f;
		fading = true;
	}

	private void Update()
	{
		if (!fading)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / fadeTime);
		if (source != null)
		{
			source.volume = Mathf.Lerp(startVolume, 0f, t);
		}
		if (t >= 1f)
		{
			fading = false;
			if (source != null)
			{
				source.Stop();
			}
			Destroy(gameObject);
		}
	}
}
