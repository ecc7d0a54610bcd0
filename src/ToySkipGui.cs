using UnityEngine;

public class ToySkipGui : GUIPanelView
{

    #region Fields
    public UILabel FunMaxValueLabel;
    public UILabel FunSkipKarmaLabel;
    #endregion
    

    #region Methods
    /// <summary>
    /// Configure the gui
    /// </summary>
    protected override void CreateView()
    {
        var toyItem = ToyGUIController.Instance.ActualToyItem;

        FunMaxValueLabel.text = toyItem.ToyItem.Fun.ToString();
        FunSkipKarmaLabel.text = toyItem.ToyItem.SkipValue.ToString();
    }

    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView()
    {
        GUIController.Instance.CloseFeedbackPanel(gameObject, true);
    }

    /// <summary>
    /// Fires if the user pressed on the close button
    /// </summary>
    public void ActionClose()
    {
        CloseView();
        ToyGUIController.Instance.OpenToyPlayPanel();
    }

    /// <summary>
    /// Fires if the user pressed on the skip button
    /// </summary>
    public void ActionSkip()
    {
        // Removes the tutorial finger hint whether or not the skip is paid for.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            FingerAnimationController.Instance.RemoveFingerAnimation();
        }

        var toyItemKarmaCosts = ToyGUIController.Instance.ActualToyItem.ToyItem.SkipValue;
        // Skipping is allowed when the karma exactly equals the cost. The session stops before
        // karma is taken. If karma is short, the play panel does not reopen; the not-enough-karma
        // panel opens instead.
        if(Player.Instance.GetKarma() - toyItemKarmaCosts >= 0)
        {
            ToyController.Instance.StopPlayingWithToySession();
            CloseView();
            ToyGUIController.Instance.StopPlayingWithToy(true);
            Player.Instance.KarmaRemove(toyItemKarmaCosts, Enums.AutoSaveCause.Minigames); 
        }
        else
        {
            CloseView();
            GUIController.Instance.OpenNotEnoughKarmaPanel();
        }
    }
    #endregion
}
