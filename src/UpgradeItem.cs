/*
 * Shows an item's icon and, for minigame items only, its localized name in the description label;
 * food and sponge items leave the label unchanged.
 */
using UnityEngine;

public class UpgradeItem : MonoBehaviour
{
	public UISprite ItemIcon;
	public UILabel LabelItemDesc;

	private Item inventoryItem;

	public void InitUpgradeItem(Item item)
	{
		inventoryItem = item;
		ItemIcon.spriteName = inventoryItem.IconName;

		switch (item.Category)
		{
			case ItemCategory.Food:
				break;
			case ItemCategory.Sponge:
				break;
			case ItemCategory.Minigame:
				LabelItemDesc.text = Localization.Get(item.ItemName);
				break;
		}
	}
}
