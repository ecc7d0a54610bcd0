using System.Collections;
using UnityEngine;

/// <summary>
/// The promotion panels (Panel_Promo for the server's item promotion, Panel_LocalOffer for the local offer): the
/// promoted items (LocalOfferItem) under the remaining time (PromoRemainingTime); the show button takes the player to
/// the first item in its inventory, where it is sold at the promotion's price.
/// </summary>
public class PromoGui : GUIPanelView
{
	public bool UseLocalPromotion;
	public UIGrid Grid;
	public GameObject OfferItemPrefab;

	private Promotion promotion;

	protected override void CreateView()
	{
		promotion = UseLocalPromotion ? PromotionController.Instance.GetLocalPromotion() : PromotionController.Instance.GetPromotionOfType(PromotionType.Items);
		Helpers.ClearSlot(Grid.gameObject);
		foreach (PromotionItem promotionItem in promotion.PromotionItems)
		{
			NGUITools.AddChild(Grid.gameObject, OfferItemPrefab).GetComponent<LocalOfferItem>().InitItem(ItemController.Instance.GetItemByID(promotionItem.Id), UiAtlasSource.UiAtlasType.Item);
		}
		Grid.Reposition();
	}

	public void ActionClose()
	{
		GUIController.Instance.CloseFullScreenPanel(gameObject, true);
	}

	public void ActionShow()
	{
		StartCoroutine(CloseAndGoToInventory(ItemController.Instance.GetItemByID(promotion.PromotionItems[0].Id)));
	}

	private IEnumerator CloseAndGoToInventory(Item item)
	{
		GUIController.Instance.CloseFullScreenPanel(gameObject, true);
		yield return new WaitForSeconds(0.4f);
		MainMenuController.Instance.InitMenu(item.Category, item.ID, true);
	}
}
