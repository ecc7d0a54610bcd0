/*
 * Renders one achievement row and handles its reward and share buttons. InitAchievement sets the
 * icon, the split background halves and the progress from the first condition. InitPanel then
 * hides every optional part and re-enables those matching one of three states: not achieved,
 * achieved with reward pending, or achieved and claimed. ActionGiveRewardAndUpdatePrefab grants
 * the rewards and calls InitAchievement again so the row redraws.
 */
using System;
using UnityEngine;

public class AchievementPrefab : GUIPanelView {

	public UISprite BackgroundSprite;

	public UILabel Title;
	public UILabel Description;

	public UISprite Icon;
	public UISprite IconFillSpriteLeft;
	public UISprite IconFillSpriteRight;

	public UISprite IconBackgroundLeft;
	public UISprite IconBackgroundRight;

	public UILabel Amount;

	public UISprite Checkmark;

	public GameObject PanelGetRewardButton;

	public GameObject RewardPanel;
	public UISprite RewardIcon;
	public UILabel RewardValue;

	public GameObject PanelShareButton;

    public GameObject GetRewardFx;
    public GameObject RewardCoinFx;
    public GameObject RewardDiamondFx;
    public String GetRewardAudioClip;

    private Reward reward;
    private MyAchievement achievement;

    public void InitAchievement (MyAchievement myAchievement) {
		achievement = myAchievement;

		Icon.spriteName = achievement.GetIconName();
		Icon.MakePixelPerfect ();

		// The sprite name is "bg" + achievement type + level, shared by both fill halves and both
		// background halves.
		String spriteName = "bg" + achievement.GetAchievementType () + achievement.GetAchievementLevel ();
		IconFillSpriteLeft.spriteName = spriteName;
		IconFillSpriteLeft.MakePixelPerfect ();
		IconFillSpriteRight.spriteName = spriteName;
		IconFillSpriteRight.MakePixelPerfect ();

		IconFillSpriteRight.transform.localPosition += new Vector3 (-0.16f, 0, 0);
		IconFillSpriteLeft.transform.localPosition += new Vector3(0.16f, 0, 0);

		IconBackgroundLeft.spriteName = spriteName;
		IconBackgroundRight.spriteName = spriteName;

		name = achievement.GetID ().ToString ();
		Title.text = Localization.Get (achievement.GetTitleKey ());

		// Only the first condition drives the shown progress.
		MyAchievementCondition condition = myAchievement.GetAchievementConditions () [0];
		int current = condition.GetCurrentValue ();
		int target = condition.GetTargetValue ();
		// Capping current at target keeps the label from showing values such as 12/10.
		if (current > target) {
			current = target;
		}
		
		if (myAchievement.IsVisibleProgress ()) {
			Amount.text = current + "/" + target;
			
			// Fill shrinks as progress grows: current 3 of target 10 gives 1 - 0.3 = 0.7 on each
			// half; at or past the target it is 0.
			IconFillSpriteLeft.fillAmount = Mathf.Clamp(1 - ((float)current / target), 0, 1);
			IconFillSpriteRight.fillAmount = Mathf.Clamp(1 - ((float)current / target), 0, 1);
		} else {
			Amount.text = String.Empty;
			
			if(achievement.IsAchieved()){
				IconFillSpriteLeft.fillAmount = 0;
				IconFillSpriteRight.fillAmount = 0;
			}else{
				IconFillSpriteLeft.fillAmount = 1;
				IconFillSpriteRight.fillAmount = 1;
			}
		}

		InitPanel ();
	}

	private void AdjustIconPositionDependingOnId () {
		Icon.transform.localPosition = IconBackgroundLeft.transform.localPosition + new Vector3(IconBackgroundLeft.width / 2f, 0, 0) + AchievementController.Instance.GetPositionOffestDependingOnId (achievement);
	}

