/*
 * Reward panel for the first Facebook login. CreateView reads the login rewards, hides the coin
 * and karma widgets, then reveals each reward type that is present and starts pulsing animations.
 * Either close action runs CloseView, which marks the reward as received, closes the panel,
 * unlocks the item reward, drops the same rewards into the scene and resends high scores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookLoginGui : GUIPanelView
{	
	public UILabel KarmaLabel;
	public UILabel CoinLabel;
	public UISprite KarmaSprite;
	public UISprite CoinsSprite;
	public UISprite ItemSprite;
	public GameObject ItemBackground;
	public GameObject ItemPanel;
	
	/// <summary>
	/// Kept so that CloseView drops exactly the rewards shown.
	/// </summary>
	private List<Reward> rewards;
	/// <summary>
	/// -1 means no item reward was found, and CloseView then unlocks nothing.
	/// </summary>
	private int rewardItemID = -1;
	
	public GameObject OkButton;
	public GameObject OkLabel;
	
	private Item item = null;

	/// <summary>
	/// Scale factors for a looping pulse: a little narrower and a little taller, then back.
	/// </summary>
	private Vector3 okButtonBigScale = new Vector3(0.95f, 1.05f, 1f);
	private float timeForButtonTweening = 0.8f;
	
	#region public methods
	
	public void ActionClose()
	{
		CloseView();
	}

	public void ActionGotoLoginItem()
	{
		CloseView();
	}

	#endregion
	
	#region private methods
	
	protected override void CreateView()
	{
		rewards = FacebookController.Instance.GetLoginRewards();
		
		DeactivateCurrencyRewards();
		
		// If a type appears more than once, the last reward of that type sets the label or icon.
		foreach (Reward reward in rewards)
		{
			switch (reward.GetRewardType())
			{
			case RewardType.Coins:
				this.CoinsSprite.alpha = 1f;
				this.CoinLabel.alpha = 1f;
				// Shows the result of Player.GetCoinValue for the reward value, not the raw value.
				this.CoinLabel.text = "" + Player.Instance.GetCoinValue(reward.GetRewardValue());
				break;
			case RewardType.Item:
				item = ItemController.Instance.GetItemByID(reward.GetRewardValue());
				
				// An unknown item ID leaves rewardItemID at -1.
				if (item != null) {
					this.ItemSprite.spriteName = item.IconName;
					this.rewardItemID = item.ID;
				}
				break;
			case RewardType.Karma:				
				this.KarmaSprite.alpha = 1f;
				this.KarmaLabel.alpha = 1f;
				this.KarmaLabel.text = "" + reward.GetRewardValue();
				break;
			}
		}
		StartCoroutine(StartOkayButtonAnimation());
		StartCoroutine(StartItemAnimation());
	}
	
	#region tween animations
	
	private IEnumerator StartOkayButtonAnimation()
	{
		// The pulse starts after 0.5 s, and pingPong repeats it until the objects are destroyed or
		// the tween is stopped.
		yield return new WaitForSeconds(0.5f);
		iTween.ScaleBy(OkButton, iTween.Hash("amount", this.okButtonBigScale,
                                             "isLocal", true,
                                             "easetype", iTween.EaseType.linear,
                                             "looptype", iTween.LoopType.pingPong,
                                             "time", timeForButtonTweening));
		iTween.ScaleBy(OkLabel, iTween.Hash("amount", this.okButtonBigScale,
                                            "isLocal", true,
                                            "easetype", iTween.EaseType.linear,
                                            "looptype", iTween.LoopType.pingPong,
                                            "time", timeForButtonTweening));
	}
	
	private IEnumerator StartItemAnimation()
	{
		yield return new WaitForSeconds(0.5f);
		iTween.ScaleBy(ItemBackground, iTween.Hash("amount", this.okButtonBigScale,
												   "isLocal", true,
												   "easetype", iTween.EaseType.linear,
		                                           "looptype", iTween.LoopType.pingPong,
		                                           "time", timeForButtonTweening));
		iTween.ScaleBy(ItemSprite.gameObject, iTween.Hash("amount", this.okButtonBigScale,
													 "isLocal", true,
													 "easetype", iTween.EaseType.linear,
		                               				 "looptype", iTween.LoopType.pingPong,
		                               				 "time", timeForButtonTweening));
	}

	#endregion
	
	private void CloseView()
	{
		// Setting this flag makes FacebookLoginPanel show its "connect again" layout without extra
		// rewards later.
		FacebookController.Instance.ReceivedFirstConnectionReward = true;

		GUIController.Instance.CloseFullScreenPanel(this.gameObject, true, false, false, true);
		
		if (rewardItemID != -1)
		{
			ItemController.Instance.UnlockItem(rewardItemID, false);
		}
		
		SceneRewardsController.Instance.DropRewardsIntoScene(this.rewards);
		
		HighScoreController.Instance.ResendHighScores();
	}

	private void DeactivateCurrencyRewards()
	{
		this.KarmaLabel.alpha = 0f;
		this.KarmaSprite.alpha = 0f;
		this.CoinLabel.alpha = 0f;
		this.CoinsSprite.alpha = 0f;
	}
	#endregion
}
