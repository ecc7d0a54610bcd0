/*
 * Fills one shop grid entry and handles its button. The first InitIabPackage overload takes
 * product data, a result and the shop object, and sets labels, icon, price, bonus ribbon, tag
 * badge and ad badge; the second sets up a free present entry with fixed amounts. The stored
 * category routes ActionBuy: coin packs are bought with karma on the spot, and free packs pay a
 * reward and set a PlayerPrefs flag. Other products close the shop and start a store purchase half
 * a second later. While enabled, karma changes recolor the price of a coin pack.
 */
using UnityEngine;

public class IabPackageGui : MonoBehaviour
{
    public UILabel LabelTitle;
    public UILabel LabelPrice;
    public UILabel LabelBonus;
    public UILabel LabelOldValue;
    public UILabel LabelAddionalCoins;
    public UILabel LabelAddionalGems;

    public UISprite SpriteAddionalCoins;
    public UISprite SpriteAddionalGems;
    public UISprite SpriteProduct;
    public UISprite SpriteBuyButtonBG;

    public GameObject FxPrefab;
    public GameObject Bonus;
    public GameObject ButtonBuy;
    public GameObject RibbonShineFx;
    public GameObject ButtonGetPresent;
    public GameObject AdvertisementBadge;
    public GameObject TagBadge;
    public UILabel LabelBadgeTag;

    /// <summary>
    /// Set by the first InitIabPackage overload. The free-pack overload leaves productID and
    /// currentIabItem null, which AdjustBuyButton checks for.
    /// </summary>
    private string productID;
    private GameObject shopView = null;
    private IABItem currentIabItem = null;
    private Enums.IABCategory iabCategory;

    void OnEnable()
    {
        Player.OnKarmaValueChanged += this.AdjustBuyButton;
    }

    void OnDisable()
    {
        Player.OnKarmaValueChanged -= this.AdjustBuyButton;
    }

