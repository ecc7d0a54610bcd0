using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Sizes of the NGUI screen (the UIRoot's virtual pixels) and small widget helpers. Lives on a GUI
// object; Instance is set in Awake.
public class UIHelper : MonoBehaviour
{
	public static UIHelper Instance;

	public float TweenTime = 0.5f;

	private UIRoot root;
	private Dictionary<GameObject, IEnumerator> fades = new Dictionary<GameObject, IEnumerator>();

	private void Awake()
	{
		Instance = this;
	}

	// The UI root above this object, else any in the scene.
	private UIRoot Root
	{
		get
		{
			if (root == null)
			{
				root = GetComponentInParent<UIRoot>();
				if (root == null)
				{
					root = FindObjectOfType<UIRoot>();
				}
			}
			return root;
		}
	}

	// Height of the UI in UI units: the root's active height, else the screen height.
	public float GetHeight()
	{
		return Root != null ? Root.activeHeight : Screen.height;
	}

	// Width of the UI in UI units, from the height and the screen's aspect: 768 high on 1024x768
	// gives 1024.
	public float GetWidth()
	{
		return GetHeight() * Screen.width / Screen.height;
	}

	// UI units per screen pixel across; a viewport x times this times Screen.width is a UI x.
	public float GetWidthOffsetFactor()
	{
		return GetWidth() / Screen.width;
	}

	// UI units per screen pixel upwards.
	public float GetHeightOffsetFactor()
	{
		return GetHeight() / Screen.height;
	}

	// Screen height over screen width, e.g. 0.75 on 1024x768.
	public float GetScreenRatio()
	{
		return (float)Screen.height / Screen.width;
	}

	// The screen point (pixels) of a world point seen by the main camera.
	public Vector2 WorldPointToScreenPoint(Vector3 worldPoint)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(worldPoint);
		return new Vector2(p.x, p.y);
	}

	// Sets the alpha of every widget on and below go, at once or with isTween faded over
	// TweenTime. The collider on go itself is turned on at an alpha of 1 and, with changeCollider,
	// off below 1 (the widget can't be tapped); a widget faded without it still takes taps.
	public void SetTransparencyAndColliderForWidget(GameObject go, float targetAlpha = 1f, bool changeCollider = false, bool isTween = false)
	{
		IEnumerator running;
		if (fades.TryGetValue(go, out running))
		{
			StopCoroutine(running);
			fades.Remove(go);
		}
		if (isTween)
		{
			running = FadeWidgets(go, targetAlpha);
			fades[go] = running;
			StartCoroutine(running);
		}
		else
		{
			foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			{
				w.alpha = targetAlpha;
			}
		}
		Collider c = go.GetComponent<Collider>();
		if (c != null && (changeCollider || targetAlpha >= 1f))
		{
			c.enabled = targetAlpha >= 1f;
		}
	}

	private IEnumerator FadeWidgets(GameObject go, float targetAlpha)
	{
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
		float[] from = new float[widgets.Length];
		for (int i = 0; i < widgets.Length; i++)
		{
			from[i] = widgets[i].alpha;
		}
		for (float t = 0f; t < TweenTime; t += Time.deltaTime)
		{
			for (int i = 0; i < widgets.Length; i++)
			{
				widgets[i].alpha = Mathf.Lerp(from[i], targetAlpha, t / TweenTime);
			}
			yield return null;
		}
		foreach (UIWidget w in widgets)
		{
			w.alpha = targetAlpha;
		}
		fades.Remove(go);
	}

	// Keeps the waiting clock (the panel holding the clock icon and the time label) centred: the
	// panel moves left by half the label's width, so a longer time text does not push it aside.
	public void SetWaitingClockToCenter(GameObject clockPanel, UILabel timeLabel)
	{
		Vector3 p = clockPanel.transform.localPosition;
		p.x = -timeLabel.width / 2f;
		clockPanel.transform.localPosition = p;
	}

	// The same centring for the softgate clock of a task.
	public void SetTaskSoftgateToCenter(GameObject clockPanel, UILabel softgateLabel)
	{
		SetWaitingClockToCenter(clockPanel, softgateLabel);
	}

	// Sets one side of the sprite to size and the other from the atlas sprite's aspect ratio.
	public static void ResizeSpriteWhileKeepingAspectRatio(UISprite sprite, int size, UIWidget.AspectRatioSource basedOn)
	{
		UISpriteData data = sprite.GetAtlasSprite();
		float aspect = data != null && data.height > 0 ? (float)data.width / data.height : (float)sprite.width / sprite.height;
		if (basedOn == UIWidget.AspectRatioSource.BasedOnHeight)
		{
			sprite.SetDimensions(Mathf.RoundToInt(size * aspect), size);
		}
		else
		{
			sprite.SetDimensions(size, Mathf.RoundToInt(size / aspect));
		}
	}
}
