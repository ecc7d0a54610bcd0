/// <summary>
/// Toy menu button that toggles its own collider on GUIController's static lock and unlock events,
/// but only outside the tutorial. Handlers are attached in Awake and OnEnable and detached in
/// OnDisable and OnDestroy. A click locks all buttons for half a second. If the animator is not in
/// its menu state machine, the click tries to interrupt the current animation; otherwise it starts
/// the toy named by this GameObject unless a toy session is running, or ends the session for the
/// End button.
/// </summary>
public class ToyGuiButton : UnityEngine.MonoBehaviour
{
    public ToyGuiButton ()
        : base ()
    {
        return;
    }

    private void Awake ()
    {
        this.ConnectDelegates ();
        return;
    }

    private void LockButton ()
    {
        // During the tutorial the collider is left as it is, so lock and unlock events have no
        // effect on it.
        if (!FirstThreeMinutesController.Instance.IsInTutorial ()) {
            this.collider.enabled = false;
        }
        return;
    }

    private void UnlockButton ()
    {
        if (!FirstThreeMinutesController.Instance.IsInTutorial ()) {
            this.collider.enabled = true;
        }
        return;
    }

    /// <summary>
    /// Static events keep this instance referenced until the handlers are removed, which is why
    /// they are detached on disable and destroy.
    /// </summary>
    private void ConnectDelegates ()
    {
        GUIController.LockButton += new GUIController.OnGuiButtonLockHandler (this.LockButton);
        GUIController.UnlockButton += new GUIController.OnGuiButtonUnlockHandler (this.UnlockButton);
        return;
    }

    private void DisconnectDelegates ()
    {
        GUIController.LockButton -= new GUIController.OnGuiButtonLockHandler (this.LockButton);
        GUIController.UnlockButton -= new GUIController.OnGuiButtonUnlockHandler (this.UnlockButton);
        return;
    }

    private void OnEnable ()
    {
        this.ConnectDelegates ();
        return;
    }

    private void OnDisable ()
    {
        this.DisconnectDelegates ();
        return;
    }

    private void OnDestroy ()
    {
        this.DisconnectDelegates ();
        return;
    }

    private void OnClick ()
    {
        GUIController.Instance.LockButtons (0.5f);
        if (!AnimatorController.Instance.InMenuStateMachine (false)) {
            AnimationController.Instance.TryToInterruptAnimation (Enums.AnimationInterruption.ReactivateInput, Enums.IkModes.Animation);
            return;
        }
        // Dispatch depends on the GameObject's name, so renaming the object in the scene stops it
        // from matching; unknown names only trigger the lock.
        string buttonName = this.name;
        if (buttonName != null) {
            if (buttonName == "Pacifier") {
                if (!ToyController.Instance.PlayingWithToySession) {
                    ToyController.Instance.PlayWithToy (Enums.ToyType.Pacifier, 19001, false);
                }
            } else if (buttonName == "Bricks") {
                if (!ToyController.Instance.PlayingWithToySession) {
                    ToyController.Instance.PlayWithToy (Enums.ToyType.Bricks, 19003, false);
                }
            } else if (buttonName == "Rattle") {
                if (!ToyController.Instance.PlayingWithToySession) {
                    ToyController.Instance.PlayWithToy (Enums.ToyType.Rattle, 19002, false);
                }
            } else if (buttonName == "Ball") {
                if (!ToyController.Instance.PlayingWithToySession) {
                    ToyController.Instance.PlayWithToy (Enums.ToyType.Ball, 19004, false);
                }
            } else if (buttonName == "Teddy") {
                if (!ToyController.Instance.PlayingWithToySession) {
                    ToyController.Instance.PlayWithToy (Enums.ToyType.Teddy, 19005, false);
                }
            } else if (buttonName == "End") {
                // End stops the session without checking whether one is running.
                ToyController.Instance.StopPlayingWithToySession ();
            }
        }
        return;
    }
}
