/*
 * One click handler serves three energy buttons and tells them apart by their GameObject name. For
 * the potion button, OnEnable looks up item 24016 and shows its price, currency icon and item
 * icon. Each button subscribes to GUIController's lock and unlock events, so its collider follows
 * the global button lock except during the tutorial.
 */
using UnityEngine;

public class EnergyButtons : MonoBehaviour
{
	public NewIndicator NewIndicatorPanel;
	public PreInventoryAnimation LabelPanel;
	public UILabel CurrencyValue;
	public UISprite CurrencyIcon;
	public UISprite ItemIcon;
	
	private Item potionItem;
	
	public void OnClick()
	{
		// Locks every GUI button for 0.5 s, which through LockButton also disables this collider
		// against repeated clicks.
		GUIController.Instance.LockButtons(0.5f);
		// Each case string must match a GameObject name exactly, or the click does nothing.
		switch (this.name)
		{
		case "Button_EnergyPotion":
			// Null when item 24016 was not found in OnEnable, and then the click has no effect.
			if (potionItem != null)
			{
				Player.Instance.BuyAndUseItem(this.potionItem);
				MainMenuController.Instance.ClosePreInventory(false);
			}
			break;
		case "Button_EnergyShelter":
			// Ignored in challenge mode; if the frog is awake it jumps out of the scene before the
			// shelter customization menu opens.
			if (BonusBoostController.Instance.ActualBonusBoostMode == BonusBoostController.BonusBoostMode.IsInChallenge)
			{
				return;
			}
			if (!SleepController.Instance.IsSleeping)
			{
				Walker.Instance.JumpOutOfScene(-1, true, -4f);
			}
			MainMenuController.Instance.InitMenu(ItemCategory.ShelterCustomization, -1, false);
			break;
		case "Button_EnergyClose":
			MainMenuController.Instance.ClosePreInventory(false);
			break;
		}
	}
	
	private void Awake()
	{
		this.ConnectDelegates();
	}

	private void LockButton()
    {
		// During the tutorial the collider is left as it is, so the tutorial keeps control of it.
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			this.collider.enabled = false;
		}
	}

	private void UnlockButton()
    {
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			this.collider.enabled = true;
		}
	}
	
	private void ConnectDelegates()
	{
		GUIController.LockButton += new GUIController.OnGuiButtonLockHandler(this.LockButton);
		GUIController.UnlockButton += new GUIController.OnGuiButtonUnlockHandler(this.UnlockButton);
	}
	/// <summary>
	/// Removing newly created delegates works because C# delegate equality compares target and
	/// method.
	/// </summary>
	private void DisconnectDelegates()
	{
		GUIController.LockButton -= new GUIController.OnGuiButtonLockHandler(this.LockButton);
		GUIController.UnlockButton -= new GUIController.OnGuiButtonUnlockHandler(this.UnlockButton);
	}
	
	private void OnEnable()
	{
		this.ConnectDelegates();
		if (this.name != "Button_EnergyPotion") {
			return;	
		}
		// Looked up again on each enable, so the price and icons reflect the current item data.
		this.potionItem = ItemController.Instance.GetItemByID(24016);
		if (this.potionItem != null) {
			CurrencyValue.text = potionItem.Price.ToString();
			// Any currency other than coins shows the karma icon.
			if (potionItem.Currency == Currency.Coins) {
				CurrencyIcon.spriteName = "iconCoin";
			} else {
				CurrencyIcon.spriteName = "iconKarma";	
			}
			ItemIcon.spriteName = potionItem.IconName;
		}
	}
	
	private void OnDisable()
	{
		this.DisconnectDelegates();
	}
	
	private void OnDestroy()
	{
		this.DisconnectDelegates();
	}
}
