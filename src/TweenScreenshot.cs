/*
 * Shows a taken screenshot as a flash. On enable it remembers the panel's placed position,
 * rotation and picture size, blows the panel up to fill the screen for 1.5 seconds, then tweens it
 * back to that remembered pose. The height tween drives SetScreenShotDimensionHeight, which keeps
 * the width tied to the screen aspect ratio, and a tutorial method can bring the panel back to the
 * centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TweenScreenshot : MonoBehaviour
{
	public GameObject OverlayFx;
	public GameObject ScreenShotPanel;
	public UITexture ScreenShot;
	public UISprite ScreenShotBackground;

	public string AudioScreenshot;

	private Vector3 panelScreenShotSpawnPosition;
	private float panelScreenShotSpawnRotationZ;
	private Vector2 panelScreenShotSpawnDimension;

	private float aspectRatio;

	private float timeForScreenShotTweening = 0.5f;

	private void OnEnable()
	{
		panelScreenShotSpawnPosition = ScreenShotPanel.transform.localPosition;
		panelScreenShotSpawnRotationZ = ScreenShotPanel.transform.localEulerAngles.z;
		// Captured on each enable, so these values are the target the panel shrinks back to.
		panelScreenShotSpawnDimension = new Vector2(ScreenShot.width, ScreenShot.height);

		StartCoroutine(AnimateScreenShotPanelWithBlendEffect());
	}

	private IEnumerator AnimateScreenShotPanelWithBlendEffect()
	{
		float width = UIHelper.Instance.GetWidth();
		float height = UIHelper.Instance.GetHeight();
		aspectRatio = width / height;

		//play the sound
		SoundController.Instance.PlayOneShot(AudioScreenshot, SoundController.SoundLayer.Fx);

		//reajust size and positin and rotation
		ScreenShotPanel.transform.localScale = Vector3.one * 0.001f;
		// A scale of 0.001 hides the panel while the overlay effect plays for 0.2 seconds.
		OverlayFx.SetActive(true);
		yield return new WaitForSeconds(0.2f);

		ScreenShotPanel.transform.localPosition = Vector3.zero;
		ScreenShotPanel.transform.localEulerAngles = Vector3.zero;
		ScreenShotPanel.transform.localScale = Vector3.one;

		ScreenShotBackground.width = (int)width;
		ScreenShotBackground.height = (int)height;
		// The picture is inset 15 units inside the full-screen background frame.
		ScreenShot.width = (int)width - 15;
		ScreenShot.height = (int)height - 15;

		yield return new WaitForSeconds(1.5f);

		//do the animation
		iTween.MoveTo(ScreenShotPanel, iTween.Hash("position", panelScreenShotSpawnPosition, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo, "time", timeForScreenShotTweening));
		iTween.RotateTo(ScreenShotPanel, iTween.Hash("z", panelScreenShotSpawnRotationZ, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo, "time", timeForScreenShotTweening));
		// Only height is tweened; the target is the picture's recorded height, but it is applied
		// to the background, so the picture ends 15 units smaller than its spawn height.
		iTween.ValueTo(gameObject, iTween.Hash("from", ScreenShotBackground.height, "to", panelScreenShotSpawnDimension.y, "easetype", iTween.EaseType.easeInOutExpo, "time", timeForScreenShotTweening, "onupdate", "SetScreenShotDimensionHeight", "onupdatetarget", gameObject));

		//----> Tutorial
		if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 6)
		{
			FirstThreeMinutesGuiController.Instance.ShowTutorialExplanationPanel(11);
		}
		//	<----- Tutorial
	}

	private void SetScreenShotDimensionHeight(float value)
	{
		// For example, a 1000 by 500 screen gives an aspect of 2, so a value of 300 sets the
		// background to 600 by 300 and the picture to 585 by 285.
		ScreenShotBackground.height = (int)value;
		ScreenShot.height = (int)value - 15;

		ScreenShotBackground.width = (int)(value * aspectRatio);
		ScreenShot.width = (int)(value * aspectRatio) - 15;
	}

	/* Tutorial */
	public void MoveScreenShotPanelBackToCenterInTutorial()
	{
		iTween.MoveTo(ScreenShotPanel, iTween.Hash("position", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo, "time", timeForScreenShotTweening));
		iTween.RotateTo(ScreenShotPanel, iTween.Hash("z", 0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo, "time", timeForScreenShotTweening));
		// Unlike the full-screen step, the background goes to screen height minus 15 here, and the
		// picture to 30 less than screen height.
		iTween.ValueTo(gameObject, iTween.Hash("from", ScreenShotBackground.height, "to", UIHelper.Instance.GetHeight() - 15f, "easetype", iTween.EaseType.easeInOutExpo, "time", timeForScreenShotTweening, "onupdate", "SetScreenShotDimensionHeight", "onupdatetarget", gameObject));
	}
}
