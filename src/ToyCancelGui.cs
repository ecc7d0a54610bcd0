/*
 * Asks whether to abort a running toy session. The title and text depend on the current
 * fun-generation phase, and a label shows the fun earned so far against what the toy gives in
 * full. Continue reopens the toy play panel. Abort closes the panel and stops the session in
 * ToyController, then in ToyGUIController with a false flag.
 */
using UnityEngine;

public class ToyCancelGui : GUIPanelView
{

    #region Fields
    public UILabel Title;
    public UILabel Description;
    public UILabel FunAbortCurrentValueLabel;
    #endregion
    

    #region Methods
    /// <summary>
    /// Configure the gui
    /// </summary>
    protected override void CreateView()
    {
        var phase = ToyController.Instance.GetFunGenerationPhase();
        // The Losing phase uses the "Late" texts. Any other unlisted phase only logs and leaves
        // the labels unchanged.
        switch (phase)
        {
            case ToyController.FunGenerationPhase.Growing:
                Title.text = Localization.Get("ToyCancel.Growing.Title");
                Description.text = Localization.Get("ToyCancel.Growing.Description");
                break;
            case ToyController.FunGenerationPhase.Harvesting:
                Title.text = Localization.Get("ToyCancel.Harvesting.Title");
                Description.text = Localization.Get("ToyCancel.Harvesting.Description");
                break;
            case ToyController.FunGenerationPhase.Losing:
                Title.text = Localization.Get("ToyCancel.Late.Title");
                Description.text = Localization.Get("ToyCancel.Late.Description");
                break;
            default:
                DebugController.Log("Phase " + phase + " is not set for cancel gui!");
                break;
        }

        var itemFun = ToyGUIController.Instance.ActualToyItem.ToyItem.Fun;
        var generatedFun = ToyController.Instance.GetGeneratedFun();
        var funMax = NeedController.Instance.GetFunMax();

        // Both values are shown as percentages of the maximum fun, truncated and clamped to 0–100.
        // For example, generated fun at 0.5 of the maximum and toy fun at 1.5 of it give "+50 /
        // +100".
        FunAbortCurrentValueLabel.text = "+" + Mathf.Clamp((int)(generatedFun/funMax*100f), 0,100) + " / +" + Mathf.Clamp((int)(itemFun/funMax*100f),0,100);
    }

    /// <summary>
    /// Fires if the user pressed on the continue button
    /// </summary>
    public void ActionContinue()
    {
        CloseView();
        ToyGUIController.Instance.OpenToyPlayPanel();
    }

    /// <summary>
    /// Fires if the user pressed on the abort button
    /// </summary>
    public void ActionAbort()
    {
        CloseView();
        ToyController.Instance.StopPlayingWithToySession();
        ToyGUIController.Instance.StopPlayingWithToy(false);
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
