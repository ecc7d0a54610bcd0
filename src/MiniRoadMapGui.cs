/*
 * Shows a compact level road map: the current and next level labels, XP text, several progress
 * fills, and up to two item previews for the next level. All values are re-read from
 * LevelController whenever the component is enabled or that controller reports a level change. A
 * task highlight only moves the preview fill, adding the task's XP to the cached current XP.
 * Labels must be set before items, because SetRoadMapItems looks up items by the nextLevel that
 * SetRoadMapLabelsAndFillSprite stores.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniRoadMapGui : MonoBehaviour
{
	public UILabel RoadMapCurrentLevelLabel;
	public UILabel RoadMapNextLevelLabel;
	public RoadMapItem[] RoadMapItems;
	public UILabel XpProgressNextLevelLabel;
	public UILabel XpProgressLabel;
	public UISprite XpProgressFillSprite;
    public UISprite XpProgressPreviewFillSprite;
    public UISprite XpStarProgressPreviewFillSprite;
	public UITexture RoadMapProgressFillSprite;
	/// <summary>
	/// Cached from the last refresh so that OnTaskHighlighted can compute a preview without
	/// querying LevelController again.
	/// </summary>
	private List<Item> items;
	private int currentLevel;
	private int nextLevel;
	private int maxLevel;
	private int currentXp;
	private int requiredXp;

    private void OnEnable()
    {
		InitMiniRoadMap();
		LevelController.OnLevelValuesChanged += UpdateRoadMap;
        TweenTaskQuestPanelManager.OnTaskHighlighted += OnTaskHighlighted;
    }

    private void OnDestroy()
	{
		LevelController.OnLevelValuesChanged -= UpdateRoadMap;
        TweenTaskQuestPanelManager.OnTaskHighlighted -= OnTaskHighlighted;
	}

    /// <summary>
    /// Unsubscribing in both OnDisable and OnDestroy is harmless, because removing a handler that
    /// is not attached leaves a C# event unchanged.
    /// </summary>
    private void OnDisable()
    {
		LevelController.OnLevelValuesChanged -= UpdateRoadMap;
        TweenTaskQuestPanelManager.OnTaskHighlighted -= OnTaskHighlighted;
    }

	public void InitMiniRoadMap()
	{
		SetRoadMapLabelsAndFillSprite();
		SetRoadMapItems();
	}

    /// <summary>
    /// The preview adds the highlighted task's XP to the cached XP and clamps to 1, so 80 XP plus
    /// 30 over a requirement of 100 shows a full bar. A zero requirement leaves the fill untouched
    /// rather than dividing by zero.
    /// </summary>
    private void OnTaskHighlighted(int xp)
    {
        if (requiredXp > 0 && XpProgressPreviewFillSprite != null)
        {
            XpProgressPreviewFillSprite.fillAmount = Mathf.Clamp((float)(currentXp + xp) / (float)requiredXp, 0.0f, 1f);
        }
    }

	/// <summary>
	/// The event arguments are ignored, and everything is read again from LevelController.
	/// </summary>
	private void UpdateRoadMap(int level, float xpProgress, bool isLevelUp = false)
	{
		InitMiniRoadMap();
	}

	private void SetRoadMapLabelsAndFillSprite()
	{
		currentLevel = LevelController.Instance.GetCurrentLevel();
		nextLevel = currentLevel + 1;
		maxLevel = LevelController.Instance.GetMaxLevel();
		currentXp = LevelController.Instance.GetCurrentXp();
		requiredXp = LevelController.Instance.GetRequiredXp();
        RoadMapCurrentLevelLabel.text = currentLevel.ToString();
        if (XpProgressNextLevelLabel != null)
        {
            XpProgressNextLevelLabel.text = currentLevel.ToString();
        }
		// At the maximum level the "next" label repeats the current level instead of showing a
		// level that does not exist.
		if (currentLevel < maxLevel)
		{
			RoadMapNextLevelLabel.text = nextLevel.ToString();
		}
        else
        {
            RoadMapNextLevelLabel.text = currentLevel.ToString();
        }
		if (XpProgressLabel != null)
		{
			XpProgressLabel.text = string.Concat(currentXp, "/", requiredXp);
		}
		// When requiredXp is zero the fills keep their previous amounts; otherwise the bars share
		// the same clamped ratio, so 50 of 200 gives 0.25.
		if (requiredXp > 0)
		{
			if (XpProgressFillSprite != null)
			{
				XpProgressFillSprite.fillAmount = Mathf.Clamp((float)currentXp / (float)requiredXp, 0.0f, 1f);
			}
			if (RoadMapProgressFillSprite != null)
			{
				RoadMapProgressFillSprite.fillAmount = Mathf.Clamp((float)currentXp / (float)requiredXp, 0.0f, 1f);
			}
            if (XpProgressPreviewFillSprite != null)
            {
                XpProgressPreviewFillSprite.fillAmount = Mathf.Clamp((float)currentXp / (float)requiredXp, 0.0f, 1f);
            }
            if (XpStarProgressPreviewFillSprite != null)
            {
                XpStarProgressPreviewFillSprite.fillAmount = Mathf.Clamp((float)currentXp / (float)requiredXp, 0.0f, 1f);
            }
		}
	}

	/// <summary>
	/// Needs at least two RoadMapItems slots when fewer than two items come back. No items hides
	/// both slots, and one item hides the second slot. At most the first two items are shown, and
	/// never more than the slots available.
	/// </summary>
	private void SetRoadMapItems()
	{
		items = ItemController.Instance.GetRoadMapItemsForLevel(nextLevel);
		if (items.Count == 0)
		{
			RoadMapItems[0].gameObject.SetActive(false);
			RoadMapItems[1].gameObject.SetActive(false);
			return;
		}
		if (items.Count == 1)
		{
			RoadMapItems[1].gameObject.SetActive(false);
		}
		int num = 0;
		foreach (Item current in items)
		{
			if (num >= RoadMapItems.Length)
			{
				return;
			}
            if (num < 2)
            {
                RoadMapItems[num].InitRoadMapItem(current, true);
            }
            num++;
		}
	}
}
