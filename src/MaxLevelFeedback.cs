using UnityEngine;

public class MaxLevelFeedback : GUIPanelView
{

    #region Fields
    public UILabel MaxLevelLabel;        
    #endregion
    


    #region Methods
    /// <summary>
    /// Configure the gui
    /// </summary>
    protected override void CreateView()
    {
        // Shows the highest level that can be reached, as a plain number.
        MaxLevelLabel.text = LevelController.Instance.GetMaxLevel().ToString();
    }

    /// <summary>
    /// Fires if the user pressed on the close button
    /// </summary>
    public void ActionClose()
    {
        CloseView();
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
