/*
 * Previews the latest screenshot with a name and a message before saving or sharing it through
 * ScreenshotTaker. Every action closes the panel and reactivates the stage buttons. OnDisable
 * destroys the shown texture and drops the reference, so UnloadUnusedAssets can free it.
 */
using UnityEngine;

public class FacebookPostScreenShotGui : GUIPanelView
{
	//Screenshot
	public UILabel FrognameLabel;
	public UILabel MessageLabel;
	public UITexture ScreenShot;
	public UISprite ScreenShotBg;
	
	private void OnDisable()
	{
		Destroy(this.ScreenShot.mainTexture);
		this.ScreenShot.mainTexture = null;
		Resources.UnloadUnusedAssets();
	}
	
	protected override void CreateView()
	{
		Screenshot screenshot = ScreenshotTaker.Instance.GetScreenShotReference();
		// Without a screenshot title, the saved frog name is shown, or "Froggy" if none is stored.
		if (screenshot.Title != null)
		{
			this.FrognameLabel.text = screenshot.Title;
		}
		else
		{
			this.FrognameLabel.text = PlayerPrefs.GetString("Frogname", "Froggy");
		}
		MessageLabel.text = Localization.Get("FB.Share.Default.Text");
		float ratio = UIHelper.Instance.GetScreenRatio();
		// The height is fixed at 480 and the width follows the ratio: a ratio of 0.5625 gives 853
		// wide, and the background becomes 873 by 500.
		float width = 480f / ratio;
		ScreenShot.width = (int)width;
		ScreenShot.height = 480;
		ScreenShotBg.width = (int)width + 20;
		ScreenShotBg.height = 500;
		ScreenShot.mainTexture = screenshot.TextureGUI;
	}
	
	private void CloseView()
	{
		GUIController.Instance.CloseScreenShotPanel(this.gameObject);
		StageGuiController.Instance.ActiveStageButtons();
	}
	
	public void ActionClose()
	{
		CloseView();
	}
	
	public void ActionSaveScreenshot()
	{
		ScreenshotTaker.Instance.SaveImageToDisk();
		CloseView();
	}
	
	public void ActionCancelPostScreenshot()
	{
		CloseView();
	}
	
	public void ActionPostScreenshot()
	{
		// The untouched placeholder text is shared as an empty message.
		if (MessageLabel.text == Localization.Get("FB.Share.Default.Text"))
		{
			MessageLabel.text = string.Empty;
		}
		ScreenshotTaker.Instance.ShareImage (MessageLabel.text);
		CloseView ();
	}
}
