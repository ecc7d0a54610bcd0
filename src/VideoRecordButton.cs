/*
 * Serializable per-button data that VideoRecordUI keeps in an array and looks up by Name. Starting
 * the animation pulses the background, swaps in a selected sprite and plays the particles;
 * stopping undoes each of these steps.
 */
using System;
using UnityEngine;

[Serializable]
public class VideoRecordButton
{
    public string Name;
    public UISprite ButtonBackground;
    public ParticleSystem Particlesystem;

    /// <summary>
    /// Captured on the first selection so that deselecting can restore it; until SetSprite(true)
    /// has run, it is null.
    /// </summary>
    private string defaultSpriteName;

    public void StopButtonAnimation()
    {
        if (this.ButtonBackground != null)
        {
            iTween.Stop(this.ButtonBackground.gameObject);

            this.ButtonBackground.transform.localScale = Vector3.one;
        }

        SetSprite(false);

        if (this.Particlesystem)
        {
            this.Particlesystem.Stop();
        }
    }

    public void StartButtonAnimation(bool withTween)
    {
        // ScaleBy multiplies the scale, so each loop narrows x by 5% and stretches y by 5%, then
        // ping-pongs back over 0.8 s.
        var pulse = new Vector3(0.95f, 1.05f, 1f);

        if (withTween)
        {
            iTween.ScaleBy(this.ButtonBackground.gameObject, iTween.Hash("amount", pulse, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", 0.8f));
        }

        SetSprite(true);

        if (this.Particlesystem)
        {
            this.Particlesystem.Play();
        }
    }

    public void SetSprite(bool selected)
    {
        if (this.ButtonBackground == null)
        {
            return;
        }

        if (selected && string.IsNullOrEmpty(defaultSpriteName))
        {
            defaultSpriteName = this.ButtonBackground != null ? this.ButtonBackground.spriteName : null;
        }

        this.ButtonBackground.spriteName = selected ? "checkboxBlue" : defaultSpriteName;
    }
}
