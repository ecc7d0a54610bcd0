/*
 * Displays one star on a scrolling level road map: a level label, an owned/total item counter, a
 * star fill, an expandable item list and an optional featured item. Init supplies the scroll view,
 * panel and row offset. While the view is dragged, Update reuses the star by moving it
 * starOffset+1 rows of 200 units and shifting Level by the same count, and SetStarInfos then
 * redraws it for the new level. The show and hide methods set their open flags and start named
 * coroutines that stop their opposite and drive iTween; FadeInOut and SetFillAmount are iTween
 * update callbacks. InitNewItemEffect followed by ShowNewItemEffect plays the level-up sequence on
 * the star for the player's current level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoadMapStar : MonoBehaviour
{
	/// <summary>
	/// RoadMapItem components created under Grid; the list is rebuilt only when wasOpenBefore is
	/// false.
	/// </summary>
	private List<RoadMapItem> roadMapItems = new List<RoadMapItem>();
	private const float tweeningTime = 0.5f;
	
	/// <summary>
	/// The collapsed scale of the item list, used in Awake, InitNewItemEffect and the hide tween.
	/// </summary>
	private const float scaleFactor = 0.0001f;
	public int Level;
	
	public enum Orientation { Left, Right }
	
	public Orientation StarOrientation;
	
	public UIWidget ItemList;
	public UIWidget Amount;
	
	public GameObject FeaturedItem;
	public GameObject NewItemEffect;
	public GameObject NewStarLevelEffect;
	
	public UILabel LabelAmount;
	public UILabel LabelLevel;
	
	public UISprite SpriteStar;
	public UISprite AmountBackground;
	public UISprite ItemBackground;
	
	public UIGrid Grid;
	
	public GameObject RoadMapItem;
	
	private GameObject CurrentFeaturedItem;
	
	private UIScrollView scrollView;
	private UIPanel panel;
	
	/// <summary>
	/// Set by Init to minus and plus starOffset*100; these are the offset-adjusted y thresholds at
	/// which the star is moved.
	/// </summary>
	public float min;
	public float max;
	
	private List<Item> items;
	/// <summary>
	/// SetStarInfos resets this, so the item entries are rebuilt the next time the list opens after
	/// a level change.
	/// </summary>
	private bool wasOpenBefore = false;
	
	private bool isOpen = false;
	private bool isFeatureShown = true;

	private int owned;
	
	private int starOffset;
	
	/// <summary>
	/// Last clip offset y. Comparing it with the current one each frame shows the drag direction.
	/// </summary>
	private float lastScrollOffset;

	private UIWidget widget;

	public void InitNewItemEffect()
	{	
		// Only the current level's star is collapsed and emptied, so ShowNewItemEffect can animate
		// it from nothing.
		if (Level == LevelController.Instance.GetCurrentLevel())
		{
			ItemList.alpha = 0;
			ItemList.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
			isOpen = false;
			SpriteStar.fillAmount = 0;
		}
	}
	
	public void ShowNewItemEffect()
	{	
		if (Level != LevelController.Instance.GetCurrentLevel()) return;

		ShowItems(true);
		
		foreach (RoadMapItem item in roadMapItems)
		{
			NGUITools.AddChild(item.gameObject, NewItemEffect);	
		}
		
		if (Level == LevelController.Instance.GetCurrentLevel())
		{
			SpriteStar.fillAmount = 0;
			
			SoundController.Instance.PlayOneShot("Sounds/GUI/StarFliesUp_Var1", SoundController.SoundLayer.Fx);
			
			// The fill tweens from 0 to 1 over 1.5 s after a 0.5 s delay through SetFillAmount.
			// The star effect is invoked at 1.5 s, while the fill is still running until 2.0 s.
			iTween.ValueTo(gameObject, iTween.Hash("delay", 0.5f, "from", 0, "to", 1f, "easetype",  iTween.EaseType.easeInOutSine, "time", 1.5f, "onupdate", "SetFillAmount", "onupdatetarget", gameObject));
			Invoke("ShowNewStarLevelEffect", 1.5f);
		}
	}
	
	private void ShowNewStarLevelEffect()
	{
		SoundController.Instance.PlayOneShot("Sounds/GUI/GUIIngamePoints_Var1", SoundController.SoundLayer.Fx);
		NGUITools.AddChild(SpriteStar.gameObject, NewStarLevelEffect);
	}
	
	private void Awake()
	{
		widget = GetComponent<UIWidget>();
		
		ItemList.alpha = 0;
		ItemList.transform.localScale = Vector3.one * scaleFactor;
	}
	
	void Update()
	{	
		// A rising clip offset checks the upper bound and a falling one the lower bound; an equal
		// offset moves nothing.
		if (scrollView.isDragging)
		{
			if (panel.clipOffset.y > lastScrollOffset)
			{			
				CalcUpperPosition();
			}
				
			if (panel.clipOffset.y < lastScrollOffset)
			{
				CalcLowerPosition();
			}
				
			lastScrollOffset = panel.clipOffset.y;
		}
	}
	
	private void CalcUpperPosition()
	{
		Vector3 pos = transform.localPosition;
		
		// Example with starOffset 4: min is -400. When y minus the last offset reaches -400, the
		// star jumps up 1000 units and Level rises by 5, but only if the new level stays at most
		// 100.
		if (pos.y - lastScrollOffset <= min && Level + (starOffset + 1) < 101)
		{
			pos.y += (starOffset + 1)*200;
			transform.localPosition = pos;
			Level += starOffset+1;
			SetStarInfos();
		}
	}
	
	private void CalcLowerPosition()
	{
		Vector3 pos = transform.localPosition;
		
		// The mirror case moves down by the same step and keeps Level at 0 or above.
		if (pos.y - lastScrollOffset >= max && Level - (starOffset + 1) >= 0)
		{
			pos.y -= (starOffset + 1)*200;
			transform.localPosition = pos;
			Level -= starOffset+1;
			SetStarInfos();
		}
	}
	
	public void OnValueChanged(bool changed)
	{
	}
	
	public void Init(UIScrollView sView, UIPanel scrollPanel, int offset)
	{
		this.scrollView = sView;
		this.panel = scrollPanel;
		this.starOffset = offset;

		SetStarInfos();
		
		// Example with offset 4: min -400 and max 400, half of the four rows of 200 that the star
		// spans.
		this.min = -starOffset*200f/2f;
		this.max = starOffset*200f/2f;
	}
	
	void SetStarInfos()
	{	
		wasOpenBefore = false;
		LabelLevel.text = string.Empty + Level;
		gameObject.name = "Level_"+Level;
		
		int playerLevel = LevelController.Instance.GetCurrentLevel();
		
		// Counts items with an Amount above 0, giving a label such as "2/5".
		owned = 0;

		items = ItemController.Instance.GetRoadMapItemsForLevel(Level);
		foreach (Item itm in items)
		{
			if (itm.Amount > 0)
				owned++;
			ItemBackground.height = Mathf.RoundToInt(Grid.cellHeight*items.Count+40);
		}
		LabelAmount.text = string.Empty + owned + "/" + items.Count;
		
		if (Level <= playerLevel)
		{
			AmountBackground.spriteName = "bgQuestCounter";
			ItemBackground.alpha = 1.0f;
			LabelAmount.alpha = 1.0f;
		}
		else
		{
			AmountBackground.spriteName = "bgCounterRose";
			ItemBackground.alpha = 0.75f;
			LabelAmount.alpha = 0.75f;
		}
		
		// Gold only when every item is owned and the list is not empty, so an empty level never
		// turns gold. Here the counter background is overridden to orange whatever the level check
		// chose.
		if (owned == items.Count && items.Count > 0)
		{
			SpriteStar.spriteName = "iconStarGold";
			ItemBackground.spriteName = "bgRoadmapOrange";
			AmountBackground.spriteName = "bgCounterOrange";
		}
		else
		{
			SpriteStar.spriteName = "iconStarLevelUp";
			ItemBackground.spriteName = "bgRoadmapPink";
		}

		if (Level <= playerLevel)
			SpriteStar.fillAmount = 1;
		else
			SpriteStar.fillAmount = 0;
		
		// Clears the grid's children; because wasOpenBefore is now false, ShowItems recreates
		// them.
		Helpers.ClearSlot(Grid.gameObject);
		
		// Level 0 is forced to Left orientation with its counter hidden, and ShowItems refuses to
		// open it.
		if (Level == 0)
		{
			StarOrientation = Orientation.Left;
			Amount.alpha = 0;
		}
		else if (items.Count == 0)
		{
			Amount.alpha = 0;
		}
		else
			Amount.alpha = 1;
		
		// Low-quality devices stop here, before the featured item is replaced.
		if (!DeviceSettings.Instance.IsHighQuality())
		{
			return;
		}
		
		if (CurrentFeaturedItem != null)
			Destroy (CurrentFeaturedItem);
		
		// The featured prefab is looked up by level number; when no prefab exists, no new featured
		// item is added.
		GameObject resource = Resources.Load("Prefabs/RoadMap/FeaturedItemLevel" + Level) as GameObject;
		if (resource != null)
			CurrentFeaturedItem = NGUIHelpers.AddChildAtPosition(FeaturedItem, resource, resource.transform.localPosition);
	}
	
	public void ShowItems(bool forLevelUp = false)
	{
		// Opening is guarded by isOpen, so repeated calls do nothing until HideItems.
		if (isOpen || Level == 0)
			return;
		
		isOpen = true;
		
		if (!wasOpenBefore)
		{
			roadMapItems.Clear();
			foreach (Item itm in items)
			{
				GameObject item = NGUITools.AddChild(Grid.gameObject, RoadMapItem);
				RoadMapItem roadMapItem = item.GetComponent<RoadMapItem>();
				roadMapItem.InitRoadMapItem(itm, false, forLevelUp);
				
				roadMapItems.Add(roadMapItem);
			}
			
			wasOpenBefore = true;
		}
		
		// An empty level is marked open with nothing to animate.
		if (items.Count == 0)
			return;
		
		StartCoroutine("StartShowAnimation");
	}
	
	public void HideItems()
	{
		if (!isOpen)
			return;
		
		isOpen = false;
		
		// An empty level hides its counter instead of running the hide tween.
		if (items.Count == 0)
		{
			Amount.alpha = 0;
			return;
		}
		
		StartCoroutine("StartHideAnimation");
	}
	
	public void ShowFeaturedItem()
	{
		if (!DeviceSettings.Instance.IsHighQuality())
		{
			return;
		}
		
		// isFeatureShown starts true, so ShowFeaturedItem has no effect until HideFeaturedItem has
		// run.
		if (isFeatureShown)
			return;
		
		isFeatureShown = true;
		StartCoroutine("StartShowFeaturedItemAnimation");
	}
	
	public void HideFeaturedItem()
	{
		if (!isFeatureShown)
			return;
		
		isFeatureShown = false;
		StartCoroutine("StartHideFeaturedItemAnimation");
	}
	
	private IEnumerator StartShowAnimation()
	{	
		// Stopping by name only works because these coroutines are started with their string
		// names.
		StopCoroutine("StartHideAnimation");
		
		// The grid repositions and several frames pass before the list is shown and its tweens are
		// replaced.
		Grid.repositionNow = true;
		yield return new WaitForEndOfFrame();
			
		ItemList.gameObject.SetActive(true);
		
		yield return new WaitForEndOfFrame();
		iTween.Stop(ItemList.gameObject);
		yield return new WaitForEndOfFrame();
		
		ItemList.gameObject.transform.localScale = Vector3.one;
		// Scale is reset to full, then punched while alpha fades from 0 to 1 over 0.5 s.
		iTween.PunchScale(ItemList.gameObject, new Vector3(3, 1, 0), tweeningTime);
		iTween.ValueTo(ItemList.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", tweeningTime, "easetype", iTween.EaseType.easeInOutQuint, "onupdate", "FadeInOut", "onupdatetarget", gameObject));
		
		yield return new WaitForSeconds(0.5f);
	}
	
	private IEnumerator StartHideAnimation()
	{	
		StopCoroutine("StartShowAnimation");
		iTween.Stop(ItemList.gameObject);
		
		yield return new WaitForEndOfFrame();
		
		iTween.PunchScale(ItemList.gameObject, new Vector3(2.0f, 1, 0), tweeningTime/2);
		// Scale shrinks back to scaleFactor and alpha fades from its current value over 0.25 s;
		// the list is deactivated after that wait.
		iTween.ScaleTo(ItemList.gameObject, iTween.Hash("scale", Vector3.one*scaleFactor, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInOutQuint, "time", tweeningTime/2));
		iTween.ValueTo(ItemList.gameObject, iTween.Hash("from", ItemList.alpha, "to", 0f, "time", tweeningTime/2, "easetype", iTween.EaseType.easeInOutQuint, "onupdate", "FadeInOut", "onupdatetarget", gameObject));
		
		yield return new WaitForSeconds(tweeningTime/2);
		ItemList.gameObject.SetActive(false);
	}
	
	private IEnumerator StartShowFeaturedItemAnimation()
	{
		StopCoroutine("StartHideFeaturedItemAnimation");
		
		iTween.Stop(FeaturedItem);
		yield return new WaitForEndOfFrame();
		
		FeaturedItem.SetActive(true);
		iTween.MoveTo(FeaturedItem, iTween.Hash("x", 0 , "islocal", true, "easetype", iTween.EaseType.easeInOutQuint, "time", tweeningTime/2));
	}
	
	private IEnumerator StartHideFeaturedItemAnimation()
	{
		StopCoroutine("StartShowFeaturedItemAnimation");
		
		iTween.Stop(FeaturedItem);
		yield return new WaitForEndOfFrame();
	
		// Slides off 500 units, to -500 for Right stars and +500 for Left stars, over 0.25 s. The
		// item is deactivated after the full 0.5 s.
		iTween.MoveTo(FeaturedItem, iTween.Hash("x", StarOrientation == Orientation.Right ? -500 : 500, "islocal", true, "easetype", iTween.EaseType.easeInOutQuint, "time", tweeningTime/2));
		
		yield return new WaitForSeconds(tweeningTime);	
		FeaturedItem.SetActive(false);
	}
	
	
	/// <summary>
	/// Called by name from iTween's onupdate, so the name must match the strings above.
	/// </summary>
	private void FadeInOut(float alpha)
	{
		ItemList.alpha = alpha;
	}
	
	private void SetFillAmount(float value)
	{
		SpriteStar.fillAmount = value;
	}
}
