/*
 * Editor tool, run from the component's context menu, that lays out star objects for levels 0
 * through EntryCount using the same alternating left/right, 200-unit spacing as the runtime road
 * map. It then sizes the object's BoxCollider to cover the column. With EntryCount 5 it makes six
 * stars and a collider 1100 high, centred at 550.
 */
using UnityEngine;

public class RoadMapCreator : MonoBehaviour
{
	public UITexture TextureBg;
	public GameObject RoadMapStarLeft;
	public GameObject RoadMapStarRight;
	/// <summary>
	/// Inclusive upper level, so EntryCount + 1 stars are created.
	/// </summary>
	public int EntryCount;

    [ContextMenu ("CreateRoadMap")]
	private void CreateRoadMap()
	{
		for (int i = 0; i <= EntryCount; i++)
		{
			GameObject gameObject;
			if (i % 2 == 1)
			{
				gameObject = NGUITools.AddChild(this.gameObject, RoadMapStarLeft);
				gameObject.transform.localPosition = new Vector3(-100f, (float)((i - 1) * 200), 0f);
			}
			else
			{
				gameObject = NGUITools.AddChild(this.gameObject, RoadMapStarRight);
				gameObject.transform.localPosition = new Vector3(100f, (float)((i - 1) * 200), 0f);
			}
			gameObject.name = "Level_" + i;
			RoadMapStar component = gameObject.GetComponent<RoadMapStar>();
			component.Level = i;
			if (i == 0)
			{
				gameObject.GetComponent<UIToggle>().startsActive = true;
			}
		}
		Vector3 size = new Vector3(800f, (float)(100 + 200 * EntryCount), 1f);
		Vector3 center = new Vector3(0f, size.y / 2f, 0f);
		BoxCollider boxCollider = base.gameObject.GetComponent<BoxCollider>();
		boxCollider.size = size;
		boxCollider.center = center;
	}
}
