/*
 * Replays a set of particle systems each time the sitting or standing bother animation reaches one
 * of the CryFrames. Awake turns those frames into clip fractions and schedules the first shot.
 * While a bother animation plays, Update fires when the animator's normalized time has reached the
 * pending fraction and Time.time has reached nextFxShotTime. It then schedules the next shot in
 * seconds and cycles the index. An optional debug GUIText shows the timing values.
 */
using System;
using UnityEngine;


//-----------------------------------------------------------------------

public class CryFxController : MonoBehaviour
{
	#region Vars

	public bool _debug;
	public int[] CryFrames = new[] {38, 180};			//The first and last Frame of the "cry" position in the animation
	public ParticleSystem[] ParticleSystems;

	private float[] cryFramesNormalizedTimes;
	private float animationLength;
	private float nextFxShotTime;
	private float normalizedTime;
	private int nextFxShotIndex;
	private GUIText guiDebug;
	private float aniFrameRate;
	private string guiDebugText;

	#endregion


	//-------------------------------------------------------------------------
	#region Awake

	private void Awake()
	{
		// Sitting settings are used only when the sitting bother animation is current; any other
		// state falls back to the standing settings.
		AnimationSettings animationSettings = AnimationController.Instance.GetCurrentAnimationName().Equals(Enums.AnimationType.BotherSitting) ? 
			AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.BotherSitting, false) : 
			AnimationController.Instance.GetAnimationSettings(Enums.AnimationType.BotherStanding, false);

		if (animationSettings == null)
		{
			DebugController.LogWarning("No AnimationSettings to Animation " + Enums.AnimationType.BotherSitting + " were found => Can't calc walkForwardStepSoundFrameTime!");
			// An infinite time means the Time.time check in Update never passes, so no shot fires.
			nextFxShotTime = float.PositiveInfinity;
			return;
		}

		animationLength = animationSettings.GetAnimationLength();
		aniFrameRate = animationSettings.AnimationClip.frameRate;
		// The results are used as fractions of the clip: they are compared with normalized time
		// and multiplied by animationLength to get seconds. With a 10 s clip and a first fraction
		// of 0.2, the first shot is due 2 s after Awake.
		cryFramesNormalizedTimes = Helpers.CalcNormaizedTimeFromAnimationFrames(CryFrames, animationSettings.GetAnimationLength(), (int)animationSettings.AnimationClip.frameRate, 0);
		nextFxShotTime = Time.time + cryFramesNormalizedTimes[nextFxShotIndex] * animationLength;
	}

	#endregion





	//-------------------------------------------------------------------------
	#region Update

	private void Update ()
	{
		#region Debug GUI

		if (_debug)
		{
			// The label is created on first use and its text is rebuilt each frame; turning _debug
			// off destroys it.
			if (!guiDebug)
			{
				var go = new GameObject("CryFxController Debug");
				go.transform.position = new Vector3(0.1f, 0.6f, 0f);
				guiDebug = go.AddComponent<GUIText>();
			}

			guiDebugText = string.Empty;
			for (int i = 0; i < ParticleSystems.Length; i++)
			{
				guiDebugText += ParticleSystems[i].name + " isPlaying: " + ParticleSystems[i].isPlaying + "\n";
			}

		}
		else if (guiDebug)
		{
			Destroy(guiDebug);
		}

		#endregion

		if (AnimationController.Instance.GetCurrentAnimationName().Equals(Enums.AnimationType.BotherSitting) ||
		    AnimationController.Instance.GetCurrentAnimationName().Equals(Enums.AnimationType.BotherStanding))
		{
			// Keeps only the fractional part of the looping clip's progress, so 2.35 becomes 0.35.
			normalizedTime = AnimatorController.Instance.GetNormalizedTime() % 1;

			#region Debug GUI

			if (guiDebug)
			{
				guiDebugText += "AnimationFramerate: " + aniFrameRate + "\n";
				guiDebugText += "AnimationLength: " + animationLength + "\n";
				guiDebugText += "NormalitzedTime: " + AnimatorController.Instance.GetNormalizedTime() + "\n";
				guiDebugText += "NormalitzedTime (clamp): " + normalizedTime + "\n";
				guiDebugText += "CryFrames[0]: " + CryFrames[0] + " -> cryFramesNormalizedTimes[" + 0 + "]: " +  cryFramesNormalizedTimes[0] + "\n";
				guiDebugText += "CryFrames[1]: " + CryFrames[1] + " -> cryFramesNormalizedTimes[" + 1 + "]: " +  cryFramesNormalizedTimes[1] + "\n";
				guiDebugText += "Time.time: " + Time.time + "\n";
				guiDebugText += "nextFxShotTime: " + nextFxShotTime + "\n";
			}

			#endregion

			// The unwrapped normalized time is compared here, so after the first loop the fraction
			// check always passes and nextFxShotTime alone gates later shots.
			if (AnimatorController.Instance.GetNormalizedTime() >= cryFramesNormalizedTimes[nextFxShotIndex] && Time.time >= nextFxShotTime)
			{
				// After the last frame, the wait runs to the clip's end and on to the first frame:
				// with 10 s and fractions 0.2 and 0.9 it is (10 - 9) + 2 = 3 s. Otherwise it is
				// the gap from the current fraction to the next one, for example (0.9 - 0.2) * 10
				// = 7 s.
				if (nextFxShotIndex + 1 > cryFramesNormalizedTimes.Length-1) {
					nextFxShotTime = Time.time + (animationLength - cryFramesNormalizedTimes[nextFxShotIndex] * animationLength) + cryFramesNormalizedTimes[0] * animationLength;
				}
				else {
					nextFxShotTime = Time.time + (cryFramesNormalizedTimes[nextFxShotIndex + 1] - normalizedTime) * animationLength;
				}

				nextFxShotIndex = (nextFxShotIndex + 1) % cryFramesNormalizedTimes.Length;
				StartFx();
			}
		}

		if (guiDebug)
		{
			guiDebug.text = guiDebugText;
		}
	}

	#endregion


	//-------------------------------------------------------------------------
	#region StartFx

	private void StartFx()
	{
		// Calling Stop before Play restarts each system from its beginning even if it is still
		// playing.
		foreach (var ps in ParticleSystems)
		{
			ps.Stop();
			ps.Play();
		}
	}
	#endregion


	//-------------------------------------------------------------------------
	#region OnDestroy

	private void OnDestroy()
	{
		if (guiDebug)
		{
			Destroy(guiDebug);
		}
	}
	#endregion
}