	/// <summary>
	/// Everything optional is hidden first, so a re-init after claiming does not leave parts from
	/// the previous state visible.
	/// </summary>
	private void InitPanel () {
        Description.gameObject.SetActive (false);
		Checkmark.gameObject.SetActive (false);
		PanelGetRewardButton.SetActive (false);
		RewardPanel.SetActive (false);
		PanelShareButton.SetActive (false);

		if (achievement.IsAchieved ()) {
			if (achievement.IsRewardReceived ()) {
                FingerAnimationController.Instance.RemoveFingerAnimation();
                SetBackground (true);
				SetDescriptionPanel();
				SetCheckmark (achievement.GetAchievementLevel ());

				SetShareButton();
			} else {
				SetBackground (true);

				PanelGetRewardButton.SetActive (true);
                
                // The finger pointer is placed on the claim button only for the achievement with
                // ID 100000; the same ID triggers a special task check after claiming.
                if(achievement.GetID() == 100000)
                {
                    FingerAnimationController.Instance.StartFingerAnimationAtGameObject(PanelGetRewardButton, false, false, false, false);
                }

				SetReward();
			}
		} else {
			SetBackground (false);
			
			SetDescriptionPanel();

			SetReward();
		}
	}

	private void SetDescriptionPanel(){
		Description.gameObject.SetActive (true);
		Description.text = Localization.Get (achievement.GetDescriptionKey ());
	}

	private void SetReward(){
		if (achievement.GetRewards ().Count == 0) {
			return;
		}

		RewardPanel.SetActive (true);
        // Only the first reward is shown; it is kept in the field so the claim action can pick the
        // coin or diamond effect. Any non-coin type uses the karma icon.
        reward = achievement.GetRewards()[0];

    if (reward.GetRewardType () == RewardType.Coins) {
			RewardIcon.spriteName = "iconCoin";
		} else {
			RewardIcon.spriteName = "iconKarma";
		}

		RewardValue.text = "+" + reward.GetRewardValue();
	}

	private void SetCheckmark (AchievementLevel achievementLevel) {
		Checkmark.gameObject.SetActive (true);

		// Levels other than these four leave the sprite unchanged while the checkmark still shows.
		switch (achievementLevel) {
		case AchievementLevel.Bronze:
			Checkmark.spriteName= "CheckBronce";
			return;
		case AchievementLevel.Silver:
			Checkmark.spriteName= "CheckSilver";
			return;
		case AchievementLevel.Gold:
			Checkmark.spriteName= "CheckGold";
			return;
		case AchievementLevel.Diamond:
			Checkmark.spriteName= "CheckDiamond";
			return;
		}
	}

	private void SetShareButton () {
		// The share button appears only when connected to Facebook and the achievement has not
		// been shared yet.
		if (FacebookController.Instance.IsConnectedToFacebook) {
			if (achievement.IsShared ()) {
				PanelShareButton.SetActive (false);
			} else {
				PanelShareButton.SetActive (true);
			}
		} else {
			PanelShareButton.SetActive (false);
		}
	}

	/// <summary>
	/// true gives full white, false a 0.7 grey tint; rows not yet achieved get the grey.
	/// </summary>
	private void SetBackground (bool setToDark) {
		if (!setToDark) {
			BackgroundSprite.color = new Color (0.7f, 0.7f, 0.7f, 1.0f);
		} else {
			BackgroundSprite.color = new Color (1, 1, 1, 1f);
		}
	}

	private void SetLabelAndSpriteColors (bool setToDark) {
		Color color;
		if (!setToDark) {
			color = new Color (1, 1, 1, 1f);
		} else {
			color = new Color (1, 1, 1, 0.8f);
		}

		Title.color = color;
		Description.color = color;
		Amount.color = color;
		RewardValue.color = color;
		RewardIcon.color = color;
	}

	public void ActionGiveRewardAndUpdatePrefab () {
        SoundController.Instance.PlayOneShot(GetRewardAudioClip, SoundController.SoundLayer.Fx,0,1, 0, false);
      
        GetRewardFx.SetActive(true);       
        achievement.GiveRewards ();

        // reward stays null when the achievement has no rewards, in which case no coin or diamond
        // effect is spawned.
        if (reward != null)
        {
            if(reward.GetRewardType() == RewardType.Coins)
            {
                NGUITools.AddChild(gameObject, RewardCoinFx);
            } else
            {
                NGUITools.AddChild(gameObject, RewardDiamondFx);
            }
        }

        // Re-running init redraws the row from the achievement's state after GiveRewards.
        InitAchievement (achievement);

        if (achievement.GetID() == 100000) 
        {
			TaskQuestController.Instance.CheckTask (TaskType.Special, 6, 1, Enums.AnalyticsType.None, false);
		}

    }

	public void ActionShareAchievementOnFacebook () {
		achievement.ShareToFacebook ();
		
		// Re-evaluated after sharing so the button hides once IsShared reports true.
		SetShareButton();
	}
	
}
