/*
 * Closes the feedback bubble when it is clicked, and follows the GUI-wide button lock by enabling
 * and disabling its collider. Lock handlers are attached when the component wakes or is enabled,
 * and detached when it is disabled or destroyed.
 */
using UnityEngine;

public class BubbleFeedbackClick : MonoBehaviour
{
    void Awake()
    {
        ConnectDelegates();
    }
    
    void LockButton()
    {
        // Turning off the collider stops the click from reaching OnClick while the GUI is locked.
        collider.enabled = false;
    }
    
    void UnlockButton()
    {
        collider.enabled = true;
    }

    void ConnectDelegates()
    {
        GUIController.LockButton += new GUIController.OnGuiButtonLockHandler(LockButton);
        GUIController.UnlockButton += new GUIController.OnGuiButtonUnlockHandler(UnlockButton);
    }

    void DisconnectDelegates()
    {
        GUIController.LockButton -= new GUIController.OnGuiButtonLockHandler(LockButton);
        GUIController.UnlockButton -= new GUIController.OnGuiButtonUnlockHandler(UnlockButton);
    }


    void OnEnable()
    {
        ConnectDelegates();
    }

    void OnDisable()
    {
        DisconnectDelegates();
    }

    void OnDestroy()
    {
        DisconnectDelegates();
    }

    void OnClick()
    {
        // Locks all GUI buttons for 0.5 seconds before hiding, so a second tap cannot land on
        // whatever is under the bubble.
        GUIController.Instance.LockButtons(0.5f);
        BubbleFeedbackAnimationController.Instance.HideBubble();
    }
}
