/*
 * Pops up a floating label, with an optional sprite, that scales in, drifts vertically and fades
 * out, then marks itself finished. Init styles the label, records the timing and starts the
 * scale-in tween. When that tween completes, it calls StartMove by name, which starts the drift
 * and, after a delay, the FadeOut coroutine. IsRunning is set true in Init and false only once the
 * fade reaches zero alpha.
 */
using System;
using UnityEngine;
using System.Collections;

public class MinigameUiItemRise : MinigameUiEffect
{
    private const float ScaleInTime = 0.5f;
    /// <summary>
    /// The two constants shape the timeline. With a liveTime of 2, the scale-in takes 0.5 s and
    /// StartMove then waits 2*0.5-0.5 = 0.5 s more, so fading starts near birthTime+1 and ends at
    /// birthTime+2.
    /// </summary>
    private const float FadeStartAtLivePercentageOver = 0.5f;

    [Range(-1, 1)]
    public float DebugGravity;
    public GameObject Label;
    public GameObject Sprite;

    private float gravity;
    private float liveTime;
    private float birthTime;
    private Vector3 preScaleSize;
    private float startAlpha;

    void Awake()
    {
        // Captured before Init shrinks the object to 0.01, so the scale-in tween returns to the
        // object's starting scale.
        preScaleSize = transform.localScale;
    }

    public void Init(string spriteName, string text, float gravity, float liveTime, float startAlpha, MinigameUiEffects.MinigameUiEffectColorStyle style)
    {
        IsRunning = true;
        transform.localScale = Vector3.one * .01f;
        GetComponent<UIWidget>().alpha = startAlpha;
        this.startAlpha = startAlpha;
        UISprite UiSprite = Sprite.GetComponent<UISprite>();
        UILabel UiLabel = Label.GetComponent<UILabel>();
        
        var colorStyle = MinigameUiEffects.Instance.GetMinigameUiEffectColorStyle(style);

        UiLabel.color = colorStyle.TextColor;

        if (!colorStyle.ShowTextEffect)
        {
            UiLabel.effectStyle = UILabel.Effect.None;
        }
        else
        {
            UiLabel.effectStyle = UILabel.Effect.Outline;
            UiLabel.effectColor = colorStyle.TextEffectColor;
        }
        
        UiLabel.text = text;
        
        if (!string.IsNullOrEmpty(spriteName))
        {
            UiSprite.spriteName = spriteName;
        }
        else
        {
            // Without a sprite, the label takes its place, centred at x 0.
            UiSprite.gameObject.SetActive(false);
            UiLabel.alignment = NGUIText.Alignment.Center;

            var pos = UiLabel.transform.localPosition;
            pos.x = 0;

            UiLabel.transform.localPosition = pos;
        }

        this.gravity = gravity;
        this.liveTime = liveTime;
        birthTime = Time.time;

        ScaleInEffect();
    }

    void ScaleInEffect()
    {
        iTween.ScaleTo(gameObject,
            iTween.Hash("time", ScaleInTime,
                "scale", preScaleSize,
                "islocal", true,
                "easeType", iTween.EaseType.easeOutBack,
                "looptype", iTween.LoopType.none,
                "ignoretimescale", true,
                "oncompletetarget", gameObject,
                "oncomplete", "StartMove"));
    }

    IEnumerator StartMove()
    {
        // The sign of gravity only picks up or down; its magnitude is the tween speed over a fixed
        // 10-unit move.
        iTween.MoveBy(gameObject,
            iTween.Hash(
                "y", gravity > 0 ? 10f : -10f,
                "speed", Mathf.Abs(gravity),
                "islocal", true,
                "easetype", iTween.EaseType.linear,
                "looptype", iTween.LoopType.none,
                "ignoretimescale", true));

        yield return new WaitForSeconds((liveTime * FadeStartAtLivePercentageOver) - ScaleInTime);

        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        float fadeStart = Time.time;
        UIWidget widget = GetComponent<UIWidget>();
        float alpha = startAlpha;

        do
        {
            // Recomputed every frame from the fade start to the end of the item's life; once it
            // reaches zero or below, the loop ends and all tweens on the object stop.
            alpha = Helpers.FXLinear(Time.time, fadeStart, birthTime + liveTime, startAlpha, 0, true);
            widget.alpha = alpha;
            yield return null;
        }
        while (alpha > 0);

        iTween.Stop(gameObject);
        IsRunning = false;
    }
}
