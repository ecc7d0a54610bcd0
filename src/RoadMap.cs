/*
 * Builds the scrollable level road map, a vertical column of star objects that alternate left and
 * right, 200 units apart. The column covers eight levels around the current one, with the frog
 * placed on the current level's star. Every frame the star nearest the scroll position shows its
 * items, and the cloud textures scroll with the panel. A level-up sequence runs
 * InitLevelUpAnimation, then PlayLevelUpAnimation, then ShowNewItemEffect. The flag set by the
 * first call pauses the per-frame star selection until the last call clears it.
 */
using System.Collections;
using UnityEngine;

public class RoadMap : MonoBehaviour
{
	private const int Capacity = 7;
	public UIPanel RoadMapScrollPanel;
	public UIScrollView ScrollView;
	public RoadMapFrog RoadMapFrog;
	public GameObject Stars;
	public GameObject RoadMapWay;
	public GameObject RoadMapStarLeft;
	public GameObject RoadMapStarRight;
	private System.Collections.Generic.List<RoadMapStar> roadMapStars;
	private UITexture cloudBackgroundTexture;
	private UITexture cloudForegroundTexture;
	/// <summary>
	/// While true, Update still moves the clouds but skips clip-offset and star-visibility updates.
	/// </summary>
	private bool isPlayingLevelUpAnimation;

	/// <summary>
	/// The window starts three levels below the current one, clamped at zero and pulled back near
	/// the top. With a maximum of 50, level 10 gives begin 7, level 2 gives 0, and level 48 gives
	/// 43, since 45 + 7 exceeds 50. The clip offset of (level − 1) × 200 matches the stars' y
	/// positions, so the current star is in view: level 10 gives 1800.
	/// </summary>
	public void InitRoadMap()
	{
		int minBegin = 0;
		int maxLevel = LevelController.Instance.GetMaxLevel();
		int currentLevel = LevelController.Instance.GetCurrentLevel();
		roadMapStars = new System.Collections.Generic.List<RoadMapStar>();
		int begin;
		if (currentLevel - 3 < minBegin)
		{
			begin = minBegin;
		}
        else if (currentLevel - 3 + Capacity > maxLevel)
        {
            begin = maxLevel - Capacity;
        }
        else
        {
			begin = currentLevel - 3;
		}
		this.CreateRoadMap(begin, currentLevel);
        Vector2 clipOffset = RoadMapScrollPanel.clipOffset;
        clipOffset.y = (float)((currentLevel - 1) * 200);
        RoadMapScrollPanel.clipOffset = clipOffset;
        Vector3 localPosition = RoadMapScrollPanel.transform.localPosition;
        localPosition.y = -clipOffset.y;
        RoadMapScrollPanel.transform.localPosition = localPosition;
        RoadMapWay.GetComponent<Renderer>().material.SetFloat("_FillMeter", LevelController.Instance.GetCurrentProgress());
	}

	/// <summary>
	/// Puts the frog back on the previous level's star before the jump, and sets every star's
	/// new-item effect up ahead of ShowNewItemEffect.
	/// </summary>
	public void InitLevelUpAnimation()
	{
		isPlayingLevelUpAnimation = true;
		for (int i = 0; i < roadMapStars.Count; i++)
		{
			RoadMapStar roadMapStar = roadMapStars[i];
			if (roadMapStar.Level == LevelController.Instance.GetCurrentLevel() - 1)
			{
				RoadMapFrog.SetFrog(roadMapStar.gameObject.transform.localPosition);
			}
			roadMapStar.InitNewItemEffect();
		}
	}

    [ContextMenu ("PlayLevelUpAnimation")]
	public void PlayLevelUpAnimation()
	{
		// A zero vector means the star was not found, so the jump is skipped if either level lies
		// outside the built window.
		Vector3 from = default(Vector3);
		Vector3 to = default(Vector3);
		for (int i = 0; i < roadMapStars.Count; i++)
		{
			RoadMapStar roadMapStar = roadMapStars[i];
			if (roadMapStar.Level == LevelController.Instance.GetCurrentLevel() - 1)
			{
				from = roadMapStar.gameObject.transform.localPosition;
			}
			if (roadMapStar.Level == LevelController.Instance.GetCurrentLevel())
			{
				to = roadMapStar.gameObject.transform.localPosition;
			}
		}
		if (from == default(Vector3) || to == default(Vector3))
		{
			return;
		}
		RoadMapFrog.SetFrog(from);
		RoadMapFrog.SetFrogForLevelUp(from, to);
	}

	public void HideFeaturedItems()
	{
		for (int i = 0; i < roadMapStars.Count; i++)
		{
			RoadMapStar roadMapStar = roadMapStars[i];
			if (roadMapStar != null)
			{
				roadMapStar.HideFeaturedItem();
			}
		}
	}

	public void ShowNewItemEffect()
	{
		for (int i = 0; i < roadMapStars.Count; i++)
		{
			RoadMapStar roadMapStar = roadMapStars[i];
			roadMapStar.InitNewItemEffect();
			roadMapStar.ShowNewItemEffect();
		}
		isPlayingLevelUpAnimation = false;
	}

	void Awake()
	{
		this.InitRoadMap();
	}

	void OnEnable()
	{
		StartCoroutine(SetAnchor());
		// The cloud textures stay null until this delayed call finds a DashBoard. Until then,
		// SetCloudBackgroundTextureOffset does nothing.
		Invoke("SetCloudBackgroundReferences", 0.5f);
	}

