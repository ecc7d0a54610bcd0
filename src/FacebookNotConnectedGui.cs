public class FacebookNotConnectedGui : GUIPanelView
{

    #region Methods
    /// <summary>
    /// Fires if the user pressed on the close button
    /// </summary>
    public void ActionClose()
    {
        CloseView();
    }

    /// <summary>
    /// Fires if the user pressed on the connect button
    /// </summary>
    public void ActionConnect()
    {
        CloseView();
        // The free credits panel opens before login starts, so it is already shown when login
        // returns.
        GUIController.Instance.OpenFreeCreditsPanel();
        FacebookController.Instance.Login();
    }

    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView()
    {
        GUIController.Instance.CloseFeedbackPanel(gameObject, true);
    }
    #endregion
}
