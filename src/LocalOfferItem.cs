/*
 * Shows an offer item's localized name and icon, switching the icon to the requested atlas when
 * the atlas source returns one and keeping the current atlas otherwise.
 */
using UnityEngine;

public class LocalOfferItem : MonoBehaviour {
	public UILabel LabelItemname;
	public UISprite SpriteItemIcon;
	
	public void InitItem(Item offerItem, UiAtlasSource.UiAtlasType atlasType)
	{
		LabelItemname.text = Localization.Get(offerItem.ItemName);
		if(UiAtlasSource.Instance != null)
		{
			UIAtlas atlas = UiAtlasSource.Instance.GetUiAtlas(atlasType);
			if(atlas != null)
			{
				SpriteItemIcon.atlas = atlas;
			}
		}
		SpriteItemIcon.spriteName = offerItem.IconName;
	}
}
