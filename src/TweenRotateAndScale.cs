/*
 * Uses iTween to loop a pulsing scale and/or a continuous z rotation, unaffected by
 * Time.timeScale. OnEnable saves the resting scale and rotation while no animation runs.
 * StartAnimation starts the tweens only once. StopAnimation, which also runs on disable, stops
 * every iTween on the object and restores the saved pose.
 */
using UnityEngine;

public class TweenRotateAndScale : MonoBehaviour
{
	public bool DoScale;
	public bool DoRotate;
	public bool PlayOnEnable = false;
	public float RotationDirection = 1f;
	public float RotationSpeed = 10f;
	public float ScaleFrequency = 0.5f;
	public float ScaleFactor = 0.9f;

	private Vector3 preScaleSize;
	private Vector3 preRotation;
	private bool isAnimated = false;


	void OnEnable ()
	{
		// Skipped while animating, so a mid-tween scale is never saved as the resting pose.
		if (!this.isAnimated)
		{
			this.preScaleSize = this.transform.localScale;
			this.preRotation = this.transform.localEulerAngles;
		}
		
		if (this.PlayOnEnable)
			this.StartAnimation ();
	}

	public void StartAnimation ()
	{
		if (this.isAnimated)
			return;
		this.isAnimated = true;

		if (this.DoScale)
		{
			// Ping-pongs between the resting scale and ScaleFactor times it; for example, 0.9
			// shrinks it by 10% over ScaleFrequency seconds each way.
			iTween.ScaleTo (this.gameObject, iTween.Hash (
				"scale", this.preScaleSize * this.ScaleFactor,
				"time", this.ScaleFrequency,
				"easeType", iTween.EaseType.easeInOutSine,
				"looptype", iTween.LoopType.pingPong,
				"ignoretimescale", true));
		}

		if (this.DoRotate)
		{
			iTween.RotateBy (this.gameObject, iTween.Hash (
            	"z", -1f * this.RotationDirection,
				"speed", this.RotationSpeed,
				"easeType", iTween.EaseType.linear,
				"looptype", iTween.LoopType.loop,
				"ignoretimescale", true));
		}
	}

	public void StopAnimation ()
	{
		if (!this.isAnimated)
			return;

		iTween.Stop (this.gameObject);
		this.transform.localScale = this.preScaleSize;
		this.transform.localEulerAngles = this.preRotation;
		this.isAnimated = false;
	}

	void OnDisable ()
	{
		this.StopAnimation ();
	}
}
