/*
 * Shows the potion that is already active when the player picks one that overrides it, with its
 * remaining time and a buy, unlock or use action for the new potion. CreateView gets the active
 * potion's id from Player.CheckPotionOverride and looks up its item. SetPotionFeedback fills the
 * icon, price and buttons and records the countdown's start and length. StartTimer then refreshes
 * the label every second until the time runs out and it closes the panel.
 */
using UnityEngine;
using System;
using System.Collections;

public class PotionFeedbackGui : GUIPanelView
{
    #region Fields

    public UILabel LabelPrice;
    public UISprite SpriteCurrency;
    public UISprite SpriteOldPotionIcon;

    public UILabel LabelRemainingTime;

    public GameObject ButtonBuy;
    public GameObject ButtonUse;

    /// <summary>
    /// This is the newly chosen potion. Both button actions read it later.
    /// </summary>
    private Item potionItem;
    private DateTime startTime;
    /// <summary>
    /// The duration is in minutes, because StartTimer multiplies it by 60. The permanent-potion
    /// cases do not set it.
    /// </summary>
    private int duration;

    #endregion
    
    #region Methods
    /// <summary>
    /// Configure the gui
    /// </summary>
    protected override void CreateView()
    {
        var specifiedPotionItem = Inventory.Instance.ActualItem;
        var override_value = 0;
        Player.Instance.CheckPotionOverride(specifiedPotionItem.PotionItem, out override_value);
        var existingPotionItem = ItemController.Instance.GetItemByID(override_value);
        SetPotionFeedback(specifiedPotionItem, existingPotionItem);
    }

    private void SetPotionFeedback(Item newPotionItem, Item activePotionItem)
    {
        potionItem = newPotionItem;

        // The panel shows Buy by default. Only a unique potion the player already owns swaps it
        // for Use below.
        ButtonBuy.SetActive(true);
        ButtonUse.SetActive(false);

        SpriteOldPotionIcon.spriteName = activePotionItem.IconName;

        // The switch reads the active potion, not the new one. Its effect decides which controller
        // supplies the countdown's start time and duration.
        switch (activePotionItem.PotionItem.PotionEffect)
        {
            case PotionEffect.Baby:
            case PotionEffect.Knirps:
            case PotionEffect.Adult:
                
                startTime = LevelController.Instance.GetEvolutionPotionStartTime();
                duration = LevelController.Instance.GetEvolutionPotionDuration();
                break;
            case PotionEffect.PermaBaby:
            case PotionEffect.PermaKnirps:
            case PotionEffect.PermaAdult:
                LabelRemainingTime.text = Localization.Get("Exception.Potion.Duration.Infinity");
                break;

            case PotionEffect.XpBoost:
                startTime = LevelController.Instance.GetXpPotionStartTime();
                duration = LevelController.Instance.GetXpPotionDuration();
                break;

            case PotionEffect.WeatherFog:
            case PotionEffect.WeatherHail:
            case PotionEffect.WeatherSun:
            case PotionEffect.WeatherSnow:
            case PotionEffect.WeatherThunder:
                startTime = WeatherSystem.Instance.GetWeatherpotionStartTime();
                duration = WeatherSystem.Instance.GetWeatherPotionDuration();
                break;

            default:
                DebugController.Log("PotionEffect:" + newPotionItem.PotionItem.PotionEffect + " is not defined!");
                break;
        }
        // A free potion hides the currency icon and shows the free label. Otherwise the label
        // shows the unlock value while the potion is locked and the price when it is not, and the
        // currency sprite is set for the item's currency.
        if (potionItem.ItemState == ItemState.Free)
        {
            SpriteCurrency.alpha = 0f;
            LabelPrice.text = Localization.Get("Button.Free");
        }
        else
        {
            if (potionItem.IsUnique)
            {
                // An Amount above zero means the unique potion is already owned, so Use replaces
                // Buy and the price label is left untouched.
                if (potionItem.Amount > 0)
                {
                    ButtonBuy.SetActive(false);
                    ButtonUse.SetActive(true);
                }
                else
                {
                    if (potionItem.Locked)
                    {
                        LabelPrice.text = "" + potionItem.UnlockValue;
                    }
                    else
                    {
                        LabelPrice.text = "" + potionItem.Price;
                    }
                    
                    ButtonBuy.SetActive(true);
                    ButtonUse.SetActive(false);
                }
            }
            else
            {
                if (potionItem.Locked)
                {
                    LabelPrice.text = "" + potionItem.UnlockValue;
                }
                else
                {
                    LabelPrice.text = "" + potionItem.Price;
                }
            }
            
            SpriteCurrency.alpha = 1f;
            NGUIHelpers.SetCurrencySpriteAndDimensionForButtons(SpriteCurrency, potionItem.Currency);
        }
        
        // Only a positive duration starts the countdown.
        if (duration > 0)
        {
            StartCoroutine(StartTimer());
        }
    }

    private IEnumerator StartTimer()
    {
        while (true)
        {
            // Seconds left equal the duration in minutes times 60, minus the seconds since the
            // start. For example, 30 minutes started 25 minutes ago gives 1800 − 1500 = 300. At
            // zero or below, the label is written once more and the panel closes.
            double timeLeft = duration * 60 - DateTime.Now.Subtract(startTime).TotalSeconds;

            LabelRemainingTime.text = Helpers.GetTimespanStringFromSeconds(timeLeft);
            if (timeLeft <= 0)
            {
                CloseView();
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Fires if the player pressed on the buy or use button
    /// </summary>
    public void ActionOverride()
    {
        // The checks run in order: a free potion is used directly, a locked one is unlocked, and
        // any other is bought and used. The inventory selection is then re-initialised with this
        // item before the panel closes.
        if (potionItem.ItemState == ItemState.Free)
        {
            Player.Instance.UseItem(potionItem, false);
        }
        else if (potionItem.Locked)
        {
            Player.Instance.UnlockItem(potionItem);
        }
        else
        {
            Player.Instance.BuyAndUseItem(potionItem);
        }

        Inventory.Instance.InitSelectedItem(potionItem, false);

        CloseView();
    }
    
    /// <summary>
    /// Fires if the user pressed on the close button
    /// </summary>
    public void ActionClose()
    {
        // For a potion, closing also calls CloseMouth and clears the player's use-button flag.
        if (potionItem.Category == ItemCategory.Potion)
        {
            AnimationController.Instance.CloseMouth();
            Player.Instance.UseButtonPressed = false;
        }

        CloseView();
    }

    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView()
    {
        GUIController.Instance.CloseFeedbackPanel(gameObject, true);
    }
    #endregion
}
