/*
 * Sets up the Facebook panel in one of three layouts. When connected, it hides the extra rewards
 * and shows the cross, a costume-loss warning and disconnect text. When not connected, the extra
 * rewards show only if the first connection reward was never received. In that branch the button
 * is also enabled only with network access.
 */
using UnityEngine;

public class FacebookLoginPanel : GUIPanelView
{
	public UILabel FbPanelTitle;
	public UILabel FbDescription;
	public UILabel FbButtonText;
	public GameObject Reward2;
	public GameObject Reward3;
	public UISprite CrossSprite;
	public UIWidget FbButton;

	protected override void CreateView()
	{
		FacebookController facebookController = FacebookController.Instance;
		if(facebookController.IsConnectedToFacebook)
		{
			Reward2.SetActive(false);
			Reward3.SetActive(false);
			CrossSprite.gameObject.SetActive(true);
			FbDescription.alpha = 1f;
			FbDescription.text = Localization.Get("Dashboard.PirateCostume.Lose");
			FbPanelTitle.text = Localization.Get("Dashboard.FacebookConnected.Title");
			FbButtonText.text = Localization.Get("FB.Disconnect");
		}
		else
        {
			if(facebookController.ReceivedFirstConnectionReward)
			{
				Reward2.SetActive(false);
				Reward3.SetActive(false);
				CrossSprite.gameObject.SetActive(false);
				FbDescription.alpha = 0f;
				FbPanelTitle.text = Localization.Get("FB.ConnectAgain");
				FbButtonText.text = Localization.Get("FB.Connect");
			}
			else
			{
				Reward2.SetActive(true);
				Reward3.SetActive(true);
				CrossSprite.gameObject.SetActive(false);
				FbDescription.alpha = 0f;
				FbPanelTitle.text = Localization.Get("Dashboard.FacebookConnect.Title");
				FbButtonText.text = Localization.Get("FB.Connect");
			}
			// Without network the button is dimmed to half alpha and its collider is disabled; the
			// connected branch leaves the button as it was.
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				FbButton.alpha = 1f;
				FbButton.collider.enabled = true;
			} else {
				FbButton.alpha = 0.5f;
				FbButton.collider.enabled = false;
			}
		}
	}
}
