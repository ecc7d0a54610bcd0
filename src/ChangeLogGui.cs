using UnityEngine;

public class ChangeLogGui : GUIPanelView
{
    public UILabel LabelTitle;

	protected override void CreateView()
    {
        string title = Localization.Get("ChangeLog.RibbonTitle");
        // The localized title carries a <Version> placeholder, which is filled with a fixed "3.0".
        title = title.Replace("<Version>", "3.0");
        LabelTitle.text = title;
    }

    void CloseView(bool showGUI)
    {
        GUIController.Instance.CloseFullScreenPanel(this.gameObject, showGUI, false);    
    }

    public void ActionClose()
    {
        // A running event (the change log's showEvent) starts with its intro bird while this version is still unseen.
        if (LaunchController.Instance.ShowEvent && EventController.Instance.IsInEventTimeCheck(false))
        {
            EventController.Instance.StartEvent();
        }
        // Records the current bundle version as seen before the panel closes.
        PlayerPrefs.SetInt("ChangeLogSeen", CurrentBundleVersion.Version);
        CloseView(true);
    }
}
