/*
 * Drives one slot of a horizontally scrolling NGUI item strip: it shows an Item's icon, background
 * and ribbon (lock, price, level, free or timer), scales and shifts itself by its world x
 * position, and marks clothing against the current illness challenge protection type.
 * InitInventoryItem only stores the item. The visual setup in DoInitInventoryItem runs later, from
 * Update the first time the slot comes within one unit of x = 0, or at once after an unlock.
 * Static events subscribed in OnEnable and removed in OnDisable and OnDestroy refresh the
 * highlight, indicator tweens and collider state. MoveItemToFrog flies a copy of the icon to a
 * tagged head object.
 */
using System;
using UnityEngine;
using System.Collections;

public class InventoryItem : MonoBehaviour
{
    public MyDragDropItem MyDragDropItem;
    /// <summary>
    /// Its localPosition is rewritten whenever Update acts on a move, giving the slot its x bump
    /// and y drop.
    /// </summary>
    public GameObject Offset;
    /// <summary>
    /// Instantiated by MoveItemToFrog under the full-screen panel; the first UISprite found in its
    /// children receives this item's icon.
    /// </summary>
    public GameObject MoveItemPrefab;
    public UISprite Background;
    public UISprite ItemIcon;
    /// <summary>
    /// Shows the lock, coin, karma or clock icon beside Label; RecenterInventoryItemInfos places
    /// the two together only when its alpha is above zero.
    /// </summary>
    public UISprite ItemLock;
    public UISprite ItemRibbon;
    public UILabel Label;
    public GameObject NewRibbon;

    public UISprite UpgradeItem;
    public UISprite UpgradePossibleSprite;
    public UILabel UpgradeLevelLabel;
    public UILabel UpgradeLabel;
    public GameObject Clock;


    /// <summary>
    /// Serves as the green or red warning for clothing, as the flag for medicine that matches the
    /// current illness, and is the target of OnItemSelected's pulse tween.
    /// </summary>
    public UISprite WeatherProtectionIndicatorSprite;

    public GameObject UnlockFx;


    /// <summary>
    /// Set by InitInventoryItem; OnCustomizationChanged returns and OnIllnessCured skips its
    /// medicine branch while it is null.
    /// </summary>
    private Item inventoryItem;
    /// <summary>
    /// oldTranformXValue is the x at which Update last applied layout; OnEnable sets it to -100 so
    /// the first frame in range always passes the 0.01 threshold. The shake lasts
    /// timeForRotationTweening, and each vertical move half of it.
    /// </summary>
    private float oldTranformXValue, timeForRotationTweening = 1;
    private Vector3 punshRotationAmount = new Vector3(0, 0, 15);
    private float moveByPosition = 0.03f;
    private Vector3 spawnItemRotation = Vector3.zero;
    /// <summary>
    /// Set by PrepareIllnessAnimation and cleared by OnIllnessCured; StartIllnessAnimation keeps
    /// re-queuing itself only while it is true.
    /// </summary>
    private bool animateFlag = false;
    /// <summary>
    /// Cleared by InitInventoryItem and set at the end of DoInitInventoryItem, so Update runs the
    /// full setup once per assigned item.
    /// </summary>
    private bool isInventoryItemInitialized = false;
    /// <summary>
    /// When true, DoInitInventoryItem hides the ribbon after all other setup, overriding whatever
    /// the ribbon methods showed.
    /// </summary>
    private bool inventoryInitAfterBuyAndUseItem = false;

    /// <summary>
    /// Filled by GetFrogHead; it keeps its previous value, initially zero, when no matching head is
    /// found.
    /// </summary>
    private Vector3 headTargetPosition = Vector3.zero;
    
    /// <summary>
    /// Kept so that the next MoveItemToFrog call or the tween's completion callback can destroy the
    /// flying icon.
    /// </summary>
    private GameObject foodItemForPressedButton;

