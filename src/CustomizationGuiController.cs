/*
 * Drives the two customization overlays of the main menu: five fixed bubbles around the frog plus
 * a weather protection icon, and bubbles spawned beside the environment slots of the current
 * stage. Frog bubbles are scene objects that are toggled on. In Special mode each is shown only if
 * its event category has viewable items. Hiding hands the shrink animation to each bubble's
 * CustomizationFrogInventoryBubble. Level bubbles are created from BubblePrefab under a left or
 * right anchor panel, two per slot, and kept in currentBubbles so later calls can animate them
 * back in or out. Instance is set in Awake, and a tutorial checkpoint hides the weather icon.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomizationGuiController : MonoBehaviour
{
    /// <summary>
    /// Points to the most recently awakened controller.
    /// </summary>
    public static CustomizationGuiController Instance;
    public GameObject CustomizationFrogButtons;
    public GameObject CustomizationLevelButtons;
    public GameObject EyeColor;
    public GameObject BodyColor;
    public GameObject Clothes;
    public GameObject Hat;
    public GameObject Glasses;
    public GameObject ParentPanelAnchorRight;
    public GameObject ParentPanelAnchorLeft;
    public GameObject BubblePrefab;
    public GameObject WeatherProtection;
    /// <summary>
    /// Level bubbles from the last rebuild; entries can be destroyed objects, which Unity's bool
    /// conversion treats as false, hence the checks before each use.
    /// </summary>
    private List<GameObject> currentBubbles;
    /// <summary>
    /// Index of the next bubble to add; reset together with currentBubbles and kept equal to its
    /// Count, so currentBubbles[counter] right after an Add is the new bubble.
    /// </summary>
    private int counter;

    private float frogPositionX;
    /// <summary>
    /// Editor scale of the icon, used as the grow target by ShowWeatherProtectionIcon.
    /// </summary>
    private Vector3 weatherProtectionScale;
    /// <summary>
    /// Last applied frog bubble mode; ShowCustomizationFrogButtonsDependingOnMode skips work when
    /// asked for it again.
    /// </summary>
    private CustomizationMode actualFrogCustomizationMode;

    public enum CustomizationMode
    {
        Normal,
        Special
    }

    private void Awake()
    {
        Instance = this;
        currentBubbles = new List<GameObject>();
        // Read here, before any hide tween can shrink the icon.
        weatherProtectionScale = WeatherProtection.transform.localScale;
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so the static event never calls a disabled
        // controller.
        FirstThreeMinutesController.OnCheckPointReached += OnCheckPointReached;
    }

    private void OnDisable()
    {
        FirstThreeMinutesController.OnCheckPointReached -= OnCheckPointReached;
    }

    private void OnCheckPointReached(int currentCheckpoint)
    {
        // Only checkpoint 2 hides the weather icon; other checkpoints are ignored.
        if (currentCheckpoint == 2)
        {
            HideWeatherProtecionIcon();
        }
    }

    public void ShowCustomizationFrogButtons()
    {
        // Resetting to Normal lets a later request for Special pass the equality check in
        // ShowCustomizationFrogButtonsDependingOnMode.
        actualFrogCustomizationMode = CustomizationMode.Normal;
        CustomizationFrogButtons.SetActive(true);
        EyeColor.SetActive(true);
        BodyColor.SetActive(true);
        Clothes.SetActive(true);
        Hat.SetActive(true);
        Glasses.SetActive(true);
        ShowWeatherProtectionIcon();
        MainMenuController.Instance.HideFrogForInventory(false, 10.0f);
    }

    /// <summary>
    /// Starts one shrink coroutine per bubble so all five play in parallel; the flag is passed on
    /// to each bubble, and ShowFrogAfterInventory is called only when it is true.
    /// </summary>
    public void HideCustomizationFrogButtons(bool deactivateGameObject = true, bool hideWeatherProtection = true)
    {
        StartCoroutine(EyeColor.GetComponent<CustomizationFrogInventoryBubble>().PlayScaleToInvisibleAnimation(deactivateGameObject));
        StartCoroutine(BodyColor.GetComponent<CustomizationFrogInventoryBubble>().PlayScaleToInvisibleAnimation(deactivateGameObject));
        StartCoroutine(Clothes.GetComponent<CustomizationFrogInventoryBubble>().PlayScaleToInvisibleAnimation(deactivateGameObject));
        StartCoroutine(Hat.GetComponent<CustomizationFrogInventoryBubble>().PlayScaleToInvisibleAnimation(deactivateGameObject));
        StartCoroutine(Glasses.GetComponent<CustomizationFrogInventoryBubble>().PlayScaleToInvisibleAnimation(deactivateGameObject));
        if (hideWeatherProtection)
        {
            HideWeatherProtecionIcon();
        }
        if (deactivateGameObject)
            MainMenuController.Instance.ShowFrogAfterInventory(false, 10.0f);
    }

    public void HideWeatherProtecionIcon()
    {
        StartCoroutine(HideWeatherProtecionIconTask());
    }

    /// <summary>
    /// Shrinks the icon over 0.5 s, waits the same time so the tween can finish, then deactivates
    /// it.
    /// </summary>
    private IEnumerator HideWeatherProtecionIconTask()
    {
        iTween.ScaleTo(WeatherProtection, iTween.Hash("scale", Vector3.one * 0.0001f, "islocal", true, "time", 0.5f));
        yield return new WaitForSeconds(0.5f);
        WeatherProtection.SetActive(false);
    }

    private void ShowWeatherProtectionIcon()
    {
        WeatherProtection.SetActive(true);
        // The scale recorded in Awake is the tween target, so a hide tween that left the icon
        // near zero does not carry over.
        Vector3 scale = weatherProtectionScale;
        // Starting from near zero makes the icon grow in even if it was already visible at full
        // size.
        WeatherProtection.transform.localScale = Vector3.one * 0.0001f;
        iTween.ScaleTo(WeatherProtection, iTween.Hash("scale", scale, "islocal", true, "time", 0.5f));
    }

    public void ShowCustomizationFrogButtonsDependingOnMode(CustomizationMode mode)
    {
        // Repeated requests for the mode already applied return here without touching any bubble.
        if (actualFrogCustomizationMode == mode)
            return;

        actualFrogCustomizationMode = mode;
        // Normal shows all five bubbles and the icon; Special leaves the icon as it is and decides
        // each bubble by its event category.
        if (actualFrogCustomizationMode == CustomizationMode.Normal)
        {
            Clothes.SetActive(true);
            Hat.SetActive(true);
            Glasses.SetActive(true);
            EyeColor.SetActive(true);
            BodyColor.SetActive(true);
            ShowWeatherProtectionIcon();
        }
        else
        {
            // Each bubble is paired with its event category; one without viewable items is
            // animated out with true, the value HideCustomizationFrogButtons passes by default.
            ShowSpecialEventCustomizationBubble(ref Clothes, ItemCategory.EventSuit);
            ShowSpecialEventCustomizationBubble(ref Hat, ItemCategory.EventHat);
            ShowSpecialEventCustomizationBubble(ref Glasses, ItemCategory.EventGlasses);
            ShowSpecialEventCustomizationBubble(ref EyeColor, ItemCategory.EventEyeColor);
            ShowSpecialEventCustomizationBubble(ref BodyColor, ItemCategory.EventBodyColor);
        }
    }

    private void ShowSpecialEventCustomizationBubble(ref GameObject bubble, ItemCategory category)
    {
        bool show = ItemController.Instance.HasViewableItemsForCategory(category);
        if (show)
        {
            bubble.SetActive(true);
        }
        else
        {
            StartCoroutine(bubble.GetComponent<CustomizationFrogInventoryBubble>().PlayScaleToInvisibleAnimation(true));
        }
    }

    /// <summary>
    /// initNewBubbles true rebuilds bubbles for the current stage; false replays the grow
    /// animation, with its 0.5 s delay, on bubbles kept by an earlier
    /// HideCustomizationLevelButtons(false). hideBubblesAfterInit creates bubbles without growing
    /// them.
    /// </summary>
    public void ShowCustomizationLevelButtons(bool initNewBubbles = true, bool hideBubblesAfterInit = false)
    {
        actualFrogCustomizationMode = CustomizationMode.Normal;
        CustomizationLevelButtons.SetActive(true);
        if (initNewBubbles)
        {
            FindCustomizationLevelButtonsForCurrentSceneView(hideBubblesAfterInit);
        }
        else
        {
            for (int i = 0; i < currentBubbles.Count(); i++)
            {
                // Destroyed bubbles convert to false and are skipped.
                if (currentBubbles[i])
                {
                    StartCoroutine(currentBubbles[i].GetComponent<CustomizationLevelPrefabBubble>().PlayScaleToNormalAnimation(true));
                }
            }
        }
    }

    /// <summary>
    /// With false, bubbles are only shrunk and hidden, so they stay in currentBubbles for
    /// ShowCustomizationLevelButtons(false).
    /// </summary>
    public void HideCustomizationLevelButtons(bool destroyBubbles = true)
    {
        DestroyCurrentLevelBubbles(destroyBubbles);
    }

    /// <summary>
    /// Builds a fresh list and resets counter with it. Only universal slots whose scene ID equals
    /// the current stage index get bubbles.
    /// </summary>
    private void FindCustomizationLevelButtonsForCurrentSceneView(bool hideBubblesAfterInit = false)
    {
        int actualStage = StageController.Instance.GetActualStageIndex();
        currentBubbles = new List<GameObject>();
        counter = 0;
        foreach (EnvironmentCustomizationSlot slot in EnvironmentCustomizationController.Instance.GetCustomizationSlots())
        {
            if (slot.GetSceneID() == actualStage && slot.GetEnvironmentCustomizationSlotType() == EnvironmentCustomizationSlotType.UniversalEnvironmentSlot)
            {
                InitCustomizationLevelBubble(slot, hideBubblesAfterInit);
            }
        }
    }

    public void DestroyCurrentLevelBubbles(bool destroy = true)
    {
        for (int i = 0; i < currentBubbles.Count(); i++)
        {
            if (currentBubbles[i])
            {
                StartCoroutine(currentBubbles[i].GetComponent<CustomizationLevelPrefabBubble>().PlayScaleToInvisibleAnimation(destroy));
            }
        }
    }

    /// <summary>
    /// Picks the screen side from the slot's local position, with a different axis and sign per
    /// stage: left for x &lt; 0 on stage 0, y &lt; 0 on stage 1, x &gt; 0 on stage 2 and y &gt; 0
    /// on stage 3. For example, on stage 1 a slot at local y = -3 goes left and one at y = 4 goes
    /// right. Stage indices outside 0 to 3 match no case, so no bubbles are made.
    /// </summary>
    private void InitCustomizationLevelBubble(EnvironmentCustomizationSlot slot, bool hideBubblesAfterInit = false)
    {

        int stageIndex = StageController.Instance.GetActualStageIndex();
        switch (stageIndex)
        {
            case 0:
                {
                    if (slot.transform.localPosition.x < 0)
                    {
                        //left bubble
                        InitLeftBubble(slot, hideBubblesAfterInit);
                    }
                    else
                    {
                        //right bubble	
                        InitRightBubble(slot, hideBubblesAfterInit);
                    }

                    break;
                }
            case 1:
                {
                    if (slot.transform.localPosition.y < 0)
                    {
                        //left bubble
                        InitLeftBubble(slot, hideBubblesAfterInit);
                    }
                    else
                    {
                        //right bubble	
                        InitRightBubble(slot, hideBubblesAfterInit);
                    }

                    break;
                }
            case 2:
                {
                    if (slot.transform.localPosition.x > 0)
                    {
                        //left bubble
                        InitLeftBubble(slot, hideBubblesAfterInit);
                    }
                    else
                    {
                        //right bubble	
                        InitRightBubble(slot, hideBubblesAfterInit);
                    }

                    break;
                }
            case 3:
                {
                    if (slot.transform.localPosition.y > 0)
                    {
                        //left bubble
                        InitLeftBubble(slot, hideBubblesAfterInit);
                    }
                    else
                    {
                        //right bubble	
                        InitRightBubble(slot, hideBubblesAfterInit);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Adds a middle-size and a big-size bubble under the left anchor with right set to false;
    /// counter advances once per Add, so each InitBubble reaches the object just added.
    /// </summary>
    private void InitLeftBubble(EnvironmentCustomizationSlot slot, bool hideBubblesAfterInit = false)
    {

        currentBubbles.Add(NGUITools.AddChild(ParentPanelAnchorLeft, BubblePrefab));
        currentBubbles[counter].GetComponent<CustomizationLevelPrefabBubble>().InitBubble(slot, false, Enums.EnvironmentLevelCustomizationSlotSize.MiddleEnvironmentSlotSize, hideBubblesAfterInit);
        counter++;

        currentBubbles.Add(NGUITools.AddChild(ParentPanelAnchorLeft, BubblePrefab));
        currentBubbles[counter].GetComponent<CustomizationLevelPrefabBubble>().InitBubble(slot, false, Enums.EnvironmentLevelCustomizationSlotSize.BigEnvironmentSlotSize, hideBubblesAfterInit);
        counter++;
    }

    /// <summary>
    /// Same pair as InitLeftBubble, but under the right anchor with right set to true.
    /// </summary>
    private void InitRightBubble(EnvironmentCustomizationSlot slot, bool hideBubblesAfterInit = false)
    {
        currentBubbles.Add(NGUITools.AddChild(ParentPanelAnchorRight, BubblePrefab));
        currentBubbles[counter].GetComponent<CustomizationLevelPrefabBubble>().InitBubble(slot, true, Enums.EnvironmentLevelCustomizationSlotSize.MiddleEnvironmentSlotSize, hideBubblesAfterInit);
        counter++;

        currentBubbles.Add(NGUITools.AddChild(ParentPanelAnchorRight, BubblePrefab));
        currentBubbles[counter].GetComponent<CustomizationLevelPrefabBubble>().InitBubble(slot, true, Enums.EnvironmentLevelCustomizationSlotSize.BigEnvironmentSlotSize, hideBubblesAfterInit);
        counter++;
    }

    public delegate void OnCustomizationBubbleClickedHandler(ItemCategory itemCategory);

    /// <summary>
    /// Raised by AdjustFrogCustomizationBubbles, passing the clicked category to every subscriber.
    /// </summary>
    public static event OnCustomizationBubbleClickedHandler ClickOnCustomizationBubble;

    public void AdjustFrogCustomizationBubbles(ItemCategory itemCategory)
    {
        ClickOnCustomizationBubble(itemCategory);
    }

    /// <summary>
    /// Setting this directly changes what ShowCustomizationFrogButtonsDependingOnMode treats as
    /// already applied.
    /// </summary>
    public CustomizationMode ActualFrogCustomizationMode
    {
        get
        {
            return actualFrogCustomizationMode;
        }

        set
        {
            actualFrogCustomizationMode = value;
        }
    }
}
