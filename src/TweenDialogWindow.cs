/*
 * Slides a dialog panel in and out and pops its buttons in after it arrives. Show moves the panel
 * from its start position to local y 0. The move's completion callback scales the buttons up to
 * the scales recorded in Awake. The first button's completion callback then starts TweenBuyButton
 * pulses. An optional sub panel follows the same chain after one tween time. Hide reverses this on
 * timers: the panel moves back, buttons shrink after one tween time, and after two tween times one
 * of three deactivation routines resets buy buttons, updates the GUI and disables the object. The
 * object is destroyed later if removal was requested. iTween and Invoke reach these steps by
 * method-name strings, so renaming a method breaks its step without any compile error.
 */
using UnityEngine;
using System.Collections;

public class TweenDialogWindow : MonoBehaviour
{
    /// <summary>
    /// Local position captured in Awake. Hiding returns the panel here.
    /// </summary>
    private Vector3 panelSpawnPosition;
    /// <summary>
    /// Same x and z as the spawn position, with y set to 0. For example, a spawn of (0, 900, 0)
    /// gives a target of (0, 0, 0).
    /// </summary>
    private Vector3 panelTargetPosition;

    public Transform[] Buttons;
    private Vector3[] buttonSpawnPositions;
    /// <summary>
    /// Scales the buttons have in Awake. These are the sizes the show tween grows them back to
    /// after hiding has shrunk them.
    /// </summary>
    private Vector3[] buttonSpawnScales;

    //for finding and add this sub panel we need: 
    //SubPanel and all SubButtons in transforms, also SubPanelIsAdded and SubPanelOffset to calculate the right target position for the subPanel to stay under the  panel.
    public bool SubPanelIsAdded = false;
    public Transform SubPanel;
    public float SubPanelOffset = 0f;
    private Vector3 subPanelSpawnPosition;
    private Vector3 subPanelTargetPosition;
    public Transform[] SubButtons;
    private Vector3[] subButtonSpawnPositions;
    private Vector3[] subButtonSpawnScales;

    /// <summary>
    /// Set to 0.0005 in Awake. This is small enough to hide a button while keeping its scale
    /// non-zero.
    /// </summary>
    private Vector3 buttonInvisibleScale;

    /// <summary>
    /// When true, hiding calls ShowFrogAfterInventory. OnEnable sets it to true, and
    /// DeactivatePanel clears it for most panel names.
    /// </summary>
    public bool showFrog;

    private float timeForTweening = 0.35f;

    private GameObject levelUpEffect;

    /// <summary>
    /// Set by HideAndRemoveDialogWindow. DeactivateDialogWindow then schedules the object's
    /// destruction.
    /// </summary>
    private bool removeActive = false;

    private void Awake()
    {
        panelSpawnPosition = transform.localPosition;
        panelTargetPosition = new Vector3(panelSpawnPosition.x, 0f, panelSpawnPosition.z);
        // Buttons and SubButtons must be assigned arrays, even if empty, because their lengths are
        // read here unconditionally.
        buttonSpawnPositions = new Vector3[Buttons.Length];
        buttonSpawnScales = new Vector3[Buttons.Length];

        subButtonSpawnPositions = new Vector3[SubButtons.Length];
        subButtonSpawnScales = new Vector3[SubButtons.Length];

        for (int i = 0; i < Buttons.Length; i++)
        {
            buttonSpawnPositions[i] = Buttons[i].localPosition;
            buttonSpawnScales[i] = Buttons[i].localScale;
        }

        if (SubPanelIsAdded)
        {
            // SubPanel must be assigned whenever SubPanelIsAdded is true.
            subPanelSpawnPosition = SubPanel.localPosition;
            // Puts the sub panel SubPanelOffset units below the panel's target. With offset 300
            // and a panel target y of 0, the sub panel goes to y -300. Its z is then chosen by
            // name: 2 for Minigame, -1 for Karma, 0 otherwise.
            subPanelTargetPosition = panelTargetPosition - new Vector3(0f, SubPanelOffset, 0f);
            if (name.Contains("Minigame"))
            {
                subPanelTargetPosition = new Vector3(subPanelTargetPosition.x, subPanelTargetPosition.y, 2f);
            }
            else if (name.Contains("Karma"))
            {
                subPanelTargetPosition = new Vector3(subPanelTargetPosition.x, subPanelTargetPosition.y, -1f);
            }
            else
            {
                subPanelTargetPosition = new Vector3(subPanelTargetPosition.x, subPanelTargetPosition.y, 0f);
            }

            subButtonSpawnPositions = new Vector3[SubButtons.Length];
            subButtonSpawnScales = new Vector3[SubButtons.Length];

            for (int i = 0; i < SubButtons.Length; i++)
            {
                subButtonSpawnPositions[i] = SubButtons[i].localPosition;
                subButtonSpawnScales[i] = SubButtons[i].localScale;
            }
        }



        buttonInvisibleScale = Vector3.one * 0.0005f;
    }

