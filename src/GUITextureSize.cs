/*
 * Scales the attached UITexture to 480 units high with a screen-proportional width, capping the
 * width at 320 and shrinking the height to keep the aspect.
 */
using UnityEngine;

public class GUITextureSize : MonoBehaviour {

	private UITexture uiTexture;

	public int WidthOffset;

	void Awake() {
		uiTexture = GetComponent<UITexture> ();
		CalculateWidth ();
	}

	private void CalculateWidth(){
		int height = 480;
		int width = Screen.width * height / Screen.height;

		if (width > 320) {
			width = 320;
			height = width * Screen.height / Screen.width;
		}

		uiTexture.transform.localScale = new Vector3 (width, height, 1);

	}

}