    /// <summary>
    /// Subscribed to GUIController.LockButton; turning the collider off stops the slot from
    /// receiving input.
    /// </summary>
    void LockButton()
    {
        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    void UnlockButton()
    {
        if (collider != null)
        {
            collider.enabled = true;
        }
    }

    /// <summary>
    /// Both customization events go to the same handler, since either can change which slot is
    /// highlighted.
    /// </summary>
    void ConnectDelegates()
    {
        GUIController.LockButton += LockButton;
        GUIController.UnlockButton += UnlockButton;
        ItemController.OnCustomizationChanged += OnCustomizationChanged;
        EnvironmentCustomizationController.OnShelterCustomizationChanged += OnCustomizationChanged;
    }

    void DisconnectDelegates()
    {
        GUIController.LockButton -= LockButton;
        GUIController.UnlockButton -= UnlockButton;
        ItemController.OnCustomizationChanged -= OnCustomizationChanged;
        EnvironmentCustomizationController.OnShelterCustomizationChanged -= OnCustomizationChanged;
    }

    /// <summary>
    /// OnCustomizationChanged runs at once so the highlight matches the current state even if
    /// events fired while disabled; it returns early when no item has been set yet.
    /// </summary>
    void OnEnable()
    {
        ConnectDelegates();
        IllnessController.OnIllnessCured += OnIllnessCured;
        Inventory.OnItemSelected += OnItemSelected;
        OnCustomizationChanged();
        oldTranformXValue = -100;
    }

    void OnDisable()
    {
        DisconnectDelegates();
        IllnessController.OnIllnessCured -= OnIllnessCured;
        Inventory.OnItemSelected -= OnItemSelected;
    }

    /// <summary>
    /// Repeats the unsubscriptions; removing a handler that is not attached leaves a C# event
    /// unchanged.
    /// </summary>
    void OnDestroy()
    {
        DisconnectDelegates();
        IllnessController.OnIllnessCured -= OnIllnessCured;
        Inventory.OnItemSelected -= OnItemSelected;
    }

    /// <summary>
    /// Acts only when the slot has moved at least 0.01 in x since the last layout and |x| is at
    /// most 1, so still or far-off slots cost nothing per frame.
    /// </summary>
    private void Update()
    {
        if (Math.Abs(oldTranformXValue - transform.position.x) >= 0.01f && Math.Abs(transform.position.x) <= 1)
        {
            if (!isInventoryItemInitialized)
            {
                // Lazy setup: a slot's visuals are built only once it first scrolls into this
                // range.
                DoInitInventoryItem();
            }
            float scale = Helpers.FXLinear(Math.Abs(transform.position.x), 0f, 1f, 0.1f, 1.1f, true);
            // The Helpers.FXLinear result is subtracted from 1.6 and clamped, so the scale always
            // stays between 1 and 1.6.
            scale = Mathf.Clamp(1.6f - scale, 1, 1.6f);
            transform.localScale = new Vector3(scale, scale, 1);

            // Fades with distance from x = 0: alpha is 1 at x = 0 and about 0.43 at x = 1.
            Background.alpha = 1 - Math.Abs(transform.position.x) / 1.75f;

            // The mapped value is clamped to [-8, 0], so the Offset only ever drops, never rises.
            var yValue = Mathf.Clamp(Helpers.FXLinear(Math.Abs(transform.position.x), 1, 0f, -8f, 4f, true), -8f, 0f);
            // For 0.01 < x < 0.49 the parabola is near 0 at both ends and peaks in between: x =
            // 0.25 gives -0.680556 + 17.3611 - 8.68056 = 8.0.
            if (transform.position.x > 0.01f && transform.position.x < 0.49f)
            {
                Offset.transform.localPosition = new Vector3(-0.680556f + 69.4444f * transform.position.x - 138.889f * Mathf.Pow(transform.position.x, 2), yValue, 0);
            }
            else if (transform.position.x > -0.49f && transform.position.x < -0.01f)
            {
                // Mirror of the branch above: x = -0.25 gives -8.0, and values near -0.01 and
                // -0.49 are near 0.
                Offset.transform.localPosition = new Vector3(0.680556f + 69.4444f * transform.position.x + 138.889f * Mathf.Pow(transform.position.x, 2), yValue, 0);
            }
            else if (transform.position.x > 0.65f && transform.position.x < 0.85f)
            {
                // For 0.65 < x < 0.85 the curve is 0 at both ends and dips in the middle: x = 0.75
                // gives 884 - 1800 + 900 = -16.
                Offset.transform.localPosition = new Vector3(884f - 2400f * transform.position.x + 1600f * Mathf.Pow(transform.position.x, 2), yValue, 0);
            }
            else if (transform.position.x > -0.85f && transform.position.x < -0.65f)
            {
                // Mirror of the branch above: x = -0.75 gives +16.
                Offset.transform.localPosition = new Vector3(-884f - 2400f * transform.position.x - 1600f * Mathf.Pow(transform.position.x, 2), yValue, 0);
            }
            else
            { 
                // Covers |x| <= 0.01, the gaps 0.49 to 0.65, and |x| >= 0.85, where there is no
                // horizontal shift.
                Offset.transform.localPosition = new Vector3(0, yValue, 0);
            }


            oldTranformXValue = transform.position.x;
        }
    }

    /// <summary>
    /// Calls with reInit true are ignored. Otherwise, if this slot holds the selected clothing item
    /// and wearing it would drop the current protection type, the indicator pulses between scale 1
    /// and 1.2 every 0.5 s. If another item is selected, the pulse stops and the indicator eases
    /// back to scale 1.
    /// </summary>
    private void OnItemSelected(Item item, bool reInit)
    {
        if (reInit==false)
        {
            OnCustomizationChanged();
            if (item.ID == inventoryItem.ID && item.ClothItem != null)
            {
                if (!ItemController.Instance.GetCurrentProtectionTypesIfItemIsReplaced(inventoryItem).Contains(IllnessController.Instance.
                    CurrentIllnessChallengeProtectionType))
                {
                    iTween.Stop(WeatherProtectionIndicatorSprite.gameObject);
                    iTween.ScaleTo(WeatherProtectionIndicatorSprite.gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "easetype", iTween.EaseType.easeInOutSine,
                        "looptype", iTween.LoopType.pingPong, "time", 0.5f));
                }
            }
            else
            {
                iTween.Stop(WeatherProtectionIndicatorSprite.gameObject);
                iTween.ScaleTo(WeatherProtectionIndicatorSprite.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f));
            }
        }
    }

    /// <summary>
    /// Highlights the slot when its item is the current customization. For clothing, the indicator
    /// is hidden first and then shown green or red, or left hidden.
    /// </summary>
    private void OnCustomizationChanged()
    {
        if (inventoryItem == null)
        {
            return;
        }

        if (ItemController.Instance.IsCurrentCustomizedItem(inventoryItem.ID))
        {
            Background.color = new Color32(217, 86, 0, 255);
        }
        else
        {
            Background.color = Color.white;
        }

        if (inventoryItem.ClothItem != null)
        {
            WeatherProtectionIndicatorSprite.gameObject.SetActive(false);

            // Green case: the pet is not yet protected and this item gives a positive value of
            // that type, for example 3, so wearing it would help.
            if (!IllnessController.IsProtectedAgainstWeatherType(IllnessController.Instance.CurrentIllnessChallengeProtectionType))
            {
                int protectionValue = inventoryItem.GetEffectValueForType(IllnessController.Instance.CurrentIllnessChallengeProtectionType);
                if (protectionValue > 0)
                {
                    WeatherProtectionIndicatorSprite.spriteName = "IconWarningGreen";
                    WeatherProtectionIndicatorSprite.gameObject.SetActive(true);
                }
            }
            else if(!ItemController.Instance.GetCurrentProtectionTypesIfItemIsReplaced(inventoryItem).Contains(IllnessController.Instance.
                CurrentIllnessChallengeProtectionType))
            {
                WeatherProtectionIndicatorSprite.spriteName = "IconWarningRed";
                WeatherProtectionIndicatorSprite.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only stores state and registers drag-drop; the visual setup waits for Update, because
    /// isInventoryItemInitialized is cleared here.
    /// </summary>
    public void InitInventoryItem(Item item, bool afterBuyAndUseItem=false)
    {
        inventoryItem = item;
        isInventoryItemInitialized = false;
        inventoryInitAfterBuyAndUseItem = afterBuyAndUseItem;
        MyDragDropItem.Register();
        NewRibbon.SetActive(false);
    }

    /// <summary>
    /// Runs setup at once, whatever the slot's position, and spawns the unlock effect under the
    /// drag item. Drag-drop is turned off unless this is the inventory's actual item.
    /// </summary>
    public void ReInitInventoryItemAfterUnlock()
    {
        NGUITools.AddChild(MyDragDropItem.gameObject, UnlockFx);
        DoInitInventoryItem();
        if (Inventory.Instance.ActualItem != inventoryItem)
        {
            MyDragDropItem.ActivatedDragDrop(false);
        }
    }

    /// <summary>
    /// The order of steps matters. The background sprite is reset before category rules may
    /// overwrite it, and the potion check runs after the state ribbon so it can hide it.
    /// Recentering reads ItemLock.alpha, so it must follow every ribbon change. The after-buy hide
    /// comes last so it wins.
    /// </summary>
    private void DoInitInventoryItem()
    {
        ItemIcon.spriteName = inventoryItem.IconName;
        Background.spriteName = "tabItem";
        NewRibbon.SetActive(false);

        OnCustomizationChanged();

        // Colour items show their colour by tinting the icon; all others reset the tint to white
        // because slots can be reassigned.
        if (inventoryItem.Category == ItemCategory.CustomizeColor || inventoryItem.Category == ItemCategory.CustomizeEyeColor)
            ItemIcon.color = inventoryItem.ColorItem.Color;
        else
            ItemIcon.color = Color.white;

        switch (inventoryItem.ItemState)
        {
            case ItemState.Facebook: SetRibbonInfosForFacebook(); break;
            case ItemState.Shop: SetRibbonInfosForShop(); break;
            case ItemState.Free: SetRibbonInfosForFree(); break;
            case ItemState.Event: SetRibbonInfosForEvent(); break;
            case ItemState.Upgrade: SetRibbonInfosForUpgrade(); break;
            default: SetRibbonInfos(); break;
        }

        switch (inventoryItem.Category)
        {
            case ItemCategory.Food:
            case ItemCategory.Sponge:
            case ItemCategory.Toy:
                {
                    // Even nonzero unlock ids get "itemtabOrange": 4 does, while 3 or 0 keep
                    // "tabItem". The Locked check after it overrides either with grey.
                    if (inventoryItem.UnlockId%2 == 0 && inventoryItem.UnlockId != 0)
                    {
                        Background.spriteName = "itemtabOrange";
                    }
                    if (inventoryItem.Locked)
                    {
                        Background.spriteName = "itemtabGrey";
                    }
                    break;
                }
            case ItemCategory.Potion:
                {
                    if (inventoryItem.Locked)
                    {
                        Background.spriteName = "itemtabGrey";
                    }
                    break;
                }
            case ItemCategory.FunUpgrade: SetupUpgradeItem(inventoryItem, EffectType.Fun); break;
            case ItemCategory.HungerUpgrade: SetupUpgradeItem(inventoryItem, EffectType.Hunger); break;
            case ItemCategory.HygieneUpgrade: SetupUpgradeItem(inventoryItem, EffectType.Hygiene); break;
            default: break;
        }

        // For potions this runs after the state ribbon, so an active potion's ribbon ends up
        // hidden.
        if (inventoryItem.Category == ItemCategory.Potion)
        {
            SetRibbonInfosForPotions(inventoryItem);
        }

        RecenterInventoryItemInfos();

        // A medicine that matches the current illness turns the indicator on and sets the
        // animation flag.
        if (IllnessController.Instance.IsIll && inventoryItem.MedicineItem != null && inventoryItem.MedicineItem.Medicine == IllnessController.Instance.Illness)
        {
            PrepareIllnessAnimation();
        }

        if (inventoryInitAfterBuyAndUseItem)
        {
            HideRibbonInfos(false);
        }
        isInventoryItemInitialized = true;
    }

    /// <summary>
    /// MakePixelPerfect with a free aspect restores the sprite's native proportions; the aspect is
    /// then locked to width, so setting width 50 scales the height to match. Locked upgrades hide
    /// ItemIcon and show the icon on UpgradeItem instead.
    /// </summary>
    private void SetupUpgradeItem(Item item, EffectType effectType)
    {
        ItemIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        ItemIcon.MakePixelPerfect();
        ItemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        ItemIcon.width = 50;
        if (item.Locked)
        {
            Background.spriteName = "itemtabGrey";
            ItemIcon.alpha = 0f;
            UpgradeItem.spriteName = inventoryItem.IconName;
            UpgradeItem.alpha = 1f;
        }
        else
        {
            ItemIcon.color = Color.white;
            Background.spriteName = "buttonViolett";
            UpgradePossibleSprite.alpha = 1f;
        }
    }

    /// <summary>
    /// Turns the ribbon into a countdown: a clock sprite plus the remaining minutes formatted by
    /// Helpers.
    /// </summary>
    private void SetRibbonForUsedPotion(int ramainingMinutes)
    {
        ItemLock.spriteName = "quest_visit_daytime";
        Label.text = Helpers.GetTimeStringFromMinutes(ramainingMinutes);
        Label.alpha = 1;
        ItemLock.alpha = 1;
        ItemRibbon.spriteName = "lableBlue";
    }

    /// <summary>
    /// Hides the ribbon of the potion whose effect is active now: a growth stage from
    /// LevelController or a weather potion from WeatherSystem. NeedsBoost is never hidden here.
    /// </summary>
    private void SetRibbonInfosForPotions(Item item)
    {
        switch (item.PotionItem.PotionEffect)
        {
            case PotionEffect.Baby:
                Evolution evolution = LevelController.Instance.GetCurrentPotion();
                if(evolution==Evolution.Baby)
                {
                    HideRibbonInfos(false);
                }
                break;
            case PotionEffect.Knirps:
                evolution = LevelController.Instance.GetCurrentPotion();
                if (evolution == Evolution.Knirbs)
                {
                    HideRibbonInfos(false);
                }
                break;
            case PotionEffect.Adult:
                evolution = LevelController.Instance.GetCurrentPotion();
                if (evolution == Evolution.Adult)
                {
                    HideRibbonInfos(false);
                }
                break;
            case PotionEffect.NeedsBoost:
                break;
            case PotionEffect.WeatherFog:
                WeatherEnums.WeatherPotionType weatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if(weatherPotion==WeatherEnums.WeatherPotionType.FogPotion)
                {
                    HideRibbonInfos(false);
                }
                break;
            case PotionEffect.WeatherHail:
                weatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (weatherPotion == WeatherEnums.WeatherPotionType.HailPotion)
                {
                    HideRibbonInfos(false);
                }
                break;
            case PotionEffect.WeatherRain:
                weatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (weatherPotion == WeatherEnums.WeatherPotionType.RainPotion)
                {
                    HideRibbonInfos(false);
                }
                break;
            case PotionEffect.WeatherSun:
                weatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (weatherPotion == WeatherEnums.WeatherPotionType.SunPotion)
                {
                    HideRibbonInfos(false);
                }
                break;
            case PotionEffect.WeatherSnow:
                weatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (weatherPotion == WeatherEnums.WeatherPotionType.SnowPotion)
                {
                    HideRibbonInfos(false);
                }
                break;
            case PotionEffect.WeatherThunder:
                weatherPotion = WeatherSystem.Instance.GetCurrentWeatherPotion();
                if (weatherPotion == WeatherEnums.WeatherPotionType.ThunderPotion)
                {
                    HideRibbonInfos(false);
                }
                break;
        }
    }

    /// <summary>
    /// Locked items show a grey "Login" ribbon with the lock icon; unlocked ones hide the ribbon
    /// entirely.
    /// </summary>
    private void SetRibbonInfosForFacebook()
    {
        if (inventoryItem.Locked)
        {
            ItemRibbon.spriteName = "lableGray";
            Label.text = "Login";
            Label.effectColor = new Color32(93, 93, 93, 255);
            ItemIcon.alpha = 1f;
            ItemLock.spriteName = "iconLock01";
            ItemLock.width = 16;
            ItemLock.height = 20;
            ItemLock.alpha = 1f;
        }
        else
        {
            HideRibbonInfos(false);
        }
    }

    /// <summary>
    /// Locked items show a grey "Shop" ribbon with the lock icon; unlocked ones hide the ribbon.
    /// </summary>
    private void SetRibbonInfosForShop()
    {
        if (inventoryItem.Locked)
        {
            ItemRibbon.spriteName = "lableGray";
            ItemRibbon.alpha=1f;
            Label.text = "Shop";
            Label.effectColor = new Color32(93, 93, 93, 255);
            Label.alpha = 1f;
            ItemIcon.alpha = 1f;
            ItemLock.spriteName = "iconLock01";
            ItemLock.width = 16;
            ItemLock.height = 20;
            ItemLock.alpha = 1f;
        }
        else
        {
            HideRibbonInfos(false);
        }
    }

    /// <summary>
    /// Unlocked event items fall back to the generic price or ownership ribbon.
    /// </summary>
    private void SetRibbonInfosForEvent()
    {
        if (inventoryItem.Locked)
        {
            ItemRibbon.spriteName = "lableGray";
            ItemRibbon.alpha = 1f;
            Label.text = "Event";
            Label.effectColor = new Color32(93, 93, 93, 255);
            Label.alpha = 1f;
            ItemIcon.alpha = 1f;
            ItemLock.spriteName = "iconLock01";
            ItemLock.width = 16;
            ItemLock.height = 20;
            ItemLock.alpha = 1f;
        }
        else
        {
            SetRibbonInfos();
        }
    }

    /// <summary>
    /// Shown whether or not the item is locked; the text comes from Localization, and the lock icon
    /// is hidden.
    /// </summary>
    private void SetRibbonInfosForFree()
    {
        Label.text = Localization.Get("Free");
        Label.effectColor = new Color32(0, 109, 0, 255);
        Label.alpha = 1f;
        ItemRibbon.spriteName = "lableGreen";
        ItemRibbon.alpha = 1;
        ItemLock.alpha = 0f;
        ItemIcon.alpha = 1f;
    }

    /// <summary>
    /// When locked, the label shows the UnlockId of the item looked up by this item's UnlockId. For
    /// example, if this item's UnlockId is 12, the label reads item 12's UnlockId.
    /// </summary>
    private void SetRibbonInfosForUpgrade()
    {
        if (inventoryItem.Locked)
        {
            ItemRibbon.spriteName = "lableGray";
            ItemRibbon.alpha = 1f;
            Label.alpha = 1f;
            ItemIcon.alpha = 0.45f;
            ItemLock.alpha = 1f;
            ItemLock.spriteName = "iconLock01";
            ItemLock.width = 16;
            ItemLock.height = 20;
            ItemRibbon.color = new Color32(255, 255, 255, 255);
            Item item = ItemController.Instance.GetItemByID(inventoryItem.UnlockId);
            if (UpgradeItem != null)
            {
                Label.text = "Lv " + item.UnlockId;
            }
            Label.effectColor = new Color32(93, 93, 93, 255);
        }
        else
        {
            SetRibbonInfos();
        }
    }

    /// <summary>
    /// Locked items show "Lv" plus their unlock id over a dimmed icon. Unlocked items either hide
    /// the ribbon or show the price with a coin or karma icon, and then hide it if owned or
    /// currently selected.
    /// </summary>
    private void SetRibbonInfos()
    {
        NewRibbon.SetActive(false);

        if (inventoryItem.Locked)
        {
            ItemRibbon.spriteName = "lableGray";
            ItemRibbon.alpha = 1;
            Label.text = "Lv " + inventoryItem.UnlockId;
            Label.effectColor = new Color32(93, 93, 93, 255);
            Label.alpha = 1f;
            ItemLock.spriteName = "iconLock01";
            ItemLock.width = 16;
            ItemLock.height = 20;
            ItemIcon.alpha = 0.45f;
            ItemLock.alpha = 1f;
        }
        else
        {
            if (inventoryItem.IsNew)
            {
                NewRibbon.SetActive(true);
                ItemRibbon.alpha = 1;
                ItemLock.alpha = 0f;
            }

            if (inventoryItem.Category == ItemCategory.Minigame
                || inventoryItem.Category == ItemCategory.Toy
                || inventoryItem.Category == ItemCategory.Sponge)
            {
                HideRibbonInfos(false);
            }
            else
            {
                ItemRibbon.spriteName = "lableGreen";
                ItemRibbon.alpha = 1;
                Label.text = inventoryItem.Price.ToString();
                Label.effectColor = new Color32(0, 109, 0, 255);
                Label.alpha = 1f;
              
                // Currency 0 shows the coin icon; any other value shows karma.
                if (inventoryItem.Currency == 0)
                {
                    ItemLock.spriteName = "iconCoin";
                }
                else
                {
                    ItemLock.spriteName = "iconKarma";
                }
                ItemLock.width = 19;
                ItemLock.height = 20;
                ItemLock.alpha = 1f;

            }

            if (inventoryItem.Category == ItemCategory.CustomizeSuits
                || inventoryItem.Category == ItemCategory.CustomizeColor
                || inventoryItem.Category == ItemCategory.CustomizeEyeColor
                || inventoryItem.Category == ItemCategory.BigEnvCustomization
                || inventoryItem.Category == ItemCategory.LittleEnvCustomization
                || inventoryItem.Category == ItemCategory.MiddleEnvCustomization
                || inventoryItem.Category == ItemCategory.Glasses
                || inventoryItem.Category == ItemCategory.Hat
                || inventoryItem.Category == ItemCategory.Potion
                || inventoryItem.Category == ItemCategory.EventHat
                || inventoryItem.Category == ItemCategory.EventGlasses
                || inventoryItem.Category == ItemCategory.EventBigEnvCustomization
                || inventoryItem.Category == ItemCategory.EventMiddleEnvCustomization
                || inventoryItem.Category == ItemCategory.ShelterCustomization
                || inventoryItem.Category == ItemCategory.EventSuit
                || inventoryItem.Category == ItemCategory.EventBodyColor
                || inventoryItem.Category == ItemCategory.EventEyeColor
                || inventoryItem.Category == ItemCategory.Toy)
            {
                // Owned (Amount > 0) or currently selected items drop the price ribbon. This
                // branch is only reached when unlocked, so the locked guard in HideRibbonInfos
                // never stops it.
                if (inventoryItem.Amount > 0 || inventoryItem == Inventory.Instance.ActualItem)
                {
                    HideRibbonInfos(true);

                }
            }

            ItemIcon.alpha = 1f;
            // Food with none left keeps its price but dims the icon to 0.45. Selected food with
            // stock hides the ribbon.
            if (inventoryItem.Category == ItemCategory.Food)
            {
                if (inventoryItem.Amount == 0)
                {
                    ItemIcon.alpha = 0.45f;
                }
                else if (inventoryItem == Inventory.Instance.ActualItem)
                {
                    ItemRibbon.alpha = 0;
                    ItemLock.alpha = 0f;
                    Label.alpha = 0;
                }
            }
        }
    }

    /// <summary>
    /// Centres the pair of lock icon and label around x = 0. With label width 30, icon width 16 and
    /// gap 5, the icon goes to -(30 + 4 + 5) / 2 = -19.5 and the label to -19.5 + 5 + 8 = -6.5.
    /// Without the icon, the label goes to -15.
    /// </summary>
    private void RecenterInventoryItemInfos()
    {
        float labelBreite = Label.width;

        if (ItemLock.alpha > 0)
        {
            var abstand = 5f;
            ItemLock.transform.localPosition = new Vector3(-(labelBreite + ItemLock.width / 4f + abstand) / 2, ItemLock.transform.localPosition.y, ItemLock.transform.localPosition.z);
            Label.transform.localPosition = new Vector3(ItemLock.transform.localPosition.x + abstand + ItemLock.width / 2f, Label.transform.localPosition.y, Label.transform.localPosition.z);
        }
        else
        {
            Label.transform.localPosition = new Vector3(-labelBreite / 2, Label.transform.localPosition.y, Label.transform.localPosition.z);
        }
    }

    /// <summary>
    /// With forSelectedItem true, a locked item keeps its ribbon so the lock stays visible.
    /// </summary>
    public void HideRibbonInfos(bool forSelectedItem = false)
    {
        if (forSelectedItem && inventoryItem.Locked) { return; }
        ItemRibbon.alpha = 0;
        Label.alpha = 0;
        ItemLock.alpha = 0;
        NewRibbon.SetActive(false);
    }

    private void PrepareIllnessAnimation()
    {
        WeatherProtectionIndicatorSprite.gameObject.SetActive(true);
        animateFlag = true;
    }

    /// <summary>
    /// Each cycle waits 2 s, shakes the z rotation by 15 over 1 s, moves up 0.03 for 0.5 s and back
    /// down, then starts a new copy of itself. Clearing animateFlag ends the loop at the next
    /// cycle's check.
    /// </summary>
    private IEnumerator StartIllnessAnimation()
    {
        if (animateFlag)
        {
            yield return new WaitForSeconds(2);
            iTween.Stop(gameObject);
            iTween.ShakeRotation(gameObject, iTween.Hash("amount", punshRotationAmount, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForRotationTweening));
            iTween.MoveBy(gameObject, iTween.Hash("y", moveByPosition, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", timeForRotationTweening / 2));
            yield return new WaitForSeconds(timeForRotationTweening / 2);
            iTween.MoveBy(gameObject, iTween.Hash("y", -moveByPosition, "isLocal", true, "easetype", iTween.EaseType.easeOutSine, "looptype", iTween.LoopType.none, "time", timeForRotationTweening / 2));
            StartCoroutine(StartIllnessAnimation());
        }

    }

    /// <summary>
    /// Only medicine slots hide the indicator; every slot clears the animation flag and resets its
    /// rotation to zero.
    /// </summary>
    private void OnIllnessCured()
    {
        if (this.inventoryItem != null && this.inventoryItem.Category == ItemCategory.Medicine)
        {
            if (WeatherProtectionIndicatorSprite == null)
            {
                DebugController.Log("was null");
            }
            else
            {
                WeatherProtectionIndicatorSprite.gameObject.SetActive(false);
            }
        }
        
        animateFlag = false;
        transform.localEulerAngles = spawnItemRotation;
    }

    public Item GetInventoryItem()
    {
        return inventoryItem;
    }

    /// <summary>
    /// Takes the first object tagged "Head" whose name does not contain "Effector".
    /// </summary>
    private void GetFrogHead()
    {
        GameObject[] heads = GameObject.FindGameObjectsWithTag("Head");

        foreach (GameObject aHead in heads)
        {
            if (!aHead.name.Contains("Effector"))
            {
                headTargetPosition = aHead.transform.position;
                break;
            }
        }
    }

    /// <summary>
    /// Runs at the start of MoveItemToFrog and as iTween's onComplete message on this object. The
    /// BoxCollider is turned back on except during the tutorial.
    /// </summary>
    private void DestroyFoodItem()
    {
        if (foodItemForPressedButton)
        {
            Destroy(foodItemForPressedButton);
        }

        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            this.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public void MoveItemToFrog()
    {
        DestroyFoodItem();

        GetFrogHead();

        // Viewport coordinates run from 0 to 1. They are scaled to UI units and shifted by half
        // the UI size so that the origin is the centre. For example, viewport x 0.75, a factor
        // times width of 1024 and a UI width of 1024 give 768 - 512 = 256.
        Vector3 tempTransformVector = Camera.main.WorldToViewportPoint(headTargetPosition);
        tempTransformVector.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
        tempTransformVector.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;

        tempTransformVector += new Vector3(-(UIHelper.Instance.GetWidth() / 2), -UIHelper.Instance.GetHeight() / 2, 0);

        tempTransformVector.z = -5;

        var tempPathArray = new Vector3[2];
        // The start point is bottom centre, 160 units above the lower edge, with z = -5 to match
        // the target.
        var tempTargetPosition = new Vector3(0, -(UIHelper.Instance.GetHeight() / 2) + 160, -5);

        tempPathArray[0] = tempTargetPosition;
        tempPathArray[1] = tempTransformVector;

        foodItemForPressedButton = NGUITools.AddChild(GUIController.Instance.AnchorFullScreenPanels, MoveItemPrefab);
        foodItemForPressedButton.transform.localPosition = tempTargetPosition;
        foodItemForPressedButton.GetComponentInChildren<UISprite>().spriteName = inventoryItem.IconName;
        // Time.time makes each spawned copy's name distinct.
        foodItemForPressedButton.name = "ItemPrefab_" + Time.time;
        foodItemForPressedButton.AddComponent<LookAtGuiObject>();

        if (foodItemForPressedButton)
        {
            // With movetopath false, the tween starts from the current position at the path's
            // first point. It runs after a 0.1 s delay for 0.4 s, then DestroyFoodItem is sent to
            // this slot.
            iTween.MoveTo(foodItemForPressedButton, iTween.Hash("delay", 0.1f, "position", tempTargetPosition, "isLocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "time", 0.4f, "path", tempPathArray, "movetopath", false, "onComplete", "DestroyFoodItem", "onCompleteTarget", gameObject));
        }
    }
}
