/*
 * Plays a one-shot weather-protection icon animation.
 * InitWeatherProtectionTweenObjectAndStartAnimations picks the icon sprite for the protection
 * effect, hides the object at the panel origin, and starts PlayAnimation. The object drops to y
 * -150 while growing, pulses, and then takes one of two branches: protected, it shrinks away and
 * destroys itself after about 4.25 s; not protected, it greys the icon, spawns a break effect,
 * flies along a curve toward the bottom-right, punches the customization panel's scale, and
 * destroys itself after about 5.25 s. The coroutine owns the object's lifetime.
 */
using System.Collections;
using UnityEngine;

public class WeatherTweenAnimation : MonoBehaviour
{
    public UISprite ProtectionTypeSprite;
    public GameObject FollowingFx;
    public GameObject CenterPositionFx;
    public GameObject BreakFx;
    public GameObject BreakSunFx;

    float timeForTweening = 0.5f;
    Vector3[] pathPositions;
    /// <summary>
    /// Set before the coroutine starts; it decides whether the centre effect spawns and which
    /// ending PlayAnimation takes.
    /// </summary>
    bool isProtected;

    public void InitWeatherProtectionTweenObjectAndStartAnimations(EffectType effectType, bool isWeatherProtected)
    {
        isProtected = isWeatherProtected;

        // Effect types other than these four leave the prefab's sprite unchanged.
        switch (effectType)
        {
            case EffectType.ProtectionFreeze:
                ProtectionTypeSprite.spriteName = "IconSnowProtect";
                break;
            case EffectType.ProtectionWind:
                ProtectionTypeSprite.spriteName = "IconWindProtect";
                break;
            case EffectType.ProtectionPrecipitation:
                ProtectionTypeSprite.spriteName = "IconRainProtect";
                break;
            case EffectType.ProtectionSun:
                ProtectionTypeSprite.spriteName = "IconSunProtect";
                break;
        }
        // Resizes the sprite to the new icon's native pixel size.
        ProtectionTypeSprite.MakePixelPerfect();

        // A near-zero scale at the parent's origin keeps the icon hidden until the first tween
        // grows it from the centre.
        transform.localScale = Vector3.one * 0.001f;
        transform.localPosition = new Vector3(0f, 0f, 0f);
        StartCoroutine(PlayAnimation(effectType));
    }

    IEnumerator PlayAnimation(EffectType effectType) {
        if (isProtected)
        {
            NGUITools.AddChild(gameObject, CenterPositionFx);
        }
        yield return new WaitForSeconds(timeForTweening);
        // Move and scale run side by side over the same 0.5 s.
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, -150, 0), "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeOutBack, "time", timeForTweening));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 1.5f, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeOutBack, "time", timeForTweening));

        yield return new WaitForSeconds(timeForTweening);
        // Clears the finished move and scale tweens before the looping pulse starts.
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 1.3f, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening));

        if (!isProtected)
        {
            // Each leg of the pulse is 0.5 s, so this 2 s wait covers two full swings before the
            // pulse is stopped.
            yield return new WaitForSeconds(timeForTweening * 4);
            // pause animation
            iTween.Stop(gameObject);
            // The grey tint, together with the break effect, marks the protection as failed.
            ProtectionTypeSprite.color = Color.gray;
            if (effectType == EffectType.ProtectionSun)
            {
                NGUITools.AddChild(gameObject, BreakSunFx);
            }
            else
            {
                NGUITools.AddChild(gameObject, BreakFx);
            }
            // Gives the break effect 0.75 s before the following effect appears.
            yield return new WaitForSeconds(timeForTweening * 1.5f);
            // following fx active
            FollowingFx.SetActive(true);
        }
        else
        {
            // pause animation
            yield return new WaitForSeconds(timeForTweening * 5.5f);
            // 5.5 × 0.5 s makes 2.75 s of pulsing before it stops.
            iTween.Stop(gameObject);
        }

        if (isProtected)
        {
            // Shrinks in place with no flight; the yield break below ends the coroutine, so the
            // flight code never runs for a protected icon.
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.001f, "easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening));
            yield return new WaitForSeconds(timeForTweening);
            // remove instance
            Destroy(gameObject);
            yield break;
        }

        // flying animation to pre inventory
        pathPositions = new Vector3[3];
        pathPositions[0] = transform.localPosition; // start position 
        // Starting from (0, -150) on a 1024x768 UI, this point is about (170.7, -534).
        pathPositions[1] = pathPositions[0] + new Vector3(UIHelper.Instance.GetWidth() / 6f, -UIHelper.Instance.GetHeight() / 2f, 0); // set starting direction
        // For a 1024x768 UI this end point is (452, -718).
        pathPositions[2] = new Vector3(UIHelper.Instance.GetWidth() / 2f - 60f, -UIHelper.Instance.GetHeight() + 50f, 0); //  position of preInventory   

        iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInSine, "time", timeForTweening * 2, "path", pathPositions, "movetopath", false));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.001f, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInSine, "time", timeForTweening * 2));
        yield return new WaitForSeconds(timeForTweening * 2);

        // As the icon arrives, punches the customization panel from MenuAnimationHandler by 1.3 in
        // x and y over 0.5 s.
        iTween.PunchScale(MenuAnimationHandler.Instance.PanelCustomization, iTween.Hash("amount", new Vector3(1.3f, 1.3f, 1.0f), "looptype", iTween.LoopType.none, "time", 0.5f));

        yield return new WaitForSeconds(0.5f);
        // remove instance
        Destroy(gameObject);
    }
}
