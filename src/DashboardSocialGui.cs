/*
 * Builds the dashboard Facebook panel. It shows the login rewards and one of three states:
 * connected, previously rewarded but disconnected, or never connected. ActionFacebook schedules a
 * login or logout and closes the dashboard. The panel is anchored to its parent widget once it is
 * parented.
 */
using System.Collections.Generic;

using UnityEngine;

public class DashboardSocialGui : GUIPanelView
{	
	public UIPanel Panel;
	public UILabel FbPanelTitle;
	public UILabel FbDescription;
	public UILabel FbButtonText;
	public GameObject Reward2, Reward3;
	public UILabel FbCoinValueLabel;
	public UILabel FbGemValueLabel;
	public UISprite CrossSprite;
	public UIWidget FbButton;
	
	protected override void CreateView()
	{		
		SetFacebookGui();

        StartCoroutine(SetAnchor());
    }
    /// <summary>
    /// Waits until the panel has a parent, then anchors it to the nearest ancestor widget with
    /// 95-unit top and bottom insets.
    /// </summary>
    private System.Collections.IEnumerator SetAnchor()
    {
        while (gameObject.transform.parent == null)  
        {
            yield return new WaitForEndOfFrame();
        }

        UIWidget widget = NGUITools.FindInParents<UIWidget>(gameObject);
        Panel.SetAnchor(widget.transform);
        Panel.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        Panel.leftAnchor.absolute = 0;
        Panel.rightAnchor.absolute = 0;
        Panel.bottomAnchor.absolute = 95;
        Panel.topAnchor.absolute = -95;
        Panel.ResetAndUpdateAnchors();
    }

	private void SetFacebookGui()
	{
		// get Fb Rewards for login
		List<Reward> rewards = FacebookController.Instance.GetLoginRewards();
		// Coin rewards fill the coin label and Karma rewards fill the gem label. If a type appears
		// twice, the last one wins.
		foreach(Reward r in rewards)
		{
			if(r.GetRewardType() == RewardType.Coins)
			{
				FbCoinValueLabel.text = "+" + r.GetRewardValue();
			}
			if(r.GetRewardType() == RewardType.Karma)
			{
				FbGemValueLabel.text =  "+" + r.GetRewardValue();
			}
		}
		// When connected, the extra rewards are hidden, the cross and the losing-reward text are
		// shown, and the button offers disconnect.
		if(FacebookController.Instance.IsConnectedToFacebook == true)
		{
			Reward2.SetActive(false);
			Reward3.SetActive(false);
			CrossSprite.gameObject.SetActive(true);
			FbDescription.alpha = 1.0f;
			FbDescription.text = Localization.Get("Dashboard.PirateCostume.Lose");
			FbPanelTitle.text = Localization.Get("Dashboard.FacebookConnected.Title");
			FbButtonText.text = Localization.Get("FB.Disconnect");
		}
		else
		{
			// Once the first connection reward has been received, the extra rewards are no longer
			// offered.
			if(FacebookController.Instance.ReceivedFirstConnectionReward == true)
			{
				Reward2.SetActive(false);
				Reward3.SetActive(false);
				CrossSprite.gameObject.SetActive(false);
				FbDescription.alpha = 0.0f;
				FbPanelTitle.text = Localization.Get("FB.ConnectAgain");
			}
			else
			{
				Reward2.SetActive(true);
				Reward3.SetActive(true);
				CrossSprite.gameObject.SetActive(false);
				FbDescription.alpha = 0.0f;
				FbPanelTitle.text = Localization.Get("Dashboard.FacebookConnect.Title");
			}
			FbButtonText.text = Localization.Get("FB.Connect");
			// Without internet the connect button is dimmed to half alpha and its collider
			// disabled, so it cannot be pressed.
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				FbButton.alpha = 1.0f;
				FbButton.collider.enabled = true;
			}
			else
			{
				FbButton.alpha = 0.5f;
				FbButton.collider.enabled = false;
			}
		}
	}
	
	public void ActionFacebook()
	{
		if(FacebookController.Instance.IsConnectedToFacebook == true)
		{
			// The call is delayed 0.5 s so it runs after CloseView has started closing the
			// dashboard.
			Invoke("FbDisconnect",0.5f);
		}
		else
		{
			Invoke("FbConnect",0.5f);
		}
		CloseView();
	}
	
	private void FbDisconnect()
	{
		FacebookController.Instance.Logout();
	}
	
	private void FbConnect()
	{
		FacebookController.Instance.Login();
	}
	
	private void CloseView()
	{
		DashBoard parent =  NGUITools.FindInParents<DashBoard>(gameObject);
		parent.ActionClose(true);
	}
}
