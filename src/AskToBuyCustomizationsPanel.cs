/*
 * A confirmation panel for buying the item currently selected in the inventory. CreateView fills
 * the title, price and currency from Inventory.Instance.ActualItem and hides the close button
 * while the tutorial runs. Both actions end in CloseView.
 */
using UnityEngine;

public class AskToBuyCustomizationsPanel : GUIPanelView
{
	public UILabel TitleLabel;
	public UILabel PriceLabel;
	public UISprite CurrencySprite;
	
	public GameObject CloseButton;
	
	private Item item;
	
	protected override void CreateView()
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			CloseButton.SetActive(false);
		}
		else
		{
			CloseButton.SetActive(true);
		}
		
		item = Inventory.Instance.ActualItem;
		
		TitleLabel.text = Localization.Get(item.ItemName);
		
		PriceLabel.text = "" + item.Price;
		NGUIHelpers.SetCurrencySpriteAndDimensionForButtons(CurrencySprite, item.Currency);
	}

	#region Close/Open
	
	private void CloseView()
	{
		// Customization categories close the feedback panel with false, all other categories with
		// true.
		if (item.Category==ItemCategory.CustomizeSuits || item.Category==ItemCategory.CustomizeColor || item.Category == ItemCategory.CustomizeEyeColor)
			GUIController.Instance.CloseFeedbackPanel(gameObject, false);
		else
			GUIController.Instance.CloseFeedbackPanel(gameObject, true);
	}
	
	#endregion
	
	#region Actions
				
	public void ActionBuy()
	{
		Player.Instance.BuyAndUseItem(item);
		
		// At checkpoint 1 the bought item is not marked as selected in the inventory.
		if (FirstThreeMinutesController.Instance.CurrentCheckPoint != 1)
            Inventory.Instance.InitSelectedItem(item, false);
		
		CloseView();
	}
	
	public void ActionClose()
	{
		// Cancelling a food item also closes the mouth animation and resets the use button state.
		if (item.Category == ItemCategory.Food)
		{
			AnimationController.Instance.CloseMouth();
	  		Player.Instance.UseButtonPressed = false;
		}
		
	 	CloseView();
	}
	
	#endregion
}
