/*
 * Scrolls a child label back and forth inside a clipped NGUI panel when the text is wider than the
 * visible area. OnEnable measures the label and panel, optionally resizes the clip region, and
 * starts an iTween ping-pong between two x positions. FixedUpdate re-runs that setup whenever the
 * label width changes.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class ScrollLabel : MonoBehaviour
{
	public bool Resize;

	[Range(0f, 1f)]
	public float TargetSize;

	private UILabel textLabel;

	public int OffsetWidth;

	private UIPanel panel;

	private float startX;

	private float endX;

	private float scrollTime;

	private int textLabelWidth;

	/// <summary>
	/// Also called from FixedUpdate after a width change; it recomputes both ends from scratch.
	/// </summary>
	private void OnEnable()
	{
		textLabel = GetComponentInChildren<UILabel>();
		if (textLabel == null)
		{
			return;
		}
		panel = GetComponent<UIPanel>();
		textLabelWidth = textLabel.width;
		// Sets the clip width to TargetSize of the UIHelper width plus OffsetWidth, and moves the
		// clip offset by half that width.
		if (Resize && (bool)UIHelper.Instance)
		{
			panel.baseClipRegion = new Vector4(0f, 0f, UIHelper.Instance.GetWidth() * TargetSize + (float)OffsetWidth, panel.baseClipRegion.w);
			panel.clipOffset = new Vector2((UIHelper.Instance.GetWidth() * TargetSize + (float)OffsetWidth) / 2f, 0f);
		}
		// Worked example: label width 300, view width 200, clip offset 0 gives startX 50 and endX
		// -50. The integer division means a width of 301 also counts as 150.
		startX = (float)(textLabel.width / 2) - panel.GetViewSize().x / 2f + panel.clipOffset.x;
		endX = 0f - ((float)(textLabel.width / 2) - panel.GetViewSize().x / 2f) + panel.clipOffset.x;
		textLabel.transform.localPosition = new Vector3(startX, textLabel.transform.localPosition.y, textLabel.transform.localPosition.z);
		if (textLabel.width > panel.GetViewSize().x)
		{
			textLabel.transform.localPosition = new Vector3(startX, textLabel.transform.localPosition.y, textLabel.transform.localPosition.z);
			// Travels 50 units per second: a 100-unit overflow scrolls in 2 s, before the 2 s
			// delay.
			scrollTime = (textLabel.width - panel.GetViewSize().x) / 50f;
			scrollToEnd();
		}
	}

	private void OnDisable()
	{
		if (!(textLabel == null) && !(textLabel.gameObject == null))
		{
			iTween.Stop(textLabel.gameObject);
		}
	}

	private void FixedUpdate()
	{
		if (!(textLabel == null) && textLabelWidth != textLabel.width)
		{
			iTween.Stop(textLabel.gameObject);
			textLabelWidth = textLabel.width;
			OnEnable();
		}
	}

	private void scrollToEnd()
	{
		// Each move, on completion, starts the opposite move on this object, so the label swings
		// endlessly until iTween.Stop.
		iTween.MoveTo(textLabel.gameObject, iTween.Hash("delay", 2f, "x", endX, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", scrollTime, "oncomplete", "scrollToStart", "oncompletetarget", base.gameObject));
	}

	private void scrollToStart()
	{
		iTween.MoveTo(textLabel.gameObject, iTween.Hash("delay", 2f, "x", startX, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", scrollTime, "oncomplete", "scrollToEnd", "oncompletetarget", base.gameObject));
	}
}
