/*
 * Picks and fills one of three result panels after an in-app purchase when the view is created,
 * and handles closing it. CreateView checks in-app billing support first, then internet
 * reachability, then whether the last purchase succeeded. On success the IabResult is stored and
 * dispatched by category to fillers that read package info from IABController. On close, the
 * stored result's item ids decide whether a dressup animation plays, hidden top buttons are shown
 * again, and IABController is told the panel closed.
 */
using UnityEngine;

// handles the success and failure notification when a purchase was successful or not
public class IABFeedbackGUI : GUIPanelView {
	public GameObject PanelFailed;
	public GameObject PanelSuccessSpecial;
	public GameObject PanelSuccessCoinKarma;
	public UILabel TitleLabel;
	public UILabel DescriptionLabel;
	public UILabel SpecialCoinLabel;
	public UILabel SpecialKarmaLabel;
	public UILabel AmountLabel;
	public UISprite CurrencySprite;
	public UISprite SpecialItemSprite;
	public UISprite CoinKarmaSprite;
	public UISprite SpecialCoinIcon;
	public UISprite SpecialGemIcon;
	
	/// <summary>
	/// Set only on the success path and stays null after the failure panels, which ActionClose
	/// checks before reading item ids.
	/// </summary>
	private IabResult iabResult;
	#region Methods
	protected override void CreateView() {
		
		// An unsupported device wins over no connection, which in turn wins over the purchase
		// result.
		if(IABController.Instance.IsIabSupported()) {
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				SetIabFeedbackNoConnection();
			}
			else if(IABController.Instance.WasLastPurchaseSuccessful()) {
				IabResult res = IABController.Instance.GetResultOfLastPurchase();
				SetIabFeedbackSuccess(res);
			}
			else {
				SetIabFeedbackFailed();
			}
		}
		else {
			SetIabFeedbackDeaktivated();
		}
	}

	#region Private Methods
	private void SetIabFeedbackNoConnection() {
		
		PanelSuccessCoinKarma.SetActive(false);
		PanelSuccessSpecial.SetActive(false);
		PanelFailed.SetActive(true);
		TitleLabel.text = Localization.Get("InAppFeedback.Internetdeactivated.Title");
		DescriptionLabel.text = Localization.Get("InAppFeedback.Internetdeactivated.Description");
		
	}
	
	private void SetIabFeedbackDeaktivated() {
		
		PanelSuccessCoinKarma.SetActive(false);
		PanelSuccessSpecial.SetActive(false);
		PanelFailed.SetActive(true);
		TitleLabel.text = Localization.Get("InAppFeedback.IABdeactivated.Title");
		DescriptionLabel.text = Localization.Get("InAppFeedback.IABdeactivated.Description");
		
		
	}
	
	private void SetIabFeedbackFailed() {
		
		PanelSuccessCoinKarma.SetActive(false);
		PanelSuccessSpecial.SetActive(false);
		PanelFailed.SetActive(true);
		TitleLabel.text = Localization.Get("InAppFeedback.Error.Title");
		DescriptionLabel.text = Localization.Get("InAppFeedback.Error.Description");
		
	}
	
	private void SetIabFeedbackSuccess(IabResult result) {
		iabResult = result;
		
		// All panels are hidden first so each category method can turn on exactly one. A category
		// not matched below leaves all three hidden with only the success title set.
		PanelFailed.SetActive(false);
		PanelSuccessCoinKarma.SetActive(false);
		PanelSuccessSpecial.SetActive(false);
		
		TitleLabel.text = Localization.Get("InAppFeedback.Success.Title");
		switch(iabResult.IabCategory) {
		case Enums.IABCategory.Unknown:
			SetIabFeedbackFailed();
			break;
			
		case Enums.IABCategory.Coinpack:
			SetIabCoinFeedback();
			break;
			
		// Karmapack, like Unknown, shows the failed panel, and that method overwrites the success
		// title with the error title.
		case Enums.IABCategory.Karmapack:
			SetIabFeedbackFailed();
			break;
			
		case Enums.IABCategory.Diamondpack:
			SetIabDiamondFeedback();
			break;
			
		case Enums.IABCategory.Special:
			SetIabSpecialFeedback();
			break;
		}
	}
	
	private void SetIabSpecialFeedback() {
		PanelSuccessSpecial.SetActive(true);
		
		// The product id is used directly as the localization key.
		DescriptionLabel.text = Localization.Get(iabResult.ProductId);
		
		// For example, Coins 500 and Diamonds 0 show "+500" with the coin icon, while the gem
		// label is emptied and its icon set to alpha 0.
		if(iabResult.Coins > 0) {
			SpecialCoinLabel.text = "+" + iabResult.Coins;
			SpecialCoinIcon.alpha = 1.0f;
		}
		else {
			SpecialCoinLabel.text = string.Empty;
			SpecialCoinIcon.alpha = 0.0f;
		}
		if(iabResult.Diamonds > 0) {
			SpecialKarmaLabel.text = "+" + iabResult.Diamonds;
			SpecialGemIcon.alpha = 1.0f;
		}
		else {
			SpecialKarmaLabel.text = string.Empty;
			SpecialGemIcon.alpha = 0.0f;
		}
		
		IABItem IabItem = IABController.Instance.GetItemInfo(iabResult.ProductId);
		
		// The package icon comes from IABController's item info, not from the result.
		SpecialItemSprite.spriteName = IabItem.PackageIconName;
		SpecialItemSprite.MakePixelPerfect();
	}
	
	private void SetIabCoinFeedback() {
		PanelSuccessCoinKarma.SetActive(true);
		
		DescriptionLabel.text = Localization.Get(iabResult.ProductId);
		AmountLabel.text = "+" + iabResult.Coins;
		CurrencySprite.spriteName = "iconCoin";
		
		IABItem IabItem = IABController.Instance.GetItemInfo(iabResult.ProductId);
		
		CoinKarmaSprite.spriteName = IabItem.PackageIconName;
	}
	
	private void SetIabDiamondFeedback() {
		PanelSuccessCoinKarma.SetActive(true);
		
		DescriptionLabel.text = Localization.Get(iabResult.ProductId);
		AmountLabel.text = "+" + iabResult.Diamonds;
		// Diamond amounts use the "iconKarma" currency sprite.
		CurrencySprite.spriteName = "iconKarma";
		
		IABItem IabItem = IABController.Instance.GetItemInfo(iabResult.ProductId);
		
		CoinKarmaSprite.spriteName = IabItem.PackageIconName;
	}
	#endregion
	
	#endregion
	
	#region NGUI Actions
	public void ActionClose() {
		CloseView();

        bool dressupWearableItemFound = false;
		if (iabResult != null) {
			// Stops at the first wearable item id, since one is enough to trigger the animation.
			foreach (int itemId in iabResult.ItemIds) {
				if (Player.Instance.IsWearableItem(itemId)) {
					dressupWearableItemFound = true;
					break;
				}
			}
		} 

		// The dressup animation is skipped while purchases are being restored.
		if (dressupWearableItemFound && !IABController.Instance.IsRestoringPurchases) {
			AnimationController.Instance.PlayDressupAfterInappPurchase();
		}

		if (MenuAnimationHandler.Instance.TopButtonState == MenuAnimationHandler.TopButtonStates.Hidden) {
			MenuAnimationHandler.Instance.StartShowTopButtons();
		}

        // Called after the panel closes and the top buttons are handled.
        IABController.Instance.IABFeedbackGuiClosed();
	}
	#endregion
	
	#region Private Methods
	
	private void CloseView() {
		// During a minigame the panel closes first, and one second later the minigame game-over
		// screen opens.
		if(MiniGameController.Instance.PlayingMiniGame) {
			GUIController.Instance.CloseFeedbackPanel(gameObject, true);
			Invoke ("OpenSecondChance", 1.0f);
		}
		else {
			GUIController.Instance.CloseFeedbackPanel(gameObject, true);
		}
	}
	
	private void OpenSecondChance() {
        MiniGameController.Instance.OpenMinigameGameOverScreen();
	}
	
	#endregion
}
