/*
 * Drives the item detail bar. When an item is selected in the inventory, or the current
 * customization changes, it shows the item's localized name, one effect icon with its value, and
 * the action buttons that fit the item. SetItemInfoBar is the single entry point. It first hides
 * the button objects through DisableButtons, then enables a group based on lock state, uniqueness,
 * owned amount and category, calling the buy, promo, upgrade and shelter helpers. The last item
 * shown is kept so customization events can redraw it. A bonus-boost event restyles the use
 * button, and a static Instance lets other code reach the bar.
 */
using UnityEngine;

public class ItemInfoBar : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several bars exist, the last one to awake is the one stored.
    /// </summary>
    public static ItemInfoBar Instance;

    public UILabel ItemName;
    public UISprite EffectSprite;
    public UILabel EffectValue;
    public UILabel BuyButtonText;
    public UILabel UseButtonText;
    public UISprite UseButtonBackground;
    public UISprite BuyButtonBackground;
    public GameObject UseButtonBonusBoost;
    public UILabel RemoveButtonText;
    public UISprite BuyButtonIcon;
    public UISprite UnlockCurrencySprite;
    public UISprite UnlockSprite;
    public UILabel UnlockValueText;
    public UILabel CurrentlyUsedText;
    public UISprite PromoBuyIcon;
    public UILabel PromoBuyLabel;

    public GameObject UseButton;
    public GameObject BuyButton;
    public GameObject UnlockButton;
    public GameObject LoginButton;
    public GameObject ShopButton;
    public GameObject RemoveButton;
    public GameObject CurrentlyUsedButton;
    public GameObject PromoBuyButton;
    public GameObject PromoBuyButtonTimer;
    public GameObject UpgradeButton;
    public UILabel UpgradeButtonTextTitle;
    public UILabel UpgradeButtonTextDescription;
    public UISprite UpgradeButtonSprite;

    public GameObject EnvXpBoostAnimationObject;

    /// <summary>
    /// Last item passed to SetItemInfoBar. It is null until the first selection, which is why
    /// OnCustomizationChanged checks it before redrawing.
    /// </summary>
    private Item item;
	
	void Awake ()
	{
	    Instance = this;

        // Subscribed in Awake and removed only in OnDestroy, so this handler still runs while the
        // bar is disabled.
        BonusBoostController.OnBonusBoostModeTriggered += ResetUseButtonAfterBonusBoost;

	}

    #region Event Subscribtion

    void OnEnable()
    {
        // These three subscriptions are added on every enable and removed again in OnDisable.
        Inventory.OnItemSelected += new Inventory.OnItemSelectedHandler(OnItemSelected);
        
        ItemController.OnCustomizationChanged += new ItemController.OnCustomizationChangedHandler(OnCustomizationChanged);
        // Removing an environment customization redraws the bar through the same handler, so the
        // buttons match the new customization state.
        EnvironmentCustomizationController.OnEnvCustomizationRemoved +=
            new EnvironmentCustomizationController.OnEnvCustomizationRemovedHandler(OnCustomizationChanged);
    }

    void OnDisable()
    {
        // These pair with OnEnable, so a disabled bar does not redraw. Because delegates allow
        // duplicates, skipping this would add another handler on every enable.
        Inventory.OnItemSelected -= OnItemSelected;
        ItemController.OnCustomizationChanged -= OnCustomizationChanged;
        EnvironmentCustomizationController.OnEnvCustomizationRemoved -= OnCustomizationChanged;
    }

    void OnDestroy()
    {
        BonusBoostController.OnBonusBoostModeTriggered -= ResetUseButtonAfterBonusBoost;
    }

    /// <summary>
    /// reInit is not read; every selection rebuilds the whole bar.
    /// </summary>
    void OnItemSelected(Item newItem, bool reInit)
    {
        SetItemInfoBar(newItem);
    }

    void OnCustomizationChanged()
    {
        if (item != null)
        {
            SetItemInfoBar(item);
        }
    }

    #endregion

    /// <summary>
    /// Rebuilds the bar for newItem and stores it for later redraws. The effect display uses only
    /// the first entry of ItemEffects. Several branches return early: an unlocked sponge, and
    /// locked items in Shop, Facebook, Free or Event state. Those early returns also skip the
    /// effect icon repositioning and the finger animation at the end.
    /// </summary>
    private void SetItemInfoBar(Item newItem)
    {
        item = newItem;
        ItemName.gameObject.SetActive(true);
        ItemName.text = Localization.Get(item.ItemName);


        // Items without any effect get a hidden icon and an empty value.
        if (item.ItemEffects.Count >= 1)
        {
            ItemEffect effect = item.ItemEffects[0];
            switch (effect.EffectType)
            {
                case EffectType.Hunger:
                    EffectSprite.spriteName = "iconFeed";
                    if (effect.EffectValue > 0)
                    {
                        // During the tutorial a positive hunger effect always reads a fixed 100 %.
                        // Outside it the real value is shown, e.g. 25 becomes 25%.
                        if (FirstThreeMinutesController.Instance.IsInTutorial())
                        {
                            EffectValue.text = "100 %";
                        }else
                        {
                            EffectValue.text = effect.EffectValue + "%";
                        }
                        EffectSprite.alpha = 1f;
                        EffectSprite.spriteName = "iconFeed";
                    }
                    else
                    {
                        // Zero or negative hunger values show a dash with a different face icon.
                        EffectValue.text = "-";
                        EffectSprite.alpha = 1f;
                        EffectSprite.spriteName = "iconFace05";
                    }

                    break;
                case EffectType.Hygiene:
                    // Hygiene effects show no icon and no value.
                    EffectValue.text = string.Empty;
                    EffectSprite.alpha = 0f;
                    break;
                case EffectType.Time:
                    EffectSprite.spriteName = "quest_visit_daytime";
                    EffectSprite.alpha = 1f;
                    // The effect value is taken as minutes and formatted by the helper.
                    EffectValue.text = string.Empty + Helpers.GetTimeStringFromMinutes(effect.EffectValue);
                    break;
                case EffectType.XpBoost:
                    // The value is read through GetEffectValueForType, not from the first effect's
                    // own value. Zero or less hides the icon; a value of 10 shows +10%.
                    int xpBoostValue = item.GetEffectValueForType(EffectType.XpBoost);
                    if(xpBoostValue > 0)
                    {
                        EffectSprite.alpha = 1f;
                        EffectSprite.spriteName = "iconStarXPBoost";
                        EffectValue.text = "+" + xpBoostValue + "%";    
                    }else
                    {
                        EffectSprite.alpha = 0f;
                        EffectValue.text = string.Empty;
                    }
                    break;
                default:
                    EffectSprite.alpha = 0f;
                    EffectValue.text = string.Empty;
                    break;
            }
        }
        else
        {
            EffectSprite.alpha = 0f;
            EffectValue.text = string.Empty;
        }

        // Every branch below starts from hidden buttons and enables only what it needs.
        DisableButtons();
        
        // Unlocked sponges get no buttons at all.
        if(item.Category == ItemCategory.Sponge && item.Locked == false)
        {
            return;
        }

        if (item.Locked)
        {
            // Restores the buy icon, which SetBuyButton hides for free items shown earlier.
            BuyButtonIcon.alpha = 1f;

            switch (item.ItemState)
            {
                case ItemState.Shop:
                    ShopButton.SetActive(true);
                    return;
                case ItemState.Facebook:
                    LoginButton.SetActive(true);
                    return;
                case ItemState.Free:
                    SetBuyButton();
                    BuyButton.SetActive(true);
                    return;
                case ItemState.Event:
                    // Event-locked items end with no buttons, since all were hidden above.
                    DisableButtons();
                    return;
                default:
                    //show unlock button
                    UnlockType type = item.UnlockType;
                    // Upgrade-type unlocks get the upgrade button. All other unlock types get the
                    // unlock button with a currency icon and the cost.
                    switch (type)
                    {
                        case UnlockType.Upgrade:
                            SetupUpgradeItem();
                            return;
                        default:
                            UnlockButton.SetActive(true);

                            switch (item.UnlockCurrency)
                            {
                                case Currency.Coins:
                                    UnlockCurrencySprite.spriteName = "iconCoin";
                                    break;
                                case Currency.Karma:
                                    UnlockCurrencySprite.spriteName = "iconKarma";
                                    break;
                                default:
                                    // An unlisted currency only logs a warning, and the icon keeps
                                    // its previous sprite.
                                    DebugController.LogWarning("Currency " + item.UnlockCurrency + " ist not set for unlock!");
                                    break;
                            }

                            UnlockValueText.text = string.Empty + item.UnlockValue;
                            break;
                    }
                    break;
            }
        }
        else if (item.IsUnique)
        {
            // For an owned unique item, the use button starts out visible. The category then
            // decides whether it is replaced by a remove or currently-used button, or stays.
            if (item.Amount > 0)
            {
                UseButton.SetActive(true);
                // Styles the use button gold or normal depending on bonus mode and the category.
                SetUseButtonDependingOnBoostMode(item.Category);

                switch (item.Category)
                {
                    case ItemCategory.Potion:
                        UseButtonText.text = Localization.Get("Button.Use");
                        break;
                    case ItemCategory.Hat:
                    case ItemCategory.Glasses:
                    case ItemCategory.CustomizeSuits:
                    case ItemCategory.EventHat:
                    case ItemCategory.EventGlasses:
                    case ItemCategory.EventSuit:

                        // A currently worn item swaps the use button for remove. The use text
                        // below is still written, although it is hidden.
                        if (ItemController.Instance.IsCurrentCustomizedItem(item.ID))
                        {
                            DisableButtons();
                            RemoveButtonText.text = Localization.Get("Button.Remove.Cloth");
                            RemoveButton.SetActive(true);
                        }

                        UseButtonText.text = Localization.Get("Button.Ok.Cloth");

                        break;
                    case ItemCategory.CustomizeColor:
                    case ItemCategory.CustomizeEyeColor:
                    case ItemCategory.EventBodyColor:
                    case ItemCategory.EventEyeColor:

                        // For the current color the remove label is always prepared. The two
                        // excluded IDs keep the use button and never show remove.
                        if (ItemController.Instance.IsCurrentCustomizedItem(item.ID))
                        {
                            RemoveButtonText.text = Localization.Get("Button.Remove.Env");
                            //With oktopi color removal is not possible
                            if(item.ID != 16001 && item.ID != 17001)  //Naked color and Naked eye color ID 
                            {
                                DisableButtons();
                                RemoveButton.SetActive(true);    
                            }
                        }

                        UseButtonText.text = Localization.Get("Button.Ok.Color");

                        break;
                    case ItemCategory.LittleEnvCustomization:
                    case ItemCategory.MiddleEnvCustomization:
                    case ItemCategory.BigEnvCustomization:
                    case ItemCategory.EventMiddleEnvCustomization:
                    case ItemCategory.EventBigEnvCustomization:
                        // The current environment gets remove. The used check then decides: a used
                        // item without remove showing gets the currently-used label, while an
                        // unused one is reset to only the use button. That reset also hides a
                        // remove button enabled just above.
                        if (EnvironmentCustomizationController.Instance.GetCurrentEnvCustomizationID() ==
                            item.ID)
                        {
                            DisableButtons();
                            RemoveButtonText.text = Localization.Get("Button.Remove.Env");
                            RemoveButton.SetActive(true);
                        }
                        if (EnvironmentCustomizationController.Instance.CheckIsUsedEnvCustomization(item.ID))
                        {
                            if (! RemoveButton.activeSelf)
                            {
                                DisableButtons();
                                CurrentlyUsedButton.SetActive(true);
                                CurrentlyUsedText.text = Localization.Get("Button.CurrentlyUsed");    
                            }
                        }else
                        {
                            DisableButtons();
                            UseButton.SetActive(true);
                            SetUseButtonDependingOnBoostMode(item.Category);
                        }
                        UseButtonText.text = Localization.Get("Button.Ok.Env");
                        break;
                    case ItemCategory.ShelterCustomization:
                        // Shelter items replace the buttons entirely through their own helper.
                        SetupButtonsAccordingToShelterMenuState();
                        break;
                    case ItemCategory.Minigame:
                    case ItemCategory.Toy:
                        UseButtonText.text = Localization.Get("Item.Use.Play");
                        break;
                    default:
                        DebugController.LogWarning("Localization " + item.Category + " for Infobarbutton not Set!");
                        break;
                }
            }
            else
            {
                // A unique item with no amount left is offered again through the buy or promo
                // button. If it is an upgrade item, the upgrade button replaces those.
                DisableButtons();
                
                CheckForPromoItemAndSetBuyOrPromoButton();
                //Upgrade Item?
                if (item.UnlockType == UnlockType.Upgrade)
                {
                    SetupUpgradeItem();
                }
            }
        }
        else
        {
            // Non-unique items always go to the buy or promo offer.
            CheckForPromoItemAndSetBuyOrPromoButton();
            
        }

        // activeSelf tests the GameObject, not the alpha, so the icon is also moved when it was
        // hidden by alpha 0.
        if(EffectSprite.gameObject.activeSelf)
        {
            // The value text width varies, so the icon is placed relative to it.
            AdjustEffectItemDependingOnEffectValue();
        }

        //the first time item -> start finger animation
        if (item.ID == 22001 && TaskQuestController.Instance.GetCurrentQuestID() == 1 && !TaskQuestController.Instance.CheckIfTaskIsDone(1))
        {
            // Runs only for item 22001 while quest 1 is current and its task 1 is not done; the
            // finger points at the buy button.
            FingerAnimationController.Instance.StartFingerAnimationAtGameObject(BuyButton);
        }
    }

    /// <summary>
    /// Shows only the use button, labelled Sleep when the item is a used customization and with the
    /// environment OK text otherwise. It reads the item field, so SetItemInfoBar must have run
    /// first.
    /// </summary>
    public void SetupButtonsAccordingToShelterMenuState()
    {
        DisableButtons();

        if (EnvironmentCustomizationController.Instance.CheckIsUsedEnvCustomization(item.ID))
        {
            UseButton.SetActive(true);
            UseButtonText.text = Localization.Get("Button.Sleep");
        }
        else
        {
            UseButton.SetActive(true);
            UseButtonText.text = Localization.Get("Button.Ok.Env");
        }
    }

    /// <summary>
    /// Event items with no amount left show the promo button, its timer, the price and the currency
    /// icon. Event items still owned, and all non-event items, show the normal buy button.
    /// </summary>
    private void CheckForPromoItemAndSetBuyOrPromoButton()
    {
        if(item.GameEventType != GameEventType.None)
        {
            if(item.Amount <= 0)
            {
                PromoBuyButtonTimer.SetActive(true);
                PromoBuyButton.SetActive(true);                          //and the Promo Button svisible
                PromoBuyLabel.text = string.Empty + item.Price;
                NGUIHelpers.SetCurrencySpriteAndDimensionForButtons(PromoBuyIcon, item.Currency);
                
            }else
            {
                BuyButton.SetActive(true);
                SetBuyButton();
            }
        }else
        {
            BuyButton.SetActive(true);
            SetBuyButton();
        }
    }

    /// <summary>
    /// Shows the upgrade offer for the item found by this item's UnlockId. The title is filled with
    /// that item's own UnlockId, the description with its price, and the sprite with its currency.
    /// Only Coins and Karma change the sprite; other currencies keep the previous one. Because it
    /// calls DisableButtons itself, it overrides any buy or promo button shown before.
    /// </summary>
    private void SetupUpgradeItem()
    {
        DisableButtons();
        Item upgradeItem = ItemController.Instance.GetItemByID(item.UnlockId);
        UpgradeButtonTextTitle.text = Helpers.LocalizedStringWithValue("NeedUpgrade.AllLvUpgrades", upgradeItem.UnlockId);
        UpgradeButtonTextDescription.text = upgradeItem.Price.ToString();
        switch (upgradeItem.Currency)
        {
            case Currency.Coins:
                UpgradeButtonSprite.spriteName = "iconCoin";
                break;
            case Currency.Karma:
                UpgradeButtonSprite.spriteName = "iconKarma";
                break;
        }
        UpgradeButton.SetActive(true);
    }

    #region Minigame usebutton

    /// <summary>
    /// The gold style is used only for minigame items while bonus mode or double minigame coins is
    /// on. Every other case, including minigames outside those modes, gets the normal style.
    /// </summary>
    private void SetUseButtonDependingOnBoostMode(ItemCategory itemCategory)
    {
        if (BonusBoostController.Instance.IsInBonusMode() ||
                BonusBoostController.Instance.DoubleCoinsInMinigames)
        {
            if (itemCategory == ItemCategory.Minigame)
            {
                SetUseButton(false);
                return;
            }
        }
        SetUseButton(true);
    }

    /// <summary>
    /// Both event arguments are ignored; any triggered boost returns the use button to normal
    /// styling.
    /// </summary>
    void ResetUseButtonAfterBonusBoost(BonusBoostController.BonusBoostMode bonusBoostMode, int remainingBonusBoostTimeInMinutes)
    {
        SetUseButton(true);
    }

    /// <summary>
    /// Always hides the bonus label first. The gold path shows it again 0.6 seconds later.
    /// </summary>
    void SetUseButton(bool toNormalMode)
    {
        UseButtonBonusBoost.SetActive(false);
        if (toNormalMode)
        {
            UseButtonBackground.spriteName = "buttonBlue";
            UseButtonText.effectColor = new Color32(0, 12, 255, 255);
        }
        else
        {
            UseButtonBackground.spriteName = "buttonGold";
            UseButtonText.effectColor = new Color32(163, 65, 0, 255);
            // Invoke finds the method by its name string, so renaming that method stops the label
            // from appearing without any compile error.
            Invoke("ShowBonusBoostLabelForUseButtonAfterDelay", 0.6f);
        }
    }

    void ShowBonusBoostLabelForUseButtonAfterDelay()
    {
        UseButtonBonusBoost.SetActive(true);
    }

    #endregion

    /// <summary>
    /// Hides the nine button objects listed and resets the buy background to its green sprite.
    /// Texts and icons are left as they were, so each branch must set the ones it shows.
    /// </summary>
    private void DisableButtons()
    {
        UseButton.SetActive(false);
        BuyButton.SetActive(false);
        UnlockButton.SetActive(false);
        LoginButton.SetActive(false);
        ShopButton.SetActive(false);
        RemoveButton.SetActive(false);
        CurrentlyUsedButton.SetActive(false);
        PromoBuyButton.SetActive(false);
        UpgradeButton.SetActive(false);

        BuyButtonBackground.spriteName = "buttonGreen";
    }

    /// <summary>
    /// Hides the buy button when the potion's effect is already active. Evolution potions are
    /// compared with LevelController's current potion, and weather potions with WeatherSystem's
    /// current weather potion. NeedsBoost and any unlisted effect leave the button unchanged.
    /// </summary>
    private void SetButtonForActivePotion(Item item)
    {
        switch (item.PotionItem.PotionEffect)
        {
            case PotionEffect.Baby:
                Evolution currentPotion = LevelController.Instance.GetCurrentPotion();
                if (currentPotion == Evolution.Baby)
                {
                    BuyButton.SetActive(false);
                }
                break;
            case PotionEffect.Knirps:
                currentPotion = LevelController.Instance.GetCurrentPotion();
                if(currentPotion == Evolution.Knirbs)
                {
                    BuyButton.SetActive(false);
                }
                break;
            case PotionEffect.Adult:
                currentPotion = LevelController.Instance.GetCurrentPotion();
                if(currentPotion == Evolution.Adult)
                {
                    BuyButton.SetActive(false);
                }
                break;
            case PotionEffect.NeedsBoost:
                break;
            case PotionEffect.WeatherFog:
                WeatherEnums.WeatherPotionType currentWeatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (currentWeatherPotion == WeatherEnums.WeatherPotionType.FogPotion)
                {
                    BuyButton.SetActive(false);
                }
                break;
            case PotionEffect.WeatherHail:
                currentWeatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (currentWeatherPotion == WeatherEnums.WeatherPotionType.HailPotion)
                {
                    BuyButton.SetActive(false);
                }
                break;
            case PotionEffect.WeatherRain:
                currentWeatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (currentWeatherPotion == WeatherEnums.WeatherPotionType.RainPotion)
                {
                    BuyButton.SetActive(false);
                }
                break;
            case PotionEffect.WeatherSun:
                currentWeatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (currentWeatherPotion == WeatherEnums.WeatherPotionType.SunPotion)
                {
                    BuyButton.SetActive(false);
                }
                break;
            case PotionEffect.WeatherSnow:
                currentWeatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (currentWeatherPotion == WeatherEnums.WeatherPotionType.SnowPotion)
                {
                    BuyButton.SetActive(false);
                }
                break;
            case PotionEffect.WeatherThunder:
                currentWeatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (currentWeatherPotion == WeatherEnums.WeatherPotionType.ThunderPotion)
                {
                    BuyButton.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Turns the buy button into a countdown by swapping the icon and replacing the price with the
    /// formatted remaining minutes.
    /// </summary>
    private void SetButtonForPotionTime(int ramainingMinutes)
    {
        BuyButtonIcon.spriteName = "quest_visit_daytime";
        BuyButtonText.text = Helpers.GetTimeStringFromMinutes(ramainingMinutes);
    }

    private void SetBuyButton()
    {
        // The price is written first and then overwritten for free items, which show a localized
        // free text with the icon hidden.
        BuyButtonText.text = string.Empty + item.Price;
        BuyButtonText.effectColor = new Color32(0, 109, 0, 255);
        if (item.ItemState == ItemState.Free)
        {
            BuyButtonIcon.alpha = 0f;
            BuyButtonText.text = Localization.Get("Button.Free");
        }
        else
        {
            BuyButtonIcon.alpha = 1f;
            NGUIHelpers.SetCurrencySpriteAndDimensionForButtons(BuyButtonIcon, item.Currency);
        }
    }

    /// <summary>
    /// Public reset that hides the name, clears the effect and hides only these five buttons. The
    /// unlock, currently-used, promo and upgrade buttons are not touched here, and the stored item
    /// is kept.
    /// </summary>
    public void ResetItemInfoBar()
    {
        UseButton.SetActive(false);
        BuyButton.SetActive(false);
        LoginButton.SetActive(false);
        ShopButton.SetActive(false);
        RemoveButton.SetActive(false);
        EffectValue.text = string.Empty;
        EffectSprite.alpha = 0f;

        ItemName.gameObject.SetActive(false);
    }

    private void AdjustEffectItemDependingOnEffectValue()
    {
        // Moves the icon left of the label's x by the label width plus 15. For example, a label at
        // x 100 with width 40 puts the icon at x 45.
        float width = EffectValue.width + 15f;
        EffectSprite.transform.localPosition = new Vector3(
            EffectValue.transform.localPosition.x - width,
            EffectSprite.transform.localPosition.y,
            EffectSprite.transform.localPosition.z);
    }

    /// <summary>
    /// Each call instantiates another copy of the animation prefab under the effect icon; nothing
    /// here removes it.
    /// </summary>
    public void StartEnvXpAnimation()
    {
        NGUITools.AddChild(EffectSprite.gameObject, EnvXpBoostAnimationObject);
    }
}
