/*
 * Turns the animation controller's helmet layer on while this component is enabled and off when it
 * is disabled.
 */
using UnityEngine;

public class HatAnimationLayer : MonoBehaviour
{
	private void OnEnable()
	{
		if (AnimationController.Instance)
		{
			AnimationController.Instance.SetHelmetLayer(true);
		}
	}

	private void OnDisable()
	{
		if (AnimationController.Instance)
		{
			AnimationController.Instance.SetHelmetLayer(false);
		}
	}
}
