using UnityEngine;

/// <summary>
/// This class handles the rendering to a Rendertarget and the scaling for any resolution to the targets
/// </summary>
public class RenderTargetRenderer : MonoBehaviour {

	public static RenderTargetRenderer Instance;

	/// <summary>
	/// The plane game object, display rendertarget.
	/// </summary>
	public GameObject plane;
	/// <summary>
	/// The targeted rendtertarget.
	/// </summary>
	public RenderTexture Rt;

	/// <summary>
	/// The background camera.
	/// </summary>
	private Camera backgroundCamera;

    /// <summary>
    /// whether this is feature is enabled or not (it should be disabled when the emulator is loaded)
    /// </summary>
    public bool isEnabled = true;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		Instance = this;
		GameObject bgCam= GameObject.FindGameObjectWithTag("BackgroundCamera");
		if(bgCam != null) {
			backgroundCamera = bgCam.camera;
		}
	}

	/// <summary>
	/// Setups the camera.
	/// </summary>
	/// <param name="width">Width of the render texture.</param>
	/// <param name="height">Height of the render texture.</param>
	/// <param name="enableAntiAliasing">If set to <c>true</c> enable anti aliasing.</param>
	public void SetupCamera(int width, int height , bool enableAntiAliasing = false) {
        if (isEnabled)
        {
            if (Rt)
            {
                // Unbind the old texture first so the active render target never points at a
                // destroyed object.
                if (RenderTexture.active == Rt)
                {
                    RenderTexture.active = null;
                }
                // Destroyed at once, not at frame end, so the old and new textures are never held
                // together.
                DestroyImmediate(Rt);
                Rt = null;
            }

            //Setup the rendertexture with the given dimensions.
            Rt = new RenderTexture(width, height, 16);
            Rt.wrapMode = TextureWrapMode.Clamp;
            Rt.filterMode = FilterMode.Bilinear;
            // DontSave textures are neither saved nor unloaded automatically, hence the explicit
            // destroy above.
            Rt.hideFlags = HideFlags.DontSave;
            Rt.isPowerOfTwo = false;

            // The sample count must be set before Create() is called.
            if (enableAntiAliasing)
            {
                Rt.antiAliasing = 8;
            }

            //Create and clear the texture
            Rt.Create();
            RenderTexture.active = Rt;
            // Clear colour and depth to transparent black so the first frame shows no leftover
            // memory.
            GL.Clear(true, true, new Color(0f, 0f, 0f, 0f));
            RenderTexture.active = null;

            //Set the rendertexture as targettexture for all cameras:
            if (backgroundCamera != null)
            {
                backgroundCamera.targetTexture = Rt;
            }
            Camera.main.targetTexture = Rt;
            //Set watermark camera traget as well (if watermark is enabled)
            if (Watermark.Instance != null)
            {
                Camera watermarkCamera = Watermark.Instance.WatermarkCamera;
                if (watermarkCamera != null)
                {
                    watermarkCamera.targetTexture = Rt;
                }
            }

            //Set the texture of the "display screen" material
            Material plane_mat = plane.GetComponent<MeshRenderer>().material;
            // Rebind on every call, since Rt is a new texture each time.
            plane_mat.SetTexture("_MainTex",Rt as Texture);
        }
        else
        {
            camera.targetTexture = null;
        }
	}
}