	private void SetCloudBackgroundReferences()
	{
		GameObject firstFullScreenPanelFromStack = GUIController.Instance.GetFirstFullScreenPanelFromStack();
		if (firstFullScreenPanelFromStack == null || firstFullScreenPanelFromStack.GetComponent<DashBoard>() == null)
		{
			return;
		}
		this.cloudBackgroundTexture = firstFullScreenPanelFromStack.GetComponent<DashBoard>().CloudBackgroundTexture;
		this.cloudForegroundTexture = firstFullScreenPanelFromStack.GetComponent<DashBoard>().CloudForegroundTexture;
	}

	void Update()
	{
		// The offset is the panel's scroll divided by 750. A panel y of −1500 gives 2: the
		// background's uv y becomes 1 and the foreground's becomes 2.
		this.SetCloudBackgroundTextureOffset(-RoadMapScrollPanel.transform.localPosition.y / 750f);
		if (this.isPlayingLevelUpAnimation)
		{
			return;
		}
        RoadMapScrollPanel.clipOffset = new Vector2(0f, -ScrollView.transform.localPosition.y);
		int index = 0;
		// Picks the star whose y, added to the scroll view's y, is closest to zero, which is the
		// star scrolled to the reference point. Only that star shows its items.
		float closestDistance = 50000f;
		for (int i = 0; i < this.roadMapStars.Count; i++)
		{
			if (Mathf.Abs(ScrollView.gameObject.transform.localPosition.y + this.roadMapStars[i].gameObject.transform.localPosition.y) < closestDistance)
			{
				closestDistance = Mathf.Abs(ScrollView.gameObject.transform.localPosition.y + this.roadMapStars[i].gameObject.transform.localPosition.y);
				index = i;
			}
		}
		for (int j = 0; j < this.roadMapStars.Count; j++)
		{
			if (j != index)
			{
				this.roadMapStars[j].HideItems();
			}
		}
		this.roadMapStars[index].ShowItems(false);
	}

	private void SetCloudBackgroundTextureOffset(float newValue)
	{
		if (this.cloudBackgroundTexture == null || this.cloudForegroundTexture == null)
		{
			return;
		}
		Rect uvRect = this.cloudBackgroundTexture.uvRect;
		uvRect.y = newValue / 2f;
		this.cloudBackgroundTexture.uvRect = uvRect;
		uvRect = this.cloudForegroundTexture.uvRect;
		uvRect.y = newValue;
		this.cloudForegroundTexture.uvRect = uvRect;
	}

	private void SetForegroundTexture(float newValue)
	{
		Rect uvRect = this.cloudForegroundTexture.uvRect;
		uvRect.y = newValue;
        cloudForegroundTexture.uvRect = uvRect;
	}

	/// <summary>
	/// Waits frame by frame until the object has a parent, then anchors the scroll panel to the
	/// nearest UIWidget above it with fixed insets. With no such widget, the panel is left
	/// unanchored.
	/// </summary>
	private IEnumerator SetAnchor()
	{
		while (gameObject.transform.parent == null)
		{
			yield return new WaitForEndOfFrame();
		}
		UIWidget anchor = NGUITools.FindInParents<UIWidget>(this.gameObject);
		if (anchor == null)
		{
			yield break;
		}
		this.RoadMapScrollPanel.SetAnchor(anchor.transform);
		this.RoadMapScrollPanel.updateAnchors = UIRect.AnchorUpdate.OnEnable;
		this.RoadMapScrollPanel.leftAnchor.absolute = 0;
		this.RoadMapScrollPanel.rightAnchor.absolute = 0;
		this.RoadMapScrollPanel.bottomAnchor.absolute = 84;
		this.RoadMapScrollPanel.topAnchor.absolute = -60;
		this.RoadMapScrollPanel.ResetAndUpdateAnchors();
		yield break;
	}

	private void CreateRoadMap(int start, int lv)
	{
		// The inclusive bound builds Capacity + 1 stars, levels start through start + 7. Odd
		// levels use the left prefab at x −100, and even levels use the right prefab at x 100. A
		// star's y is (level − 1) × 200.
		for (int i = start; i <= Capacity + start; i++)
		{
			GameObject starObject;
			if (i % 2 == 1)
			{
				starObject = NGUITools.AddChild(this.Stars, this.RoadMapStarLeft);
				starObject.transform.localPosition = new Vector3(-100f, (float)((i - 1) * 200), 0f);
			}
			else
			{
				starObject = NGUITools.AddChild(this.Stars, this.RoadMapStarRight);
				starObject.transform.localPosition = new Vector3(100f, (float)((i - 1) * 200), 0f);
			}
			starObject.name = "Level_" + i;
			RoadMapStar roadMapStar = starObject.GetComponent<RoadMapStar>();
			this.UpdateRoadMapStar(roadMapStar, i);
			if (i == 0)
			{
				starObject.GetComponent<UIToggle>().startsActive = true;
			}
			if (i == lv)
			{
				this.RoadMapFrog.SetFrog(starObject.transform.localPosition);
			}
			this.roadMapStars.Add(roadMapStar);
		}
		// The collider size is fixed and does not depend on the window that was built.
		Vector3 size = new Vector3(600f, 20200f, 1f);
		Vector3 center = Vector3.zero;
		BoxCollider starsCollider = this.Stars.GetComponent<BoxCollider>();
		starsCollider.size = size;
		center.y = 10000f;
		starsCollider.center = center;
	}

	private void UpdateRoadMapStar(RoadMapStar roadMapStar, int level)
	{
		roadMapStar.Level = level;
		roadMapStar.Init(this.ScrollView, this.RoadMapScrollPanel, 7);
	}
}
