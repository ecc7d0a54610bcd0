/*
 * Info bar button that disables its collider when GUIController raises LockButton and re-enables
 * it on UnlockButton, except during the tutorial. On click it locks all buttons for half a second
 * and dispatches on its GameObject name.
 */
using UnityEngine;

public class InfoBarButtons : MonoBehaviour
{
    private void Awake()
    {
        ConnectDelegates();
    }

    private void LockButton()
    {
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
            this.collider.enabled = false;
    }

    private void UnlockButton()
    {
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
            this.collider.enabled = true;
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

    private void OnEnable()
    {
        ConnectDelegates();
    }

    private void OnDisable()
    {
        DisconnectDelegates();
    }

    /// <summary>
    /// Also unsubscribing on destroy keeps the static events from holding a destroyed button.
    /// </summary>
    private void OnDestroy()
    {
        DisconnectDelegates();
    }

    private void OnClick()
    {
        GUIController.Instance.LockButtons(0.5f);
        switch (name)
        {
            case "Button_Back":

                // Back is ignored while the camera moves to or from a slot. Otherwise it closes
                // the menu, and for hat, glasses and customize categories it walks the character
                // back into the scene to the left.
                if (MenuCamera.Instance.ActualCameraMode == MenuCamera.CameraMode.MoveToOrFromSlot) return;
                FingerAnimationController.Instance.RemoveFingerAnimation();

                if (FirstThreeMinutesController.Instance.IsInTutorial())
                    FirstThreeMinutesGuiController.Instance.StopCameraPathAnimationIfNeedIsFullfilled();

                MenuAnimationHandler.Instance.CloseMenu();
                switch (Inventory.Instance.GetCurrentItemCategory())
                {
                    case ItemCategory.Hat:
                    case ItemCategory.Glasses:
                    case ItemCategory.CustomizeSuits:
                    case ItemCategory.CustomizeColor:
                    case ItemCategory.CustomizeEyeColor:
                        Walker.Instance.JumpBackIntoScene(true, Enums.Direction.Left);
                        break;
                    case ItemCategory.Minigame: break;
                }
                break;
        }
    }
}
