/*
 * Handles clicks on the fun-menu buttons and dispatches on the GameObject's name to open the toy
 * or mini-game inventory, or to close the pre-inventory. It listens to GUIController's static lock
 * and unlock events to switch its collider off and on. It unsubscribes in OnDisable and OnDestroy
 * so the static events drop their reference to this object.
 */
using UnityEngine;

public class FunButtons : MonoBehaviour
{
    public NewIndicator NewIndicatorPanel;
    public PreInventoryAnimation LabelPanel;

    void Awake()
    {
        ConnectDelegates();
    }

    private void LockButton()
    {
        // During the tutorial, lock and unlock events are ignored and the collider keeps its
        // current state.
        if (FirstThreeMinutesController.Instance.IsInTutorial() == false)
        {
            collider.enabled = false;
        }
    }

    private void UnlockButton()
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial() == false)
        {
            collider.enabled = true;
        }
    }

    private void ConnectDelegates()
    {
        GUIController.LockButton += LockButton;
        GUIController.UnlockButton += UnlockButton;
    }

    private void DisconnectDelegates()
    {
        GUIController.LockButton -= LockButton;
        GUIController.UnlockButton -= UnlockButton;
    }
    
    void OnEnable()
    {

        ConnectDelegates();

        if (NewIndicatorPanel)
        {
            NewIndicatorPanel.CheckCategories();
        }
    }
   
    void OnDisable()
    {
        DisconnectDelegates();
    }

    void OnDestroy()
    {
        DisconnectDelegates();
    }

    private void OnClick()
    {
        // All buttons are locked for 0.5 s through GUIController before any action runs.
        GUIController.Instance.LockButtons(0.5f);
        // A name that matches none of the cases does nothing beyond that lock.
        switch (name)
        {            
            case "Button_FunToys":
                {
                    // In the tutorial the finger hint is removed, and the menu is opened with the
                    // extra argument 19001 rather than the plain category call.
                    if (FirstThreeMinutesController.Instance.IsInTutorial())
                    {
                        FingerAnimationController.Instance.RemoveFingerAnimation();
                        MainMenuController.Instance.InitMenu(ItemCategory.Toy, 19001);
                    }
                    else
                    {
                        MainMenuController.Instance.InitMenu(ItemCategory.Toy);
                    }
                }
                break;
            case "Button_FunMiniGames":
                {
                    // The label panel is hidden before the mini-game menu opens, in both the
                    // tutorial and the normal path.
                    LabelPanel.HidePreInventoryLabelPanel();
                    if (FirstThreeMinutesController.Instance.IsInTutorial())
                    {
                        FingerAnimationController.Instance.RemoveFingerAnimation();
                        MainMenuController.Instance.InitMenu(ItemCategory.Minigame, 18001);
                    }
                    else
                    {
                        MainMenuController.Instance.InitMenu(ItemCategory.Minigame);
                    }
                }
                break;
            case "Button_CloseFun":
                {
                    MainMenuController.Instance.ClosePreInventory();
                }
                break;
        }
    }
}
