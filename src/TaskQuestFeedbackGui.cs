/*
 * Two panels derived from GUIPanelView. UnlockGui takes the inventory's current item when its view
 * is created and shows its icon and unlock price. On confirm it unlocks the item through Player,
 * selects it in Inventory and closes through GUIController; both actions rely on CreateView having
 * set the item first. ShowUpdateGUI opens the Play Store review page and closes as a full-screen
 * panel, and it mutes sound on enable when ForceUpdate is set.
 */
using UnityEngine;

public class UnlockGui : GUIPanelView {
	
	public UISprite ItemSprite;
	public UISprite UnlockCurrencySprite;
	public UILabel UnlockValueLabel;
	public GameObject UnlockButtonCenter;
	
	private Item itemToUnlock;
	
	protected override void CreateView()
	{
		itemToUnlock = Inventory.Instance.ActualItem;
	    this.ItemSprite.spriteName = this.itemToUnlock.IconName;
	    // Only the colour categories are tinted with the item's own colour; every other category
	    // is drawn untinted in white.
	    if (itemToUnlock.Category == ItemCategory.CustomizeColor || itemToUnlock.Category == ItemCategory.CustomizeEyeColor){
            this.ItemSprite.color = this.itemToUnlock.ColorItem.Color;
	    } else {
	        this.ItemSprite.color = Color.white;
	    }
	    this.ItemSprite.alpha = 1f;

		switch (itemToUnlock.UnlockCurrency)
		{
		case Currency.Coins:
			UnlockCurrencySprite.spriteName = "iconCoin";
			break;
		case Currency.Karma:
			UnlockCurrencySprite.spriteName = "iconKarma";
			break;
		default:
			// An unmatched currency keeps whatever sprite name the currency icon already had, and
			// only a warning is logged.
			DebugController.LogWarning("Currency "+itemToUnlock.UnlockCurrency + " ist not set for unlock!");
			break;
		}
		UnlockValueLabel.text = ""+itemToUnlock.UnlockValue;
	}
	
	public void ActionUnlockItem()
	{
		Player.Instance.UnlockItem(itemToUnlock);
		Inventory.Instance.InitSelectedItem(itemToUnlock);
		CloseView();
	}
	
	public void ActionClose()
	{
		CloseView();
	}
	
	private void CloseView()
	{
		// Suit and colour categories close with false as the second argument, while every other
		// category uses the single-argument call.
		if (itemToUnlock.Category == ItemCategory.CustomizeSuits || itemToUnlock.Category == ItemCategory.CustomizeColor || itemToUnlock.Category == ItemCategory.CustomizeEyeColor)
		{
			GUIController.Instance.CloseFeedbackPanel(this.gameObject,false);
		}
		else
		{
			GUIController.Instance.CloseFeedbackPanel(this.gameObject);
		}
	}
}

public class ShowUpdateGUI : GUIPanelView
{

    public bool ForceUpdate = false;

    public void ActionClose()
    {
        this.CloseView(true);
    }

    public void ActionGoToMarketAndClose()
    {
        EtceteraAndroid.openReviewPageInPlayStore(false);
        this.ActionClose();
    }

    public void ActionGoToMarket()
    {
        EtceteraAndroid.openReviewPageInPlayStore(false);
    }

    void OnEnable()
    {
        if (this.ForceUpdate)
        {
            SoundController.Instance.Mute();
        }
    }

    private void CloseView(bool showGUI)
    {
        GUIController.Instance.CloseFullScreenPanel(this.gameObject, showGUI);
    }

}
