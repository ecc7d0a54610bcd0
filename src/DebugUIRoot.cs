/*
 * Logs the UIRoot active height and its pixel size adjustment once on start.
 */
using UnityEngine;

public class DebugUIRoot : MonoBehaviour {
	UIRoot uiRoot;

	void Start () {
		uiRoot = this.GetComponent<UIRoot>();
		DebugController.LogWarning("PixelAdjustment for"+ uiRoot.activeHeight + " " + uiRoot.GetPixelSizeAdjustment(uiRoot.activeHeight));
	}
}
