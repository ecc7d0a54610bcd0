/*
 * Sets the panel's clip width to the screen width at an 800-unit height, minus WidthOffset, and
 * scales clip x to match. Example: 1280x800 gives 1280, and x 100 on width 640 becomes 200.
 */
using UnityEngine;

public class PanelClippingSize : MonoBehaviour {

	private UIPanel uiPanel;
	public int WidthOffset;
	
	void Awake () {
		uiPanel = GetComponent<UIPanel>();
		CalculateWidth();
	}
	
	private void CalculateWidth()
	{
		int scrW = Screen.width * 800 / Screen.height - WidthOffset;
		Vector4 ClipRegion = uiPanel.baseClipRegion;
		
		ClipRegion.x = ClipRegion.x * scrW / ClipRegion.z;
		ClipRegion.z = scrW;
		
		uiPanel.baseClipRegion = ClipRegion;
	}
}
