using UnityEngine;

/// <summary>
/// Panel to reinable microphone.
/// </summary>
public class ReenableMicrophoneGui : GUIPanelView
{
    #region Methods

    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView()
    {
        GUIController.Instance.CloseFullScreenPanel(gameObject, false, false, false, true);
    }

    /// <summary>
    /// Fired, when user clicked on Close.
    /// </summary>
    public void ActionClose()
    {
        CloseView();
        LipSync.Instance.UserDismissedHowToReactivateMicrophoneDialog();
    }
    #endregion
}
