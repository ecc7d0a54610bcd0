/*
 * Shows whether the frog's current customization protects against the weather of the running
 * illness challenge. On enable it reads the protection type, picks the matching icon, removes a
 * leftover particle child and subscribes to customization changes and inventory selections. Real
 * changes update icon color, warning sprite and effect prefabs, and can pay a coin reward.
 * Inventory selections only preview, turning the red warning green when the selected item would
 * protect. Effects spawned as children are tracked and destroyed on disable.
 */
using UnityEngine;

public class CustomizationProctectionGui : MonoBehaviour
{
    public UISprite ProtectionTypeWarningSprite;
    public GameObject WeatherProtectedEffect;
    public GameObject WeatherNotProtectedEffect;
    public GameObject WeatherNotProtectedEffectSun;
    public GameObject RisingFx;
    public GameObject SparkleFx;
    public GameObject CoinRewardFX;

    private UISprite ProtectionTypeSprite;
    /// <summary>
    /// Protection type captured in OnEnable; it stays fixed until the next enable.
    /// </summary>
    private EffectType ProtectionType;
    /// <summary>
    /// Protection value of the last previewed item; above zero turns the warning green.
    /// </summary>
    private int previewPotection;
    private int oldPotection;
    private BetterList<GameObject> runningEffects;
    private GameObject runningSparkleEffect;
    /// <summary>
    /// Protection state last seen, so OnCustomizationChanged can tell whether a change flipped it.
    /// </summary>
    private bool oldProtectedState;

    private void OnEnable()
    {
        // Resets scale because the tutorial animation leaves the object shrunk to 0.001 before
        // deactivating it.
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        runningEffects = new BetterList<GameObject>();
        ProtectionTypeSprite = GetComponent<UISprite>();
        ProtectionType = IllnessController.Instance.CurrentIllnessChallengeProtectionType;

        ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
        if (particle != null)
        {
            Destroy(particle.gameObject);
        }

        oldProtectedState = IllnessController.IsProtectedAgainstWeatherType(IllnessController.Instance.CurrentIllnessChallengeProtectionType);

        // Types other than these four keep the sprite's current name.
        switch (ProtectionType)
        {
            case EffectType.ProtectionSun:
                {
                    ProtectionTypeSprite.spriteName = "IconSunProtect";
                    break;
                }
            case EffectType.ProtectionPrecipitation:
                {
                    ProtectionTypeSprite.spriteName = "IconRainProtect";
                    break;
                }
            case EffectType.ProtectionFreeze:
                {
                    ProtectionTypeSprite.spriteName = "IconSnowProtect";
                    break;
                }
            case EffectType.ProtectionWind:
                {
                    ProtectionTypeSprite.spriteName = "IconWindProtect";
                    break;
                }
        }

        ItemController.OnCustomizationChanged += OnCustomizationChanged;
        Inventory.OnItemSelected += SetPreviewProtection;
        SetProtectionGui();
    }

    private void OnDisable()
    {
        ItemController.OnCustomizationChanged -= OnCustomizationChanged;
        Inventory.OnItemSelected -= SetPreviewProtection;

        ClearEffects();
    }

    private void ClearEffects()
    {
        for (int i = 0; i < runningEffects.size; i++)
        {
            Destroy(runningEffects[i]);
        }
        runningEffects.Clear();
        Destroy(runningSparkleEffect);
    }

    private void OnCustomizationChanged()
    {

        // Cancels a pending sparkle so an earlier change cannot light the icon after this one.
        CancelInvoke("ActivateProtectionTypeSprite");

        // In the tutorial the icon sparkles at once and hides itself after about 6 s, apart from
        // the checks below.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            StartCoroutine(PlayWeatherProtectionAnimationInTutorial());
        }

        bool protectionStateHasChanged = false;

        // protectionStateHasChanged is true only when this change flipped the protected state.
        if (oldProtectedState != IllnessController.IsProtectedAgainstWeatherType(IllnessController.Instance.CurrentIllnessChallengeProtectionType))
        {
            oldProtectedState = IllnessController.IsProtectedAgainstWeatherType(IllnessController.Instance.CurrentIllnessChallengeProtectionType);
            protectionStateHasChanged = true;
        }

