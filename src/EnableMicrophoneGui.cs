/// <summary>
/// Panel to enable microphone.
/// </summary>
public class EnableMicrophoneGui : GUIPanelView
{
    #region Methods

    /// <summary>
    /// Fires if the user pressed on the ok button
    /// </summary>
    public void ActionOkay()
    {
        // The panel closes before LipSync hears the answer, so LipSync may open a dialog of its
        // own.
        CloseView();
        LipSync.Instance.UserIsGoingToAllowMicPermission(true);
    }

    /// <summary>
    /// Fires if the user pressed on the not ok button
    /// </summary>
    public void ActionLater()
    {
        CloseView();
        LipSync.Instance.UserIsGoingToAllowMicPermission(false);
    }

    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView()
    {
        GUIController.Instance.CloseFullScreenPanel(gameObject, false, false, false, true);
    }
    #endregion
}
