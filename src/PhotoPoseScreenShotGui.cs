/*
 * Previews the latest screenshot, sized from the screen width, and lets the player save, share or
 * close it. Before saving or sharing, a coroutine stretches the image to full screen, hides the
 * buttons and waits for the end of the frame, then calls ScreenshotTaker and closes. OnDisable
 * destroys the texture, stops the background tween, clears ScreenshotTaker's texture and, during
 * the tutorial, advances to the next checkpoint.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PhotoPoseScreenShotGui : GUIPanelView
{	
	public UITexture ScreenShot;
	public UISprite ScreenShotBg;
	public List<GameObject> Buttons;
	
	private bool shareScreenshot;
	
	private void OnDisable()
	{
		Destroy(ScreenShot.mainTexture);
		ScreenShot.mainTexture = null;
		Resources.UnloadUnusedAssets();
		iTween.Stop(ScreenShotBg.gameObject);
		ScreenshotTaker.Instance.ClearScreenShotTexture();
		if(FirstThreeMinutesController.Instance.IsInTutorial())
		{
			FirstThreeMinutesController.Instance.WaitForScreenshotShareAndGoToNextCheckpoint(0.0f);
		}
	}
	
	protected override void CreateView()
	{
		Screenshot screenshot = ScreenshotTaker.Instance.GetScreenShotReference();
		float ratio = UIHelper.Instance.GetScreenRatio();
		// A 1280-wide screen with a ratio of 0.5625 gives a background of 1180 by 664.
		float width = UIHelper.Instance.GetWidth() - 100;
		ScreenShotBg.width = Mathf.RoundToInt(width);
		ScreenShotBg.height = Mathf.RoundToInt(width * ratio);
		ScreenShot.mainTexture = screenshot.TextureGUI;
	}
	
	private void CloseView()
	{
		GUIController.Instance.CloseScreenShotPanel(this.gameObject);
		StageGuiController.Instance.ActiveStageButtons();
	}
	
	public void ActionClose()
	{
		shareScreenshot = false;
		CloseView();
	}

	private IEnumerator PrepareGUIToSaveScreenshot()
	{
		// Centers the image and sets it to full screen size, hiding every button so the changed
		// layout is rendered before ScreenshotTaker runs.
		ScreenShotBg.transform.localPosition = Vector3.zero;
		ScreenShot.width = (int)UIHelper.Instance.GetWidth();
		ScreenShot.height = (int)UIHelper.Instance.GetHeight();
		for (int i = 0; i < Buttons.Count; i++)
		{
			Buttons[i].SetActive(false);
		}
		yield return new WaitForEndOfFrame();
	}
		
	public void ActionSaveScreenshot()
	{
		shareScreenshot = false;
		StartCoroutine(SaveScreenshotAfterPrepare());
	}

	private IEnumerator SaveScreenshotAfterPrepare()
	{
		// Yielding on the nested coroutine waits until the layout change and the end of frame have
		// passed.
		yield return StartCoroutine(PrepareGUIToSaveScreenshot());
		ScreenshotTaker.Instance.SaveImageToDisk();
		CloseView();
	}
	
	public void ActionCancelPostScreenshot()
	{
		shareScreenshot = false;
		CloseView();
	}

	public void ActionPostScreenshot()
	{	
		shareScreenshot = true;
		StartCoroutine(PostScreenshotAfterPrepare());
	}

	private IEnumerator PostScreenshotAfterPrepare()
	{
		yield return StartCoroutine(PrepareGUIToSaveScreenshot());
		ScreenshotTaker.Instance.ShareImage (string.Empty);
		CloseView ();
	}
}
