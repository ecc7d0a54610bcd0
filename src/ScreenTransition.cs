/*
 * Plays a screen transition on high-quality devices. OnEnable stores the current resolution
 * setting and lowers or keeps the resolution, and Update raises Blend from 0. OnPostRender draws
 * the RenderTargetRenderer texture over the screen using Blend and BlendDirection. Once Blend
 * passes 0.99, Update restores the stored resolution, may add a frog, and disables the component.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Other/Screen Transition")]
public class ScreenTransition : ImageEffectBase
{
    public enum OverlayBlendMode
    {
        Blend, 
        Directional
    }

    public OverlayBlendMode BlendMode = OverlayBlendMode.Blend;
    [Range(0, 1f)]
    public float Blend = 0f;

    public Vector2 BlendDirection;

    int width = 0;
    int height = 0;

	DeviceSettings.ResolutionSettings oldResolutionSettings;

    void Update()
    {
        if (Blend < 1f)
        {
            // Blend rises by 2 per second, so at 60 fps each frame adds about 0.033 and the
            // transition takes about 30 frames, or half a second.
            Blend += Time.deltaTime * 2f;
            
            if (Blend > 0.99f)
            {
                MyQualitySetting backFromFreezeMyQualitySetting = new MyQualitySetting();
                backFromFreezeMyQualitySetting.Resolution = new MyResolution();
                backFromFreezeMyQualitySetting.Resolution.ResolutionSettings = oldResolutionSettings;
                DeviceSettings.Instance.ChangeResolution(backFromFreezeMyQualitySetting);

                if (BlendDirection == new Vector2(1f,-1f) && !FirstThreeMinutesController.Instance.IsInTutorial())
                {
                    MainMenuController.Instance.AddFrogFromMainCamera();      
                }   
                this.enabled = false;           
            }
        }
    }

    private void OnEnable()
    {
        // Without DeviceSettings, or on a lower-quality device, the component disables itself, so
        // neither the resolution change nor the blend runs.
        if (DeviceSettings.Instance == null || !DeviceSettings.Instance.IsHighQuality())
        {
            this.enabled = false;
            return;
        }

        // Resetting Blend means each enable replays the transition from the start.
        Blend = 0f;
        oldResolutionSettings = DeviceSettings.Instance.currentResolutionSettings;
        MyQualitySetting myQualitySetting = new MyQualitySetting();
        myQualitySetting.Resolution = new MyResolution();

        //two third of the resolution if the normal one,because the background camera and the render target should be the same,
        //and when the background camera shows you are at gameplay, so you want performance
        if(RenderTargetRenderer.Instance != null && oldResolutionSettings == DeviceSettings.ResolutionSettings.KeepDefault)
        {
            // This setting lasts one frame, because DisableRenderTarget switches to KeepDefault at
            // the frame's end.
            myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.TwoOverThreeOfNativeResolution;
            StartCoroutine(DisableRenderTarget());
        }
        else
        {
            myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.KeepDefault;
        }
        DeviceSettings.Instance.ChangeResolution(myQualitySetting);
    }

	private IEnumerator DisableRenderTarget()
	{
		yield return new WaitForEndOfFrame();
		MyQualitySetting myQualitySetting = new MyQualitySetting();
		myQualitySetting.Resolution = new MyResolution();
		myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.KeepDefault;
		DeviceSettings.Instance.ChangeResolution(myQualitySetting);
	}

    private void OnPostRender()
    {
        if (RenderTargetRenderer.Instance == null)
            return;
        RenderTexture.active = null;
        material.SetVector("_UV_Transform", new Vector4(1f, 0f, 0f, 1f));
        // The shader receives the Update ramp here, so the visible transition follows Blend.
        material.SetFloat("_Blend", Blend);
        material.SetVector("_BlendDirection", BlendDirection);
        material.SetTexture("_Overlay", RenderTargetRenderer.Instance.Rt);
        Graphics.Blit(RenderTexture.active, (RenderTexture)null, material);
    }
}
