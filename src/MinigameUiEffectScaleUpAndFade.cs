/*
 * Animates a popup that grows from near zero to a given scale, fades out and, when gravity is
 * nonzero, drifts up or down. Init styles the labels with a colour style from MinigameUiEffects
 * and starts the iTween tweens; the fade's completion callback stops the tweens and clears
 * IsRunning. Subclasses must register their labels before Init, and any label left unregistered is
 * skipped.
 */
using UnityEngine;

public class MinigameUiEffectScaleUpAndFade : MinigameUiEffect {
    
    //life cycle 
    private const float ScaleInTime = 0.5f;
    /// <summary>
    /// Seconds the scale tween runs; the fade uses it plus 0.2 seconds.
    /// </summary>
    private float liveTime;
    private float birthTime;

    //other values
    private float gravity;
    private float scale;

    //labels
    private UILabel amountLabel;
    private UILabel multilierLabel;
    
    
    //style
    private MinigameUiEffects.MinigameUiEffectColorStyle style;
    
    public void Init(string amount, int multiplier, float gravity, float liveTime, float scale, MinigameUiEffects.MinigameUiEffectColorStyle style){

         IsRunning = true;
        // Starts almost at zero size so the scale tween visibly grows it.
        transform.localScale = Vector3.one * 0.01f;
        
        this.style = style;
        this.gravity = gravity;
        this.scale = scale;
        GetComponent<UIWidget>().alpha = 1;
        SetLableContentWithStyle(amountLabel, amount);
        // The multiplier is shown with an x suffix, for example 3 becomes "3x".
        SetLableContentWithStyle(multilierLabel, multiplier + "x");
        

        this.liveTime = liveTime;
        this.birthTime = Time.time;

        StartTweeing();
        
    }

    private void SetLableContentWithStyle(UILabel label, string content){
        if (label == null)
            return;

        MinigameUiEffectStyle currentStyle= MinigameUiEffects.Instance.GetMinigameUiEffectColorStyle(this.style);
        

        label.color = (Color)currentStyle.TextColor;
        if (!currentStyle.ShowTextEffect)
        {
            label.effectStyle = UILabel.Effect.None;
        }
        else
        {
            label.effectStyle = UILabel.Effect.Outline;
            label.effectColor = (Color)currentStyle.TextEffectColor;
        }

        label.text = content;
    }

    private void StartTweeing(){
        iTween.ScaleTo(gameObject, iTween.Hash("time", this.liveTime, "scale", Vector3.one * this.scale, "islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "ignoretimescale", true));

        // The fade starts after 0.2 seconds and lasts liveTime plus 0.2, so with liveTime 1 the
        // scale finishes at 1 second and the fade at 1.4 seconds.
        iTween.ValueTo(gameObject, iTween.Hash("delay", 0.2f, "from", 1f, "to", 0f, "time", this.liveTime + 0.2f, "easeType", iTween.EaseType.easeInExpo, "onupdate", "SetFadeOutValueToSprite", "onupdatetarget", gameObject, "oncomplete", "DestroyObjectAfterTween", "oncompletetarget", gameObject));

        // Zero gravity means no drift; the sign picks up or down for a 10-unit move, and the
        // magnitude sets its speed.
        if (this.gravity > 0 || this.gravity < 0)
        {
            iTween.MoveBy(gameObject, iTween.Hash("y", this.gravity > 0 ? 10f : -10f, "speed", Mathf.Abs(this.gravity), "islocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "ignoretimescale", true));
        }
    }

    private void SetFadeOutValueToSprite(float alphaValue){
        GetComponent<UIWidget>().alpha = alphaValue;
    }

    /// <summary>
    /// Called by name as the fade's oncomplete; stops any tween still running, such as the drift,
    /// and clears IsRunning.
    /// </summary>
    private void DestroyObjectAfterTween(){
        iTween.Stop(gameObject);
        IsRunning = false;
    }

    internal void SetAmountLabelReference(UILabel amountLabel)
    {
        this.amountLabel = amountLabel;
    }

    internal void SetMultiplierLabelReference(UILabel multiplierLabel)
    {
        this.multilierLabel = multiplierLabel;
    }
}
