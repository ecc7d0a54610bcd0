/*
 * Gives the screenshot cameras a fresh screen-sized render target each time the component is
 * enabled. Any previous texture is released, and a new one with a 16-bit depth buffer is created
 * and cleared. All three cameras then render into it.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class ScreenshotCamera : MonoBehaviour {

	public RenderTexture rt;
	public Camera screenshotCamera;
	public Camera screenshotBackground;
	public Camera screenshotGUI;
	public GameObject AnchorTopLeft;
	public GameObject AnchorTopRight;
	public GameObject AnchorBottom;
	public BlurMobile BlurMobile;
	public UILabel Points;
	public UILabel Description;
	
	private void OnEnable() {
		if (rt) {
			// Unbinds the texture before destroying it, so the active render target never points
			// at a destroyed texture.
			if (RenderTexture.active == rt) {
				RenderTexture.active = null;
			}

			Object.DestroyImmediate(rt);
			rt = null;
		}

		rt = new RenderTexture(Screen.width, Screen.height, 16);
		rt.wrapMode = TextureWrapMode.Clamp;
		rt.filterMode = FilterMode.Bilinear;
		rt.hideFlags = HideFlags.DontSave;
		rt.isPowerOfTwo = false;
		rt.Create();
		RenderTexture.active = rt;
		GL.Clear(true, true, new Color(255, 0, 0, 0));
		RenderTexture.active = null;
		screenshotCamera.targetTexture = rt;
		screenshotBackground.targetTexture = rt;
		screenshotGUI.targetTexture = rt;
	}
}
