/*
 * Hides the camera tagged BackgroundCamera and turns off the menu camera's acceleration-meter
 * sensitivity while enabled, then undoes both when disabled. OnEnable stores the current
 * resolution setting in oldResolutionSettings, and OnDisable passes that stored value back to
 * ChangeResolution. Coroutines delay the resolution reset by one end of frame and the camera hide
 * by two. After each render, the RenderTargetRenderer texture is drawn over the screen. During the
 * tutorial, both OnEnable and OnDisable skip all of this.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class FreezeBackground : ImageEffectBase
{
    int width = 0;
    int height = 0;

    /// <summary>
    /// The resolution in force when OnEnable ran, which OnDisable restores.
    /// </summary>
    DeviceSettings.ResolutionSettings oldResolutionSettings;
    Camera backgroundCamera;

    /// RenderTexture on disable (go to gameplay), so we just enable back the camera and change the quality resolution
    public void OnDisable()
    {
        // A failed OnEnable sets enabled to false, and that calls OnDisable straight away; this
        // null check makes that call do nothing.
        if (backgroundCamera == null)
        {
            return;
        }
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return;
        }
        backgroundCamera.gameObject.SetActive(true);

        if (MenuCamera.Instance != null)
        {
            MenuCamera.Instance.HandleAccelerationMeter3DSensitvity = true;
        }

        MyQualitySetting backFromFreezeMyQualitySetting = new MyQualitySetting();
        backFromFreezeMyQualitySetting.Resolution = new MyResolution();
        backFromFreezeMyQualitySetting.Resolution.ResolutionSettings = oldResolutionSettings;
        DeviceSettings.Instance.ChangeResolution(backFromFreezeMyQualitySetting);
    }

    /// <summary>
    /// RenderTexture on enable (putted inside of the pond), so we disable the background camera and change the quality resolution.
    /// </summary>
    private void OnEnable()
    {
        GameObject backgroundCameraObject = GameObject.FindGameObjectWithTag("BackgroundCamera");
        if (backgroundCameraObject == null || FirstThreeMinutesController.Instance.IsInTutorial())
        {
            backgroundCamera = null;
            this.enabled = false;
            return;
        }
        backgroundCamera = backgroundCameraObject.camera;
        if (MenuCamera.Instance != null)
        {
            MenuCamera.Instance.HandleAccelerationMeter3DSensitvity = false;
        }

        // Only during the FroggyJump mini game, the main camera is pitched to -20 degrees and its
        // yaw and roll are kept.
        if (MiniGameController.Instance.PlayingMiniGame && MiniGameController.Instance.ActualMiniGame == MiniGame.FroggyJump)
        {
            Camera.main.transform.localEulerAngles = new Vector3(-20f, Camera.main.transform.localEulerAngles.y, Camera.main.transform.localEulerAngles.z);
        }
        oldResolutionSettings = DeviceSettings.Instance.currentResolutionSettings;
        MyQualitySetting myQualitySetting = new MyQualitySetting();
        myQualitySetting.Resolution = new MyResolution();

        //two third of the resolution if the normal one,because the background camera and the render target should be the same,
        //and when the background camera shows you are at gameplay, so you want performance
        if (RenderTargetRenderer.Instance != null && oldResolutionSettings == DeviceSettings.ResolutionSettings.KeepDefault)
        {
            // This lowered setting lasts one frame, because DisableRenderTarget switches to
            // KeepDefault at the frame's end; the else branch instead hides the camera
            // immediately.
            myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.TwoOverThreeOfNativeResolution;
            StartCoroutine(DisableRenderTarget());
        }
        else
        {
            myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.KeepDefault;
            backgroundCamera.gameObject.SetActive(false);
        }

        DeviceSettings.Instance.ChangeResolution(myQualitySetting);
        // In both branches the camera ends up inactive; in the else branch it is already hidden.
        StartCoroutine(DisableBackgroundCamera());
    }

    private IEnumerator DisableRenderTarget()
    {
        yield return new WaitForEndOfFrame();
        MyQualitySetting myQualitySetting = new MyQualitySetting();
        myQualitySetting.Resolution = new MyResolution();
        myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.KeepDefault;
        DeviceSettings.Instance.ChangeResolution(myQualitySetting);
    }

    private IEnumerator DisableBackgroundCamera()
    {
        // The two waits let the background camera render two more frames before it is hidden.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        backgroundCamera.gameObject.SetActive(false);
    }

    //copy paste, not ideal
    private void OnPostRender()
    {
        if (RenderTargetRenderer.Instance == null)
            return;
        // With the active target null, both Blit arguments are null, so the material draws
        // straight to the screen.
        RenderTexture.active = null;
        material.SetVector("_UV_Transform", new Vector4(1f, 0f, 0f, 1f));
        // _Blend is fixed at 0, unlike ScreenTransition, which passes its animated value.
        material.SetFloat("_Blend", 0f);
        material.SetVector("_BlendDirection", Vector2.one);
        material.SetTexture("_Overlay", RenderTargetRenderer.Instance.Rt);
        Graphics.Blit(RenderTexture.active, (RenderTexture)null, material);
    }
}
