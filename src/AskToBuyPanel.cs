/*
 * A purchase confirmation panel with a checkbox for the ask-to-buy option. CreateView loads the
 * current inventory item and option state. ActionBuy stores the option, buys and selects the item,
 * and both actions close the feedback panel.
 */
using UnityEngine;

public class AskToBuyPanel : GUIPanelView
{
	public UILabel TitleLabel;
	public UILabel PriceLabel;
	public UISprite CurrencySprite;
	public UIToggle Checkbox;
	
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
		
		// The checkbox shows the inverse of the current ask-to-buy setting, matching how ActionBuy stores it.
		Checkbox.value = !OptionsController.Instance.AskToBuy();
		NGUIHelpers.SetCurrencySpriteAndDimensionForButtons(CurrencySprite, item.Currency);
	}
	
	#region Actions
				
	public void ActionBuy()
	{
		// The checkbox value is negated before storing, the reverse of the mapping in CreateView,
		// so reopening the panel shows the same tick.
		OptionsController.Instance.SetAskToBuyDialog(!Checkbox.value);
		
		Player.Instance.BuyAndUseItem(item);
		Inventory.Instance.InitSelectedItem(item, false);
		
	 	CloseView();
	}
	
	public void AchtionClose()
	{
		// Cancelling a food item also closes the mouth animation and resets the use button state.
		if (item.Category == ItemCategory.Food)
		{
			AnimationController.Instance.CloseMouth();
	  		Player.Instance.UseButtonPressed = false;
		}

		CloseView();
	}
			
	private void CloseView()
	{
		GUIController.Instance.CloseFeedbackPanel(gameObject, true);
	}
	
	#endregion
}
