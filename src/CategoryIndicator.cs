/*
 * Shows a need bar (hunger, hygiene or fun) for the category of the item the inventory selects,
 * and keeps it live while that category is shown. Inventory.OnItemSelected drives
 * InitCategoryIndicator, which subscribes to at most one NeedController change event. The handlers
 * update the bar, and Update animates the hunger fill, the pulsing red low-level overlay and its
 * fade-out. After each fill change a red check runs at once and a boost check runs 0.2 seconds
 * later through Invoke, so the boost overlay sweeps to full only once the bar passes 95%. Spawned
 * effect objects are destroyed a second later.
 */
using System.Collections;
using UnityEngine;

public class CategoryIndicator : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; a later instance overwrites it.
    /// </summary>
    public static CategoryIndicator Instance;

    public GameObject CategoryIndicatorPanel;
    public UILabel CategoryName;
    public UISprite CategoryFilledSprite;
    public UISprite CategoryFilledSpriteWithItem;
    public UISprite CategoryFilledSpriteBg;
    public UISprite CategoryFilledSpriteRed;
    public UISprite CategoryFilledBoostSprite;
    public GameObject FxCategoryFill;
    public GameObject FxCategoryBoostFill;

    /// <summary>
    /// Hunger fill animation state: startFillAnimation runs it, animationTime is its start time and
    /// fillCategory its target fraction.
    /// </summary>
    private bool startFillAnimation;
    private float animationTime;
    private float fillCategory;
    /// <summary>
    /// Red overlay pulse state: spriteInAnimation runs it and spriteAnimationTime accumulates
    /// seconds for the sine.
    /// </summary>
    private bool spriteInAnimation;
    private float spriteAnimationTime;
    /// <summary>
    /// Red overlay fade-out state, started at hideSpriteTime and lasting hideSpriteTimer seconds.
    /// </summary>
    private bool hideSprite;
    private float hideSpriteTime;
    /// <summary>
    /// Fill before the latest change; ShowCategoryEffect spawns its effect only when the new fill
    /// is above it.
    /// </summary>
    private float oldFillValue;

    /// <summary>
    /// Amount and duration of the punch played by PunchBackground.
    /// </summary>
    private float punshScale = 1.1f;
    private float timeForPunshTweening = 0.5f;
    /// <summary>
    /// Set by StartBoostAnimation and cleared only when CheckForBoostAfterDelay sees the fill at or
    /// below 95%, so the boost sweep cannot restart while the bar stays full.
    /// </summary>
    private bool startBoostAnimation;

    /// <summary>
    /// Length in seconds of the hunger fill animation; it also scales the per-frame lerp factor.
    /// </summary>
    private float animationTimer = 1f;
    /// <summary>
    /// Length in seconds of the red overlay fade-out.
    /// </summary>
    private float hideSpriteTimer = 2f;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so a disabled indicator ignores selections.
        Inventory.OnItemSelected += InitCategoryIndicator;
    }

    private void OnDisable()
    {
        Inventory.OnItemSelected -= InitCategoryIndicator;
    }

    private void OnDestroy()
    {
        // The need events are static, so without this the destroyed component would stay in their
        // invocation lists.
        OnCloseCategoryIndicator();
    }

    private void Update()
    {
        if (startFillAnimation)
        {
            // For one second after FillCategoryWithAnimation, ease toward fillCategory; at 60 fps
            // the factor Time.deltaTime * 10 is about 0.17, so each frame closes about a sixth of
            // the remaining gap.
            if (Time.time - animationTime < animationTimer)
            {
                CategoryFilledSprite.fillAmount = Mathf.Lerp(CategoryFilledSprite.fillAmount, fillCategory, Time.deltaTime * animationTimer * 10);
                // show effect
                ShowCategoryEffect();
                // The red and boost checks repeat on each animated frame because the fill crosses
                // their thresholds gradually.
                SetCategoryFillSpriteRed();
                SetCategoryBoostSprite();
            }
            else
            {
                startFillAnimation = false;
                // Snap to the exact target, since the lerp alone only approaches it.
                CategoryFilledSprite.fillAmount = fillCategory;
            }
        }

        if (spriteInAnimation)
        {
            spriteAnimationTime += Time.deltaTime;
            // Maps the sine from -1..1 to an alpha of 0..1, one full pulse every π seconds (about
            // 3.1).
            CategoryFilledSpriteRed.alpha = (Mathf.Sin(spriteAnimationTime * 2) + 1) / 2;
        }

        if (hideSprite)
        {
            // Ease alpha toward 0 for two seconds, then force it to exactly 0.
            if (Time.time - hideSpriteTime < hideSpriteTimer)
            {
                CategoryFilledSpriteRed.alpha = Mathf.Lerp(CategoryFilledSpriteRed.alpha, 0f, Time.deltaTime * hideSpriteTimer);
            }
            else
            {
                hideSprite = false;
                CategoryFilledSpriteRed.alpha = 0f;
            }
        }
    }

    private void InitCategoryIndicator(Item item, bool reInit)
    {
        // A re-selection (reInit true) keeps the current bar and subscriptions unchanged.
        if (reInit)
        {
            return;
        }

        // All three subscriptions are dropped first, so afterwards only the shown category's event
        // is subscribed, and none for categories without a bar.
        NeedController.OnHungerChanged -= OnHungerChanged;
        NeedController.OnHygieneChanged -= OnHygieneChanged;
        NeedController.OnFunChanged -= OnFunChanged;

        switch (item.Category)
        {
            case ItemCategory.Food:
                CategoryIndicatorPanel.SetActive(true);
                // The label is the hunger percentage followed by the localized category name; the
                // bar shows the same percentage as a 0–1 fraction.
                CategoryName.text = NeedController.Instance.GetHungerPercentage() + "% " + Localization.Get("ItemCategory." + item.Category);
                CategoryFilledSprite.fillAmount = NeedController.Instance.GetHungerPercentage() / 100f;
                CategoryFilledSpriteWithItem.gameObject.SetActive(true);
                // Only Food draws the overlay previewing the fill after using this item.
                InitCategoryFilledSpriteWithItem(ItemCategory.Food, item);
                NeedController.OnHungerChanged += OnHungerChanged;
                break;

            case ItemCategory.Sponge:
                CategoryIndicatorPanel.SetActive(true);
                CategoryName.text = Mathf.FloorToInt(NeedController.Instance.GetHygienePercentage()) + "% " + Localization.Get("ItemCategory.Nature");
                // While ill, the hygiene bar treats 50 as full: hygiene 25 fills it to 0.5 and 50
                // fills it completely.
                if (IllnessController.Instance.IsIll)
                {
                    CategoryFilledSprite.fillAmount = NeedController.Instance.GetHygienePercentage() / 50f;
                }
                else
                {
                    CategoryFilledSprite.fillAmount = NeedController.Instance.GetHygienePercentage() / 100f;
                }
                CategoryFilledSpriteWithItem.gameObject.SetActive(false);
                NeedController.OnHygieneChanged += OnHygieneChanged;
                break;

            case ItemCategory.Toy:
            case ItemCategory.Minigame:
                CategoryIndicatorPanel.SetActive(true);
                CategoryName.text = Mathf.FloorToInt(NeedController.Instance.GetFunPercentage()) + "% " + Localization.Get("ItemCategory.Fun");
                CategoryFilledSprite.fillAmount = NeedController.Instance.GetFunPercentage() / 100f;
                CategoryFilledSpriteWithItem.gameObject.SetActive(false);
                NeedController.OnFunChanged += OnFunChanged;
                break;

            default:
                CategoryIndicatorPanel.SetActive(false);
                break;
        }

        // Clear the boost overlay unless the new bar is nearly full, so a fresh category does not
        // keep a previous bar's boost.
        if (CategoryFilledSprite.fillAmount < .95f)
        {
            CategoryFilledBoostSprite.fillAmount = 0;
        }
    }

    private void InitCategoryFilledSpriteWithItem(ItemCategory itemCategory, Item item)
    {
        switch (itemCategory)
        {
            case ItemCategory.Food:
                CategoryFilledSpriteWithItem.gameObject.SetActive(true);
                // During the tutorial the preview shows a full bar whatever the item.
                if (FirstThreeMinutesController.Instance.IsInTutorial())
                {
                    CategoryFilledSpriteWithItem.fillAmount = 1f;
                }
                else if (item != null)
                {
                    // Preview fraction is current hunger plus the item's hunger effect over the
                    // maximum: hunger 40, effect 30 and max 100 give 0.7.
                    CategoryFilledSpriteWithItem.fillAmount = (NeedController.Instance.GetHunger() + item.GetEffectValueForType(EffectType.Hunger)) / NeedController.Instance.GetHungerMax();
                }
                break;

            case ItemCategory.Sponge:
                CategoryFilledSpriteWithItem.gameObject.SetActive(false);
                break;

            case ItemCategory.Toy:
            case ItemCategory.Minigame:
                CategoryFilledSpriteWithItem.gameObject.SetActive(false);
                break;
        }

        // Runs the red and boost checks against the bar the caller just set; for Sponge the
        // ill-state boost rule applies.
        SetCategoryFillSpriteRed();
        SetCategoryBoostSprite(itemCategory);
    }

    private void OnHungerChanged(int hunger)
    {
        // Hunger is the only need whose fill is animated: this records the start value and the
        // target, and Update moves the bar over the next second.
        oldFillValue = CategoryFilledSprite.fillAmount;
        fillCategory = hunger / 100f;
        CategoryName.text = hunger + "% " + Localization.Get("ItemCategory.Food");
        FillCategoryWithAnimation();

        // These run on the fill before animation; Update repeats them on each animated frame.
        SetCategoryFillSpriteRed();
        SetCategoryBoostSprite();
    }

    /// <summary>
    /// Sets the hygiene bar at once, using the same ill-state scale as InitCategoryIndicator.
    /// </summary>
    private void OnHygieneChanged(int hygiene, bool instantUpdate = false)
    {
        oldFillValue = CategoryFilledSprite.fillAmount;
        if (IllnessController.Instance.IsIll)
        {
            CategoryFilledSprite.fillAmount = hygiene / 50f;
            CategoryName.text = hygiene + "% " + Localization.Get("ItemCategory.Nature");
        }
        else
        {
            CategoryFilledSprite.fillAmount = hygiene / 100f;
            CategoryName.text = hygiene + "% " + Localization.Get("ItemCategory.Nature");
        }
        ShowCategoryEffect();
        SetCategoryFillSpriteRed();
        // Passing Sponge makes the boost check clear the boost instead of scheduling it while ill.
        SetCategoryBoostSprite(ItemCategory.Sponge);
    }

    private void OnFunChanged(int funValue)
    {
        oldFillValue = CategoryFilledSprite.fillAmount;
        // The fun value is taken as a percentage: 60 gives a fill of 0.6.
        CategoryFilledSprite.fillAmount = funValue / 100f;
        ShowCategoryEffect();
        SetCategoryFillSpriteRed();
        SetCategoryBoostSprite();
    }

    /// <summary>
    /// Removes all three need subscriptions; OnDestroy calls it as well.
    /// </summary>
    public void OnCloseCategoryIndicator()
    {
        NeedController.OnHungerChanged -= OnHungerChanged;
        NeedController.OnHygieneChanged -= OnHygieneChanged;
        NeedController.OnFunChanged -= OnFunChanged;
    }

    private void ShowCategoryEffect()
    {
        // The fill effect appears only in the food or hygiene sponge inventory, and only when the
        // bar grew past oldFillValue.
        if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.FoodInventoryOpen || MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.HygieneSpongeInventoryOpen)
        {
            if (CategoryFilledSprite.gameObject.activeSelf && oldFillValue < CategoryFilledSprite.fillAmount)
            {
                GameObject go = NGUITools.AddChild(CategoryFilledSprite.gameObject, FxCategoryFill);
                // Places the effect at the filled edge of the bar: width 200, fill 0.5 and parent
                // x scale 1 give x = 100.
                go.transform.localPosition = new Vector3(CategoryFilledSprite.width * CategoryFilledSprite.fillAmount * CategoryFilledSprite.transform.parent.transform.localScale.x, 0f, 0f);
                StartCoroutine(DestroyFx(go));
            }
        }
    }

    private void FillCategoryWithAnimation()
    {
        startFillAnimation = true;
        animationTime = Time.time;
    }

    public void PunchBackground()
    {
        // Delays the punch by Time.deltaTime * 10 seconds, then punches the background's x scale
        // by 1.1 over half a second.
        iTween.PunchScale(CategoryFilledSpriteBg.gameObject, iTween.Hash("delay", Time.deltaTime * animationTimer * 10, "x", punshScale, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", timeForPunshTweening));
    }

    private void SetCategoryFillSpriteRed()
    {
        // Below a quarter full, start the pulse only if it is not already running, because
        // restarting would reset its phase. At or above a quarter, stop the pulse and begin the
        // fade.
        if (CategoryFilledSprite.fillAmount < 0.25f)
        {
            if (!spriteInAnimation)
            {
                StartSpriteAnimation();
            }
        }
        else
        {
            spriteInAnimation = false;
            // Each call that reaches this branch restarts the two-second fade timer.
            HideSpriteAnimation();
        }
    }

    private void SetCategoryBoostSprite(ItemCategory itemCategory = ItemCategory.None)
    {
        if (itemCategory == ItemCategory.Sponge)
        {
            // While ill, hygiene shows no boost: the overlay is cleared at once and no check is
            // scheduled.
            if (IllnessController.Instance.IsIll)
            {
                CategoryFilledBoostSprite.fillAmount = 0f;
                return;
            }
            // Invoke finds the method by name, so renaming CheckForBoostAfterDelay stops the boost
            // without an error; each call schedules its own check.
            Invoke("CheckForBoostAfterDelay", 0.2f);

        }
        else
        {
            Invoke("CheckForBoostAfterDelay", 0.2f);
        }
    }

    private void CheckForBoostAfterDelay()
    {
        // The boost starts only above 95%, when it is not already running and the overlay is under
        // 90% full; at or below 95% it is reset so that it can run again.
        if (CategoryFilledSprite.fillAmount > 0.95f)
        {
            if (!startBoostAnimation && CategoryFilledBoostSprite.fillAmount < 0.9f)
            {
                StartBoostAnimation();
            }
        }
        else
        {
            startBoostAnimation = false;
            CategoryFilledBoostSprite.fillAmount = 0f;
        }
    }

    private void StartBoostAnimation()
    {
        startBoostAnimation = true;
        // Reset first so the ValueTo below always sweeps from 0 to 1 over one second, calling
        // AnimateBoostFill by name on each update.
        CategoryFilledBoostSprite.fillAmount = 0f;
        iTween.ValueTo(gameObject, iTween.Hash("from", CategoryFilledBoostSprite.fillAmount, "to", 1f, "easetype", iTween.EaseType.easeInOutSine, "time", 1f, "onupdate", "AnimateBoostFill", "onupdatetarget", gameObject));

        if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.FoodInventoryOpen || MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.HygieneSpongeInventoryOpen)
        {
            if (CategoryFilledBoostSprite.gameObject.activeSelf)
            {
                // The effect is parented to this object, starts at the boost sprite's x position
                // and moves in local space to the sprite's width, in step with the fill sweep.
                GameObject go = NGUITools.AddChild(gameObject, FxCategoryBoostFill);
                go.transform.localPosition = new Vector3(CategoryFilledBoostSprite.transform.localPosition.x, 0f, 0f);
                iTween.MoveTo(go, iTween.Hash("x", CategoryFilledBoostSprite.width, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", 1f));
                StartCoroutine(DestroyFx(go));
            }
        }
    }

    /// <summary>
    /// Receives iTween's interpolated value, so it must keep this name and its single float
    /// parameter.
    /// </summary>
    private void AnimateBoostFill(float value)
    {
        CategoryFilledBoostSprite.fillAmount = value;
    }

    private IEnumerator StopBoostAnimation()
    {
        yield return new WaitForSeconds(1f);
        startBoostAnimation = false;
        iTween.Stop(CategoryFilledBoostSprite.gameObject);
        CategoryFilledBoostSprite.fillAmount = 1f;
    }

    /// <summary>
    /// Destroys a spawned effect after one second; the check skips an effect that is already gone.
    /// </summary>
    private IEnumerator DestroyFx(GameObject fx)
    {
        yield return new WaitForSeconds(1f);
        if (fx)
        {
            Destroy(fx);
        }
    }

    private void StartSpriteAnimation()
    {
        // Resetting the phase makes the pulse start at alpha 0.5, the sine of 0 mapped to 0..1.
        spriteAnimationTime = 0;
        spriteInAnimation = true;
    }

    private void HideSpriteAnimation()
    {
        hideSprite = true;
        hideSpriteTime = Time.time;
    }
}
