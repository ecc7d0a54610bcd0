/*
 * Shows an off-screen indicator for the object and removes it when the object's renderer becomes
 * visible. It then floats random text from Text above the object at intervals until it goes
 * invisible or is destroyed. Awake schedules DisplayIndicator after 0.1 s, and the renderer
 * visibility callbacks drive both the removal and the text loop through the shared isRenderingText
 * flag.
 */
using System;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Renderer))]
public class MinigameWarningIncoming : MonoBehaviour 
{
	private GameObject indicator;	
	public float Scale = 1.0f;
	public Color IndicatorColor = new Color(1,1,1,1);
	public IndicatorTyp TypeOfIndicator;
	public int WarningSignColor;

	public string[] Text;
	public float TextSpacing;
	private bool isRenderingText = false;

	public enum IndicatorTyp {Dot, WarningSign};

	void Awake()
	{
		Invoke("DisplayIndicator", 0.1f);
	}

	IEnumerator TextRendering()
    {
        isRenderingText = true;

        // The flag stays true on empty Text, so later visibility callbacks won't restart the loop
        // until OnBecameInvisible clears it.
        if (Text.Length == 0)
        {
            yield break;
        }

        do
        {
            MinigameUiEffects.Instance.ShowScreenEffectAtWorldPoint(transform.position,
                string.Empty,
                Text[UnityEngine.Random.Range(0, Text.Length)],
                0.05f,
                2f,
                0.75f, 
                MinigameUiEffects.MinigameUiEffectColorStyle.White);

            yield return new WaitForSeconds(TextSpacing);
        }

        while (isRenderingText);
    }

    private void DisplayIndicator()
    {
        // With no effects manager instance, no indicator is created and later destroy calls do
        // nothing.
        if (MinigameUiEffects.Instance == null)
        {
            return;
        }

        Vector2 screenPos = UIHelper.Instance.WorldPointToScreenPoint(transform.position);
        float spacing;

        spacing = Screen.width * 0.07f;
        // Only x is replaced, pinned 7% of the screen width in from the left or right edge
        // according to the sign of the world x; the dot ignores this and uses the world point.
        screenPos.x = transform.position.x < 0 ? spacing : Screen.width - spacing ;

        switch (TypeOfIndicator)
        {
            case IndicatorTyp.Dot:
                indicator = MinigameUiEffects.Instance.ShowObjectOutOfViewDotAtWorldPoint(transform.position, Scale, IndicatorColor, true);
                break;

            case IndicatorTyp.WarningSign:
                indicator = MinigameUiEffects.Instance.ShowWarningSignAtScreenPoint(screenPos, float.PositiveInfinity, WarningSignColor, Scale);
                break;
        }
        
    }

    public void DestroyWarningSign()
    {
        if (indicator)
        {
            Destroy(indicator);
        }
    }

    void OnBecameVisible()
    {
        DestroyWarningSign();

        if (!isRenderingText)
        {
            StartCoroutine("TextRendering");
        }
    }

    void OnBecameInvisible()
    {
        isRenderingText = false;
    }

    void OnDestroy()
    {
        DestroyWarningSign();
        isRenderingText = false;
        StopCoroutine("TextRendering");
    }
}
