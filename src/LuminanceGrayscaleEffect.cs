using UnityEngine;
/// This script is used to control the light changement according to the needs/will of the player.
/// </summary>
///

[AddComponentMenu("Image Effects/Color Adjustments/LuminanceGrayscale")]
[ExecuteInEditMode]
public class LuminanceGrayscaleEffect : ImageEffectBase
{
    public float blending;
    public float moodEfectValue = 0;
    public float Saturation;

    void Awake()
    {
        // Subscribed in both Awake and OnEnable; OnEnable drops any earlier subscription first,
        // so the handler is attached once and OnDisable removes it.
        NeedController.OnMoodValueChanged += OnMoodValueChanged;
    }

    void OnEnable()
    {
        NeedController.OnMoodValueChanged -= OnMoodValueChanged;
        NeedController.OnMoodValueChanged += OnMoodValueChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        NeedController.OnMoodValueChanged -= OnMoodValueChanged;
    }

    void OnMoodValueChanged(float newMoodValue)
    {
        // Maps mood 0..100 onto +0.15..-0.25, so higher mood lowers the added value; e.g. mood 50
        // gives about -0.05.
        moodEfectValue = Helpers.FXLinear(newMoodValue, 0, 100, 0.15f, -0.25f, true);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Mood shifts the value only while blending is below 1; at 1 or above it is used as is.
        if (blending < 1f)
        {
            Saturation = (blending + moodEfectValue);
        }
        else
        {
            Saturation = blending;
        }
        material.SetFloat("_Blending", Saturation);
        Graphics.Blit(source, destination, material);
    }
}
