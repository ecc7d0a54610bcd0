/*
 * Handles clicks on toy-game buttons, routing by the GameObject's name, and lets GUIController
 * lock or unlock them by toggling their collider through its static LockButton and UnlockButton
 * delegates.
 */
using UnityEngine;
using System.Collections.Generic;    // Generische Collections

public class ToyGameButtons : MonoBehaviour {

    private void Awake()
    {
        ConnectDelegates();
    }
    #region Lock/Unlock Button
    private void LockButton()
    {
        this.collider.enabled = false;
    }
    private void UnlockButton()
    {
        this.collider.enabled = true;
    }
    #endregion
    private void ConnectDelegates()
    {
        GUIController.LockButton += LockButton;
        GUIController.UnlockButton += UnlockButton;
    }
    /// <summary>
    /// Called from both OnDisable and OnDestroy, so the static delegates stop pointing at this
    /// component once it is inactive or gone.
    /// </summary>
    private void DisconnectDelegates()
    {
        GUIController.LockButton -= LockButton;
        GUIController.UnlockButton -= UnlockButton;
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
        // Locks the buttons for half a second before the name is checked, so even a click that is
        // then ignored starts the lock.
        GUIController.Instance.LockButtons(0.5f);
        switch (name)
        {
            case "Button_Skip":
                // During the tutorial, the skip button does nothing beyond the lock.
                if (FirstThreeMinutesController.Instance.IsInTutorial())
                    return;
                FingerAnimationController.Instance.RemoveFingerAnimation();
                ToyGUIController.Instance.CloseToyPlayPanel();
                GUIController.Instance.OpenSkipToyPanel();
                break;
            case "Button_Close":
                ToyGUIController.Instance.CloseToyPlayPanel();
                GUIController.Instance.OpenBreakToyPanel();
                break;
            case "Button_FinishOk":
                ToyGUIController.Instance.CloseToyPlayPanel();
                ToyController.Instance.StopPlayingWithToySession();
                ToyGUIController.Instance.StopPlayingWithToy(false);
                break;
        }
    }
}
