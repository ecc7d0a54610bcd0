/*
 * Handles clicks on the hygiene menu buttons, choosing what to open from the GameObject's name. It
 * also follows GUIController's static LockButton and UnlockButton events to switch its collider
 * off and on. Handlers are removed in OnDisable and OnDestroy, so a disabled or destroyed button
 * no longer receives those static events.
 */
using UnityEngine;
using System.Collections.Generic;

public class HygieneButtons : MonoBehaviour {
    public NewIndicator NewIndicatorPanel;
    public PreInventoryAnimation LabelPanel;

    private static Dictionary<string, int> actions;

    private void Awake() {
        ConnectDelegates();
    }


    // Stop the touch input.
    void LockButton() {
        // During the tutorial the collider keeps its state, so the global lock does not disable
        // this button.
        if (!FirstThreeMinutesController.Instance.IsInTutorial()) {
            collider.enabled = false;
        }
    }


    // Allow the touch input.
    void UnlockButton() {
        if (!FirstThreeMinutesController.Instance.IsInTutorial()) {
            collider.enabled = true;
        }
    }


    void ConnectDelegates() {
        GUIController.LockButton += LockButton;
        GUIController.UnlockButton += UnlockButton;
    }


    void DisconnectDelegates() {
        GUIController.LockButton -= LockButton;
        GUIController.UnlockButton -= UnlockButton;
    }


    //Sometimes we lock the button in here and thus we would have no ports from batman.
    void OnEnable() {
        ConnectDelegates();
        // NewIndicatorPanel is optional; when it is assigned, its categories are rechecked every
        // time the button is enabled.
        if (NewIndicatorPanel) {
            NewIndicatorPanel.CheckCategories();
        }
    }


    void OnDisable() {
        DisconnectDelegates();
    }


    void OnDestroy() {
        DisconnectDelegates();
    }


    void OnClick() {
        // All buttons are locked for 0.5 seconds before the click is acted on.
        GUIController.Instance.LockButtons(0.5f);
        // The case is picked from the GameObject's name, so renaming a button in the scene stops
        // it from working here. Any other name does nothing beyond the lock.
        switch (name) {           
            case "Button_HygieneSponge":
                LabelPanel.HidePreInventoryLabelPanel();

                if (FirstThreeMinutesController.Instance.IsInTutorial()) {
                    FingerAnimationController.Instance.RemoveFingerAnimation();
                    // In the tutorial, the sponge menu gets the extra argument 11001 once the
                    // finger hint is removed.
                    MainMenuController.Instance.InitMenu(ItemCategory.Sponge, 11001);
                } else {
                    MainMenuController.Instance.InitMenu(ItemCategory.Sponge);
                }
                break;
            case "Button_HygieneMedicine":
                LabelPanel.HidePreInventoryLabelPanel();
                MainMenuController.Instance.InitMenu(ItemCategory.Medicine);
                break;
            case "Button_HygienePotion":
                LabelPanel.HidePreInventoryLabelPanel();
                MainMenuController.Instance.InitMenu(ItemCategory.Potion);
                break;
            case "Button_CloseHygiene":
                MainMenuController.Instance.ClosePreInventory(false);

                CameraPathController.Instance.MoveCameraToCenterOfStage(false);
                break;
        }
    }
}
