/*
 * Shows one item's icon on a road map or level-up screen, and opens that item's menu when it is
 * clicked. InitRoadMapItem must run before ActionGotoInventory, because the click handler uses the
 * stored item and the level-up flag. The click closes whichever full-screen panel is on top, then
 * opens either the level customization menu or the general item menu after a short delay.
 */
using System.Collections;
using UnityEngine;

public class RoadMapItem : MonoBehaviour {
	public UISprite ItemSprite;
	public UISprite SpriteCheckmark;
	private Item item;
	private bool forLevelUp;

	public void InitRoadMapItem (Item i, bool initForMiniRoadMap = false, bool initForLevelUp = false)
	{
		this.item = i;
		this.forLevelUp = initForLevelUp;
		this.ItemSprite.spriteName = this.item.IconName;
		// Colour items tint the icon with their own colour.
		if (this.item.Category == ItemCategory.CustomizeColor || this.item.Category == ItemCategory.CustomizeEyeColor)
		{
			this.ItemSprite.color = this.item.ColorItem.Color;
		}
		// Locked items are dimmed to half alpha except on the mini road map, which always shows
		// them fully opaque.
		if (this.item.Locked && !initForMiniRoadMap)
		{
			this.ItemSprite.alpha = 0.5f;
		}
        else
        {
			this.ItemSprite.alpha = 1f;
		}
		if (SpriteCheckmark)
		{
			if (item.Amount > 0)
			{
				SpriteCheckmark.alpha = 1f;
			}
            else
            {
                SpriteCheckmark.alpha = 0f;
			}
		}
	}

	/// <summary>
	/// Does nothing during the tutorial, on level-up screens, during a timebreaker, or with no
	/// full-screen panel. A DashBoard handles the switch itself. The quest and exit-feedback panels
	/// are closed first, with a 0.4 s wait before the menu opens, and the video-skip panel uses the
	/// default 0.1 s.
	/// </summary>
	public void ActionGotoInventory()
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			return;
		}
		if (this.forLevelUp)
		{
			return;
		}
		if (TimebreakerController.Instance.GetIsInTimebreaker())
		{
			return;
		}
		GameObject firstFullScreenPanelFromStack = GUIController.Instance.GetFirstFullScreenPanelFromStack();
		if (firstFullScreenPanelFromStack == null)
		{
			return;
		}
		if (firstFullScreenPanelFromStack.GetComponent<DashBoard>() != null)
		{
			firstFullScreenPanelFromStack.GetComponent<DashBoard>().ActionCloseRoadmapAndGoToInventory(this.item);
		}
		if (firstFullScreenPanelFromStack.GetComponent<QuestGUI>() != null)
		{
			firstFullScreenPanelFromStack.GetComponent<QuestGUI>().ActionClose();
			StartCoroutine(GoToInventory(item, 0.4f));
		}
		if (firstFullScreenPanelFromStack.GetComponent<ExitFeedbackGui>() != null)
		{
			firstFullScreenPanelFromStack.GetComponent<ExitFeedbackGui>().ActionCancel();
			StartCoroutine(GoToInventory(item, 0.4f));
		}
		if (firstFullScreenPanelFromStack.GetComponent<TimebreakerVideoSkipGui>() != null)
		{
			firstFullScreenPanelFromStack.GetComponent<TimebreakerVideoSkipGui>().ActionClose();
			DebugController.Log("OpenItem " + item.ItemName);
			StartCoroutine(GoToInventory(item));
		}
	}

	private IEnumerator GoToInventory(Item item, float delay = 0.1f)
	{
		yield return new WaitForSeconds(delay);
		// The two environment-customization categories open the level customization screen; every
		// other category opens the general menu at the item.
		if (item.Category == ItemCategory.BigEnvCustomization || item.Category == ItemCategory.MiddleEnvCustomization)
		{
			MainMenuController.Instance.InitAndOpenLevelCustomizationFromLevelUp(item.Category, item.ID);
		}
		else
		{
			MainMenuController.Instance.InitMenu(item.Category, item.ID, true);
		}
	}
}
