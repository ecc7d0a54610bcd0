/*
 * Rotates an object around its local y axis in one of three per-frame styles, chosen by
 * CurrentAnimationMode; None leaves it still. Each enable randomises the phase, so copies of the
 * object do not move in step.
 */
using UnityEngine;

public class RoadMapFeaturedItemAnimator : MonoBehaviour
{
	public AnimationMode CurrentAnimationMode = AnimationMode.Frog;
	private float randomOffset;
	private float currentSpeed;
	private float currentStep;

    public enum AnimationMode
    {
        None,
        Frog,
        Item,
        EnvironmentItem
    }

    void OnEnable()
	{
		this.randomOffset = Random.Range(0f, 500f);
		this.currentStep = Random.Range(0f, 1f);
	}

    /// <summary>
    /// In Frog mode the step advances by half the frame time and wraps at 1, so one cycle takes two
    /// seconds. The cubic gives about −0.07° at step 0 and about 359.94° at step 1, so the wrap
    /// from 1 to 0 barely jumps.
    /// </summary>
    void Update()
	{
		if (this.CurrentAnimationMode == AnimationMode.Frog)
		{
			this.currentStep += Time.deltaTime / 2f;
			this.currentStep %= 1f;
			gameObject.transform.localEulerAngles = new Vector3(0f, -0.0703037f + 992.616f * this.currentStep - 1924.28f * Mathf.Pow(this.currentStep, 2f) + 1291.67f * Mathf.Pow(this.currentStep, 3f), 0f);
		}
		if (this.CurrentAnimationMode == AnimationMode.Item)
		{
			// Item mode spins at 50 degrees per second from the level's load time. EnvironmentItem
			// mode swings between −35° and 35° along a cosine.
			gameObject.transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, Time.timeSinceLevelLoad * 50f + this.randomOffset, gameObject.transform.localEulerAngles.z);
		}
		if (this.CurrentAnimationMode == AnimationMode.EnvironmentItem)
		{
			gameObject.transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, Mathf.Cos(Time.timeSinceLevelLoad + this.randomOffset) * 35f, gameObject.transform.localEulerAngles.z);
		}
	}
}
