/*
 * Plays a random jump-rope landing sound only while that rope spins and it has at least one sound,
 * and forwards side hits to SpinTheFrog as pull-feet-away feedback.
 */
using UnityEngine;

public class CharacterEventHandler : MonoBehaviour 
{
	public void PlayLandSound()
	{
		if(JumpRopeGame.Instance != null && JumpRopeGame.Instance.IsSpinning && JumpRopeGame.Instance.LandSounds.Length > 0)
		{
			var	sound	= JumpRopeGame.Instance.LandSounds[Random.Range(0, JumpRopeGame.Instance.LandSounds.Length)];
			SoundController.Instance.Play(sound, SoundController.SoundLayer.Frog);
		}
	}
	
	public void HitGroundOnSide()
	{
		if(SpinTheFrog.Instance != null)
		{
			SpinTheFrog.Instance.StartGestureFeedbackAfterHitBottom(Enums.Gesture.PullFeetAway);
		}
	}
}
