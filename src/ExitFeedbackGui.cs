using UnityEngine;

public class ExitFeedbackGui : GUIPanelView
{
    #region Fields

    public UILabel ButtonLabelYes;
    public UILabel ButtonLabelNo;
    public UILabel LabelTitle;
    public UILabel LabelDescription;

    #endregion

    #region Methods

    /// <summary>
    /// Configure the gui
    /// </summary>
    protected override void CreateView()
    {
        ButtonLabelYes.text = Localization.Get("Button.Yes");
        ButtonLabelNo.text = Localization.Get("Button.No");

        LabelTitle.text = Localization.Get("Exit.Title");
        LabelDescription.text = Localization.Get("Exit.Description");
    }

    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView(bool showGui)
    {
        // Every close hides the panel the same way; only the flag that restores the GUI varies.
        GUIController.Instance.CloseFullScreenPanel(gameObject, showGui, false, false, true);
    }

    /// <summary>
    /// Fires if the user pressed on the yes button.
    /// </summary>
    public void ActionExit()
    {
        CloseView(false);
        // Saves before quitting so progress is not lost.
        SaveController.Instance.Save(Enums.AppExitMode.ApplicationQuit);
        GUIController.Instance.QuitApplication();
    }

    /// <summary>
    /// Fires if the user pressed on the no button
    /// </summary>
    public void ActionCancel()
    {
        CloseView(true);
    }

    /// <summary>
    /// Opens the road map.
    /// </summary>
    public void OpenRoadMap()
    {
        CloseView(false);
        // Waits half a second so the close can finish before the stage manager opens; the call is
        // found by its method name.
        Invoke("InvokenOpenRoadMap", 0.5f);
    }

    /// <summary>
    /// Invokens the open road map.
    /// </summary>
    private void InvokenOpenRoadMap()
    {
        GUIController.Instance.OpenStageManagerPanel();
    }
    #endregion
}