    public void InitIabPackage(IABItem iabItem, IabResult iabResult, GameObject shop, bool promo)
    {
        currentIabItem = iabItem;
        productID = iabItem.ProductID;
        shopView = shop;
        iabCategory = iabItem.IabCategory;

		// Some prefabs lack the product sprite, hence the null checks around it throughout.
		if(SpriteProduct)
		{
        	SpriteProduct.spriteName = iabItem.PackageIconName;
        	SpriteProduct.MakePixelPerfect();
		}

        switch (iabItem.IabCategory)
        {
            case Enums.IABCategory.Coinpack:
                if (promo)
                {
                    // Promo entries show the promo amount as the title and the base amount as the
                    // old value, e.g. 150 over 100 coins. The shop set PromoCoins before this
                    // call.
                    LabelTitle.text = string.Empty + iabResult.PromoCoins;
                    LabelOldValue.text = string.Empty + iabResult.Coins;
                }
                else
                {
                    LabelTitle.text = string.Empty + iabResult.Coins;
                }
                break;
            case Enums.IABCategory.Diamondpack:
                if (promo)
                {
                    LabelTitle.text = string.Empty + iabResult.PromoDiamonds;
                    LabelOldValue.text = string.Empty + iabResult.Diamonds;
                }
                else
                {
                    LabelTitle.text = string.Empty + iabResult.Diamonds;
                }
                break;
            case Enums.IABCategory.Special:
                // Fixed Title for line break
                string title = Localization.Get(iabItem.ProductID);
                // Long hyphenated titles break after each hyphen: "Super-Frog-Pack" has 15
                // characters and becomes "Super-", "Frog-", "Pack" on three lines. A hyphenated
                // title of 10 characters or fewer stays on one line.
                if (title.Contains("-") && title.Length > 10)
                    title = title.Replace("-", "-\n");

                LabelTitle.text = title;
				// Extra gems and coins of a special pack are shown with a plus sign, or hidden
				// with alpha 0 when the amount is zero or less. Each part is skipped if the prefab
				// lacks it.
				if(iabResult.Diamonds>0)
				{
					if(LabelAddionalGems)
					{
						LabelAddionalGems.text = "+" + iabResult.Diamonds;
						LabelAddionalGems.alpha = 1;
					}
					
					if(SpriteAddionalGems)
						SpriteAddionalGems.alpha=1;
				}
				else
				{
					if(LabelAddionalGems)
						LabelAddionalGems.alpha = 0;
					if(SpriteAddionalGems)
						SpriteAddionalGems.alpha=0;
				}
				
				if(iabResult.Coins>0)
				{
					if(LabelAddionalCoins)
					{
						LabelAddionalCoins.text = "+" + iabResult.Coins;
						LabelAddionalCoins.alpha = 1;
					}
					if(SpriteAddionalCoins)
						SpriteAddionalCoins.alpha=1;
				}
				else
				{
					if(LabelAddionalCoins)
						LabelAddionalCoins.alpha = 0;
					if(SpriteAddionalCoins)
						SpriteAddionalCoins.alpha=0;
				}


                // Moves the icon 50 units left of its prefab position for items flagged
                // CenterSprite.
                if (iabItem.CenterSprite && SpriteProduct)
                {
                    Vector3 actPos = SpriteProduct.transform.localPosition;
                    actPos.x -= 50;
                    SpriteProduct.transform.localPosition = actPos;
                }
                break;
        }

        // Coin packs are priced in karma and start colored for the current balance; other products
        // show the store price with its currency appended.
        if (iabCategory == Enums.IABCategory.Coinpack)
        {
            LabelPrice.text = iabItem.GemPrice.ToString();
            AdjustBuyButton(Player.Instance.GetKarma());
        }
        else
            LabelPrice.text = Helpers.PriceToString(iabItem.Price) + iabItem.Currency;

        if (iabItem.Bonus > 0)
        {
            // A bonus of 20 gives "+20% " followed by the localized free text.
            LabelBonus.text = "+" + iabItem.Bonus + "% " + Localization.Get("InAppShop.Package.Free");
            Bonus.SetActive(true);
            if (RibbonShineFx != null)
                RibbonShineFx.SetActive(true);
        }
        else
        {
            Bonus.SetActive(false);
            if (RibbonShineFx != null)
                RibbonShineFx.SetActive(false);
        }

        if (ButtonBuy)
            ButtonBuy.SetActive(true);

		if(TagBadge)
		{
        	// Tagged entries show the localized tag and spawn FxPrefab as a child, and diamond
        	// entries also mirror the icon. Tags not listed here leave the badge as the prefab has
        	// it.
        	switch (iabItem.Tag)
        	{
            	case Enums.IabItemTag.None:
                	TagBadge.SetActive(false);
                	break;
            	case Enums.IabItemTag.BestPrice:
            	case Enums.IabItemTag.Popular:
            	case Enums.IabItemTag.Save33:
                	LabelBadgeTag.text = Localization.Get("InAppShop.Tag." + iabItem.Tag);
                	TagBadge.SetActive(true);
                	NGUITools.AddChild(gameObject, FxPrefab);
                	if (iabItem.IabCategory == Enums.IABCategory.Diamondpack && SpriteProduct)
                    	SpriteProduct.flip = UIBasicSprite.Flip.Horizontally;

					break;
        	}
		}

		if (AdvertisementBadge) 
		{
				// The ad badge appears only when the player is not yet ad free and the item grants
				// ad freedom.
				if(!IABController.Instance.IsAddFree && iabItem.AdFree)AdvertisementBadge.SetActive(true);
				else AdvertisementBadge.SetActive(false);
		}
    }

    /// <summary>
    /// Initialize a little iab item for freepack gui.
    /// </summary>
    /// <param name="shop">shop view that holds the package.</param>
    /// <param name="iabCat">category of the free pack.</param>
    public void InitIabPackage(GameObject shop, Enums.IABCategory iabCat)
    {
        shopView = shop;
        iabCategory = iabCat;

        // Hides the buy button and shows the present button with a finger pointer, which ActionBuy
        // removes on claim. The fixed 75 and 5 match the amounts ActionBuy drops.
        ButtonBuy.SetActive(false);
        ButtonGetPresent.SetActive(true);
		FingerAnimationController.Instance.StartFingerAnimationAtGameObject(ButtonGetPresent);
        switch(iabCat)
        {
            case Enums.IABCategory.FreeCoin:
                LabelTitle.text = "75";
                LabelBonus.text = Localization.Get("InAppShop.Package.Present");
				if(SpriteProduct)SpriteProduct.spriteName = "POSCoins01";
                break;
            case Enums.IABCategory.FreeDiamond:
                LabelTitle.text = "5";
                LabelBonus.text = Localization.Get("InAppShop.Package.Present");
				if(SpriteProduct)SpriteProduct.spriteName = "POSDiamonds01";
                break;
        }

        TagBadge.SetActive(false);
		AdvertisementBadge.SetActive(false);
    }