    private void OnEnable()
    {
        showFrog = true;
        MainMenuController.Instance.HideFrogForInventory(true, 10f, 3f);
        // Panels that carry a QuestGUI component do not show themselves. Something else must call
        // ShowDialogWindow.
        if (!GetComponent<QuestGUI>())
            Invoke("ShowDialogWindow", 0.5f);
    }

    private void OnDisable()
    {
    }

    #region ShowDialogWindow
    public void ShowDialogWindow()
    {

        MainMenuController.Instance.HideFrogForInventory(true, 10f, 3f);
        // Stopping first keeps a still-running hide tween from competing with the show move.
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject,
                      iTween.Hash("position", panelTargetPosition,
                                  "isLocal", true,
                                  "easetype", iTween.EaseType.easeOutBack,
                                  "looptype", iTween.LoopType.none,
                                  "time", timeForTweening,
                                  "onComplete", "ShowDialogWindowButtons",
                                  "onCompleteTarget", gameObject
                      )
        );

        if (SubPanelIsAdded)
        {
            // The delay equals the panel's slide time, so the sub panel starts moving as the main
            // panel arrives.
            Invoke("ShowSubDialogWindow", timeForTweening);
        }

    }

    /// <summary>
    /// called via itween's oncomplete function
    /// </summary>
    private void ShowDialogWindowButtons()
    {
        for (int i = 0; i < Buttons.Length; i++)
        {

            // Only the first button's tween gets the completion callback, so
            // ActivateButtonAnimation runs once. Every button uses the same time, so they all
            // finish together.
            if (i == 0)
            {
                iTween.ScaleTo(Buttons[i].gameObject,
                               iTween.Hash("scale", buttonSpawnScales[i],
                                           "easetype", iTween.EaseType.easeOutBack,
                                           "looptype", iTween.LoopType.none,
                                           "time", timeForTweening,
                                           "onComplete", "ActivateButtonAnimation",
                                           "onCompleteTarget", gameObject
                               )
                );
            }
            else
            {
                iTween.ScaleTo(Buttons[i].gameObject,
                               iTween.Hash("scale", buttonSpawnScales[i],
                                           "easetype", iTween.EaseType.easeOutBack,
                                           "looptype", iTween.LoopType.none,
                                           "time", timeForTweening
                               )
                );
            }

        }
    }

    /// <summary>
    /// Starts the looping pulse on each button that has a TweenBuyButton. Buttons without one just
    /// stay at their restored scale.
    /// </summary>
    private void ActivateButtonAnimation()
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].GetComponent<TweenBuyButton>())
            {
                Buttons[i].GetComponent<TweenBuyButton>().StartBuyButtonTween();
            }
        }
    }

    private void ShowSubDialogWindow()
    {
        iTween.Stop(SubPanel.gameObject);
        iTween.MoveTo(SubPanel.gameObject,
                      iTween.Hash("position", subPanelTargetPosition,
                                  "isLocal", true,
                                  "easetype", iTween.EaseType.easeOutBack,
                                  "looptype", iTween.LoopType.none,
                                  "time", timeForTweening,
                                  "onComplete", "ShowSubDialogWindowButtons",
                                  "onCompleteTarget", gameObject
                      )
        );
    }

    private void ShowSubDialogWindowButtons()
    {
        for (int i = 0; i < SubButtons.Length; i++)
        {

            if (i == 0)
            {
                iTween.ScaleTo(SubButtons[i].gameObject,
                               iTween.Hash("scale", subButtonSpawnScales[i],
                                           "easetype", iTween.EaseType.easeOutBack,
                                           "looptype", iTween.LoopType.none,
                                           "time", timeForTweening,
                                           "onComplete", "ActivateSubButtonAnimation",
                                           "onCompleteTarget", gameObject
                               )
                );
            }
            else
            {
                iTween.ScaleTo(SubButtons[i].gameObject,
                               iTween.Hash("scale", subButtonSpawnScales[i],
                                           "easetype", iTween.EaseType.easeOutBack,
                                           "looptype", iTween.LoopType.none,
                                           "time", timeForTweening
                               )
                );
            }

        }
    }

    private void ActivateSubButtonAnimation()
    {
        for (int i = 0; i < SubButtons.Length; i++)
        {
            if (SubButtons[i].GetComponent<TweenBuyButton>())
            {
                SubButtons[i].GetComponent<TweenBuyButton>().StartBuyButtonTween();
            }
        }
    }
    #endregion

    #region HideDialogWindow
    public void HideAndRemoveDialogWindow(bool showGUI = true, bool moveToBottom = false, bool fromTaskToGoButton = false, bool isAnimated = true)
    {
        // Must be set before hiding, so the deactivation coroutine sees it.
        removeActive = true;
        HideDialogWindow(showGUI, moveToBottom, fromTaskToGoButton, isAnimated);
    }

    /// <summary>
    /// Parameters: showGUI picks the GUI-restoring deactivation, moveToBottom sends the panel 2000
    /// units below its spawn point, fromTaskToGoButton takes precedence over showGUI when choosing
    /// the deactivation routine, and isAnimated false snaps into place instead of tweening.
    /// Timeline at the default 0.35 s: the panel moves for 0.35 s, the buttons and sub panel are
    /// reset at 0.35 s, and deactivation runs at 0.7 s.
    /// </summary>
    public void HideDialogWindow(bool showGUI = true, bool moveToBottom = false, bool fromTaskToGoButton = false, bool isAnimated = true)
    {
        if (showFrog)
            MainMenuController.Instance.ShowFrogAfterInventory(true, 10f);

        if (isAnimated)
        {
            if (!moveToBottom)
            {
                iTween.MoveTo(gameObject,
                      iTween.Hash("position", panelSpawnPosition,
                                  "isLocal", true,
                                  "easetype", iTween.EaseType.easeInBack,
                                  "looptype", iTween.LoopType.none,
                                  "time", timeForTweening
                      )
                );
            }
            else
            {
                iTween.MoveTo(gameObject,
                      iTween.Hash("position", panelSpawnPosition - new Vector3(0f, 2000, 0f),
                                  "isLocal", true,
                                  "easetype", iTween.EaseType.easeInBack,
                                  "looptype", iTween.LoopType.none,
                                  "time", timeForTweening
                      )
                );
            }
        }
        else
        {
            if (!moveToBottom)
            {
                // Without animation the panel jumps straight back. The button and deactivation
                // timers below still run unchanged.
                gameObject.transform.localPosition = panelSpawnPosition;
            }
            else
            {
                gameObject.transform.localPosition = panelSpawnPosition - new Vector3(0f, 2000, 0f);
            }
        }

        if (showGUI)
        {
            StageGuiController.Instance.ActiveStageButtons();
        }

        if (SubPanelIsAdded)
        {
            Invoke("HideSubDialogWindow", timeForTweening);
        }
        Invoke("HideDialogWindowButtons", timeForTweening);

        if (fromTaskToGoButton)
        {
            Invoke("DeactivatePanelAndResetGuiWithoutAnimation", timeForTweening * 2f);
        }
        else if (showGUI)
        {
            Invoke("DeactivatePanelAndResetGUI", timeForTweening * 2f);
        }
        else
        {
            Invoke("DeactivatePanel", timeForTweening * 2f);
        }
    }

    private void HideSubDialogWindow()
    {
        // Snaps rather than tweens, because this runs as the main panel's hide move ends.
        SubPanel.transform.localPosition = subPanelSpawnPosition;

        if (SubButtons.Length > 0)
        {
            for (int i = 0; i < SubButtons.Length; i++)
            {
                SubButtons[i].transform.localScale = buttonInvisibleScale;
            }
        }
    }

    private void HideDialogWindowButtons()
    {
        // The buttons are shrunk only when both Buttons and SubButtons are non-empty.
        if (Buttons.Length > 0 && SubButtons.Length > 0)
        {
            {
                for (int i = 0; i < Buttons.Length; i++)
                {
                    Buttons[i].transform.localScale = buttonInvisibleScale;
                }


            }
        }
    }
    #endregion

    #region DeactivatePanel
    /// <summary>
    /// In a timebreaker, the GUI returns to the timebreaker screen. Otherwise the normal screen is
    /// restored with true, but only when no minigame is playing.
    /// </summary>
    private void DeactivatePanelAndResetGuiWithoutAnimation()
    {
        if (SubPanelIsAdded)
        {
            // Each buy button needs both stop and reset, or it keeps a mid-pulse scale for the
            // next show.
            ResetBuyButtons(SubButtons);
        }

        if (TimebreakerController.Instance.GetIsInTimebreaker())
        {
            GUIController.Instance.ClosePanelAndGoBackToTimebreakerGui();
        }
        else if (!MiniGameController.Instance.PlayingMiniGame)
        {
            GUIController.Instance.ShowNormalGameScreenAfterFullScreen(true);
        }

        ResetBuyButtons(Buttons);

        if (GetComponent<QuestGUI>())
        {
            transform.localPosition = panelSpawnPosition;
            // Quest panels must also carry a TweenTaskQuestPanelManager, because its result is
            // used without a null check.
            GetComponent<TweenTaskQuestPanelManager>().ScaleAllPanelsToNormal(false);
        }

        StartCoroutine(DeactivateDialogWindow());
    }

    /// <summary>
    /// Differs from the variant without animation: outside a timebreaker it always passes false to
    /// ShowNormalGameScreenAfterFullScreen and does not check for a minigame.
    /// </summary>
    private void DeactivatePanelAndResetGUI()
    {
        if (SubPanelIsAdded)
        {
            ResetBuyButtons(SubButtons);
        }

        if (TimebreakerController.Instance.GetIsInTimebreaker())
        {
            GUIController.Instance.ClosePanelAndGoBackToTimebreakerGui();
        }
        else
        {
            GUIController.Instance.ShowNormalGameScreenAfterFullScreen(false);
        }

        ResetBuyButtons(Buttons);

        if (GetComponent<QuestGUI>())
        {
            transform.localPosition = panelSpawnPosition;
            GetComponent<TweenTaskQuestPanelManager>().ScaleAllPanelsToNormal(false);
        }

        StartCoroutine(DeactivateDialogWindow());
    }

    /// <summary>
    /// Used when hiding without GUI restoration. It changes no GUI and only resets buttons, parks
    /// some panels and disables the object.
    /// </summary>
    private void DeactivatePanel()
    {
        if (SubPanelIsAdded)
        {
            ResetBuyButtons(SubButtons);
        }

        ResetBuyButtons(Buttons);

        if (name.Contains("QuestStart"))
        {
            // Panels named QuestStart or FreeCredits are parked at a fixed y of 800 or 1000 rather
            // than where the hide tween left them.
            transform.localPosition = new Vector3(transform.localPosition.x, 800f, transform.localPosition.z);
        }
        else if (name.Contains("FreeCredits"))
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 1000f, transform.localPosition.z);
        }

        // Clearing showFrog stops a later hide from showing the frog. OnEnable sets it back to
        // true.
        if (!name.Contains("QuestEnd") && !name.Contains("Minigame"))
        {
            showFrog = false;
        }

        StartCoroutine(DeactivateDialogWindow());
    }



    private IEnumerator DeactivateDialogWindow()
    {
        // Waits a short extra 0.15 s before disabling the object.
        yield return new WaitForSeconds(0.15f);

        if (removeActive)
        {
            // Destruction is scheduled 1.5 s later, before the object is disabled on the next
            // line.
            Invoke("DestroyPanel", 1.5f);
        }

        gameObject.SetActive(false);
    }

    private void DestroyPanel()
    {
        Destroy(gameObject);
    }
    #endregion


    /// <summary>
    /// Only entries with a TweenBuyButton are touched. Every entry in the array must be non-null,
    /// because GetComponent is called on each one.
    /// </summary>
    private void ResetBuyButtons(Transform[] transforms)
    {
        for (int i = 0; i < transforms.Length; i++)
        {
            TweenBuyButton tween = transforms[i].GetComponent<TweenBuyButton>();
            if (tween)
            {
                tween.StopBuyButtonTween();
                tween.ResetBuyButtonScale();
            }
        }
    }

    /// <summary>
    /// Puts the panel, buttons and sub panel back to their Awake positions, with buttons at the
    /// hidden scale.
    /// </summary>
    private void ResetTransforms()
    {
        transform.localPosition = panelSpawnPosition;

        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].localPosition = buttonSpawnPositions[i];
            Buttons[i].localScale = buttonInvisibleScale;
        }

        if (SubPanelIsAdded)
        {
            SubPanel.localPosition = subPanelSpawnPosition;

            for (int i = 0; i < SubButtons.Length; i++)
            {
                SubButtons[i].localPosition = subButtonSpawnPositions[i];
                SubButtons[i].localScale = buttonInvisibleScale;
            }
        }
    }
}
