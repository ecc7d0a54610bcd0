/*
 * Fills one level-up grid cell from an item. It sets the icon sprite, a purple background for the
 * three upgrade categories and a tab background otherwise. Colour items get their own colour as
 * the icon tint and all others get white, always at full alpha.
 */
using UnityEngine;

public class LevelUpItem : MonoBehaviour
{
	public UISprite Background;
	public UISprite ItemIcon;
	public GameObject Label;
	public GameObject Ribbon;
	
	private Item inventoryItem;
	
	public void InitLevelUpItem(Item item)
	{
		inventoryItem = item;
		
		ItemIcon.spriteName = inventoryItem.IconName;
		
		switch(item.Category)
		{
		case ItemCategory.HungerUpgrade:
		case ItemCategory.HygieneUpgrade:
		case ItemCategory.FunUpgrade:
			Background.spriteName = "buttonPurple";
			break;
		default:
			Background.spriteName = "tabItem";
			break;	
		}
		
		if(item.Category == ItemCategory.CustomizeColor ||
			item.Category == ItemCategory.CustomizeEyeColor)
		{
			ItemIcon.color = item.ColorItem.Color;
		}
		else
		{
			ItemIcon.color = new Color(1f,1f,1f);
		}
		ItemIcon.alpha = 1f;
		
	}
}