    private void AdjustBuyButton(int karma)
    {
        if (currentIabItem == null)
            return;

        if (currentIabItem.IabCategory == Enums.IABCategory.Coinpack)
        {
            // Red price and grey button when karma is short: 10 karma against a price of 15 gives
            // -5. At exactly 15 the result is 0 and the button stays normal.
            if (karma - currentIabItem.GemPrice < 0)
            {
                LabelPrice.color = new Color32(255, 0, 0, 255);
                LabelPrice.effectColor = new Color32(95, 0, 0, 255);
                SpriteBuyButtonBG.color = new Color32(163, 163, 163, 255);
            }
            else
            {
                SpriteBuyButtonBG.color = Color.white;
                LabelPrice.color = Color.white;
                LabelPrice.effectColor = new Color32(0, 109, 0, 255);
            }
        }
    }
    

    private void CloseShopView()
    {
        if (MiniGameController.Instance.PlayingMiniGame)
            GUIController.Instance.CloseFullScreenPanel(shopView, false, false, false, true);
        else
            GUIController.Instance.CloseFullScreenPanel(shopView, true, false, false, true);
    }

//#############################################################
    #region EVENT-HANDLER
    
    public void ActionBuy()
    {
        if (iabCategory == Enums.IABCategory.Coinpack)
        {
            // Karma is checked again at tap time, since the price coloring is only visual. It is
            // deducted before coins are added, and an active coin promotion scales and rounds the
            // payout the same way as the shop's promo display.
            if (Player.Instance.GetKarma() - currentIabItem.GemPrice >= 0)
            {
                var iabResult = IABController.Instance.GetIabResultFromProductId(currentIabItem.ProductID);
                Player.Instance.KarmaRemove(currentIabItem.GemPrice, Enums.AutoSaveCause.InAppPurchase);
                if (PromotionController.Instance.HasActiveCurrencyPromotion(Currency.Coins))
                {
                    var promotion = PromotionController.Instance.GetPromotionOfType(PromotionType.Coins);
                    iabResult.Coins = Helpers.RoundToNext5((int)(iabResult.Coins * promotion.PayoutValue));
                }
                Player.Instance.CoinsAdd(iabResult.Coins, Enums.AutoSaveCause.InAppPurchase);
                SoundController.Instance.PlayOneShot("Sounds/GUI/Buy_Var1");
            }
            else
            {
                // Without enough karma, the tap opens the gems tab of the enclosing shop instead.
                var shop = NGUITools.FindInParents<IABShopGui>(gameObject);
                if (shop != null)
                    shop.ActionGoToGems();
            }
        }
        else if (iabCategory == Enums.IABCategory.FreeCoin)
        {
			FingerAnimationController.Instance.RemoveFingerAnimation();
            SceneRewardsController.Instance.DropCoinReward(75);
            // Setting this flag makes the shop stop offering the present.
            PlayerPrefs.SetInt("ReachedFreeCoinPackage", 1);
			TaskQuestController.Instance.CheckTask(TaskType.Special, 7);
            CloseShopView();
        }
        else if (iabCategory == Enums.IABCategory.FreeDiamond)
        {
			FingerAnimationController.Instance.RemoveFingerAnimation();
            SceneRewardsController.Instance.DropKarmaReward(5);
            PlayerPrefs.SetInt("ReachedFreeDiamondPackage", 1);
			TaskQuestController.Instance.CheckTask(TaskType.Special, 8);
            CloseShopView();
        }
        else
        {
            // Closes the shop first, then Invoke starts the store purchase on this component 0.5
            // seconds later.
            CloseShopView();
            Invoke("InvokePurchase", 0.5f);
        }
    }

    private void InvokePurchase()
    {
        IABController.Instance.Purchase(productID);
    }

    #endregion
//#############################################################
}