        if (IllnessController.IsProtectedAgainstWeatherType(ProtectionType))
        {
            ProtectionTypeWarningSprite.gameObject.SetActive(false);

            // Effect and reward play when protection was just gained, or on every change while
            // IllnessChallengeAfterTutorial is false; otherwise the icon just turns white.
            if (protectionStateHasChanged || !IllnessController.Instance.IllnessChallengeAfterTutorial)
            {
                runningEffects.Add(NGUITools.AddChild(ProtectionTypeSprite.gameObject, WeatherProtectedEffect));
                Invoke("ActivateProtectionTypeSprite", 2.0f);
                CheckIfRewardCanBeGiven();
            }
            else
            {
                ProtectionTypeSprite.color = Color.white;
            }

        }
        else
        {
            ProtectionTypeSprite.color = Color.gray;
            ProtectionTypeWarningSprite.gameObject.SetActive(true);

            if (protectionStateHasChanged || FirstThreeMinutesController.Instance.IsInTutorial())
            {
                // Old effects are removed first so only one warning effect runs; the sun type has
                // its own prefab.
                ClearEffects();

                if (ProtectionType == EffectType.ProtectionSun)
                {
                    runningEffects.Add(NGUITools.AddChild(ProtectionTypeSprite.gameObject, WeatherNotProtectedEffectSun));
                }
                else
                {
                    runningEffects.Add(NGUITools.AddChild(ProtectionTypeSprite.gameObject, WeatherNotProtectedEffect));
                }
            }
        }

        oldProtectedState = IllnessController.IsProtectedAgainstWeatherType(IllnessController.Instance.CurrentIllnessChallengeProtectionType);
    }

    /// <summary>
    /// Sparkles the icon, waits 5.5 s, shrinks it over 0.5 s and deactivates the object, which runs
    /// OnDisable and clears effects.
    /// </summary>
    private System.Collections.IEnumerator PlayWeatherProtectionAnimationInTutorial()
    {
        ActivateProtectionTypeSprite();

        yield return new WaitForSeconds(5.5f);

        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.001f, "easetype", iTween.EaseType.easeOutSine, "time", 0.5f));

        yield return new WaitForSeconds(0.5f);

        gameObject.SetActive(false);

    }

    /// <summary>
    /// Eligibility is decided by IllnessController; the coin effect is not added to runningEffects,
    /// so ClearEffects does not remove it.
    /// </summary>
    private void CheckIfRewardCanBeGiven()
    {
        if (IllnessController.Instance.CanRewardForCorrectClothsBeGiven())
        {

            IllnessController.Instance.GiveRewardForCorrectCloths();

            NGUITools.AddChild(ProtectionTypeSprite.gameObject, CoinRewardFX);
        }
    }

    /// <summary>
    /// Replaces any previous sparkle so at most one is tracked.
    /// </summary>
    private void ActivateProtectionTypeSprite()
    {
        ProtectionTypeSprite.color = Color.white;
        Destroy(runningSparkleEffect);
        runningSparkleEffect = NGUITools.AddChild(ProtectionTypeSprite.gameObject, SparkleFx);
    }

    /// <summary>
    /// Ignores calls with reInit. Only hats, glasses and suits are compared with the worn item; for
    /// other categories, or when nothing is worn, previewPotection is stored but the GUI is not
    /// refreshed. For example, selecting a hat with protection 2 while unprotected turns the
    /// warning green.
    /// </summary>
    private void SetPreviewProtection(Item item, bool reInit)
    {
        if (reInit)
        {
            return;
        }

        previewPotection = item.GetEffectValueForType(ProtectionType);

        Item customizedItem = null;
        switch (item.Category)
        {
            case ItemCategory.Hat:
                customizedItem = ItemController.Instance.GetCurrentCustomizedHat();
                break;
            case ItemCategory.Glasses:
                customizedItem = ItemController.Instance.GetCurrentCustomizedGlasses();
                break;
            case ItemCategory.CustomizeSuits:
                customizedItem = ItemController.Instance.GetCurrentCustomizedSuit();
                break;
        }

        if (customizedItem == null)
        {
            return;
        }

        oldPotection = customizedItem.GetEffectValueForType(ProtectionType);

        SetProtectionGui();
    }


    private void SetProtectionGui()
    {
        // While protected, the sparkle is scheduled 2 s later; otherwise the warning is red unless
        // the preview value is above zero or the tutorial is running.
        CancelInvoke("ActivateProtectionTypeSprite");

        if (IllnessController.IsProtectedAgainstWeatherType(ProtectionType))
        {
            Invoke("ActivateProtectionTypeSprite", 2.0f);
            ProtectionTypeWarningSprite.gameObject.SetActive(false);
        }
        else
        {
            ProtectionTypeWarningSprite.gameObject.SetActive(true);
            ProtectionTypeSprite.color = Color.gray;
            ProtectionTypeWarningSprite.spriteName = "IconWarningRed";

            if (previewPotection > 0 || FirstThreeMinutesController.Instance.IsInTutorial())
            {
                ProtectionTypeWarningSprite.spriteName = "IconWarningGreen";
            }
        }
    }
}
