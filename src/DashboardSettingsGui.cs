/*
 * Builds the dashboard settings panel and handles its buttons. CreateView fills the sound and
 * notification toggles, the saved frog name, the quality label and the 3D sensitivity label from
 * current settings. It then anchors the panel once it has a parent. The Action methods either
 * cycle a setting one step and update its label, or close the dashboard and hand off to another
 * controller. Start decides whether the restore-purchases panel is shown.
 */
using UnityEngine;

public class DashboardSettingsGui : GUIPanelView
{	
	public UIPanel Panel;
    public UIToggle SoundCheckbox;
    public UIToggle NotifyCheckbox;
    public UILabel QualityLabel;
	public UILabel Effect3DLabel;
    public UILabel FrognameLabel;
    public GameObject RestoreInappPurchasesPanel;

    /// <summary>
    /// NGUI sends OnLocalize when the language changes. Rebuilding the view re-fetches every
    /// localized label.
    /// </summary>
    private void OnLocalize()
	{
		CreateView();
	}
	
	protected override void CreateView()
	{
        // The toggle means sound on, so it is the inverse of the muted flag.
        SoundCheckbox.value = !OptionsController.Instance.GetIsMuted();
        NotifyCheckbox.value = OptionsController.Instance.IsNotifyActivated();

        FrognameLabel.text = PlayerPrefs.GetString("Frogname", "Froggy");

        // A raw value of 0 is treated the same as KeepDefault, and both show VeryHigh. A value
        // matching no branch leaves the label text unchanged.
        if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.KeepDefault || (int)DeviceSettings.Instance.currentResolutionSettings == 0)
        {
            QualityLabel.text = Localization.Get("Options.Quality.VeryHigh");
        }
        else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.AntiAliasing)
        {
            QualityLabel.text = Localization.Get("Options.Quality.Ultra");
        }
        else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.ThirdOfNativeResolution)
        {
            QualityLabel.text = Localization.Get("Options.Quality.VeryLow");
        }
        else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.HalfOfNativeResolution)
        {
            QualityLabel.text = Localization.Get("Options.Quality.Low");
        }
        else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.TwoOverThreeOfNativeResolution)
        {
            QualityLabel.text = Localization.Get("Options.Quality.Medium");
        }
        else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.ThreeOverFourOfNativeResolution)
        {
            QualityLabel.text = Localization.Get("Options.Quality.High");
        }
		
		// Loads the saved sensitivity, defaulting to 1 (Low), into the camera before labelling it.
		// This is the same key that ActionChange3DSensitivity writes.
		MenuCamera.Instance.AccelerationMeter3DSensitvity = PlayerPrefs.GetInt("AccelerationMeter3DSensitvity", 1);
		if(MenuCamera.Instance.AccelerationMeter3DSensitvity == 1)
		{
			Effect3DLabel.text = Localization.Get("Options.3D.Low");
		}
		else if(MenuCamera.Instance.AccelerationMeter3DSensitvity == 2)
		{
			Effect3DLabel.text = Localization.Get("Options.3D.Medium");
		}
		else if(MenuCamera.Instance.AccelerationMeter3DSensitvity == 3)
		{
			Effect3DLabel.text = Localization.Get("Options.3D.High");
		}
		else if(MenuCamera.Instance.AccelerationMeter3DSensitvity == 0)
		{
			Effect3DLabel.text = Localization.Get("Options.3D.Off");
		}

        StartCoroutine(SetAnchor());
	}
    /// <summary>
    /// FindInParents needs a parent, so this waits frame by frame until the panel is parented. It
    /// then anchors the panel to the nearest ancestor widget, inset 95 units at top and bottom.
    /// </summary>
    private System.Collections.IEnumerator SetAnchor()
    {
        while (gameObject.transform.parent == null)  
        {
            yield return new WaitForEndOfFrame();
        }

        UIWidget widget = NGUITools.FindInParents<UIWidget>(gameObject);
        Panel.SetAnchor(widget.transform);
        Panel.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        Panel.leftAnchor.absolute = 0;
        Panel.rightAnchor.absolute = 0;
        Panel.bottomAnchor.absolute = 95;
        Panel.topAnchor.absolute = -95;
        Panel.ResetAndUpdateAnchors();
    }
	
	/// <summary>
	/// Closes the enclosing DashBoard full-screen panel and hides the top banner ad.
	/// </summary>
	private void CloseView()
	{
        DashBoard parent = NGUITools.FindInParents<DashBoard>(gameObject);
        GUIController.Instance.CloseFullScreenPanel(parent.gameObject, true);
        GoogleMobileAdsController.Instance.BannerViewTop.Hide();
	}

	public void ActionEditName()
	{
		CloseView();
		// Opens the name editor one second later, after the dashboard close has begun.
		Invoke("OpenNameEditor",1.0f);
	}
	
	private void OpenNameEditor()
	{
		GUIController.Instance.OpenNameInputPanel();
	}
	
	public void ActionSendReport()
	{
		CloseView();
        // Saves the game data first so the emailed report carries the current state.
        RecoverGameDataController.Instance.SaveGameDataForBugreport();
        BugReporter.Instance.SendSavegameViaEmail();
	}

    public void  ActionMute(bool unmuted)
    {
        OptionsController.Instance.Mute(!unmuted);
    }

    public void ActionSetNotifications(bool toggle)
    {
        OptionsController.Instance.ActivedNotifications(toggle);
    }

	/// <summary>
	/// Cycles quality one step: VeryLow → Low → Medium → High → VeryHigh (KeepDefault) → VeryLow. A
	/// current AntiAliasing (Ultra) setting matches no branch, so the label keeps its text.
	/// </summary>
	public void ActionChangeQuality()
	{
		MyQualitySetting myQualitySetting = new MyQualitySetting();
		myQualitySetting.Resolution = new MyResolution();
		if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.KeepDefault || (int)DeviceSettings.Instance.currentResolutionSettings == 0)
        {
			myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.ThirdOfNativeResolution;
			QualityLabel.text = Localization.Get("Options.Quality.VeryLow");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.ThirdOfNativeResolution)
        {
			myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.HalfOfNativeResolution;
			QualityLabel.text = Localization.Get("Options.Quality.Low");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.HalfOfNativeResolution)
        {
			myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.TwoOverThreeOfNativeResolution;
			QualityLabel.text = Localization.Get("Options.Quality.Medium");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.TwoOverThreeOfNativeResolution)
        {
			myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.ThreeOverFourOfNativeResolution;
			QualityLabel.text = Localization.Get("Options.Quality.High");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.ThreeOverFourOfNativeResolution)
        {
			myQualitySetting.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.KeepDefault;
			QualityLabel.text = Localization.Get("Options.Quality.VeryHigh");
		}
		DeviceSettings.Instance.ChangeResolution(myQualitySetting);
	}

	/// <summary>
	/// Cycles sensitivity 0 → 1 → 2 → 3 → 0 and saves it. A value outside 0–3 is saved unchanged.
	/// </summary>
	public void ActionChange3DSensitivity()
	{
		if(MenuCamera.Instance.AccelerationMeter3DSensitvity == 0)
		{
			MenuCamera.Instance.AccelerationMeter3DSensitvity = 1;
			Effect3DLabel.text = Localization.Get("Options.3D.Low");
		}
		else if(MenuCamera.Instance.AccelerationMeter3DSensitvity == 1)
		{
			MenuCamera.Instance.AccelerationMeter3DSensitvity = 2;
			Effect3DLabel.text = Localization.Get("Options.3D.Medium");
		}
		else if(MenuCamera.Instance.AccelerationMeter3DSensitvity == 2)
		{
			MenuCamera.Instance.AccelerationMeter3DSensitvity = 3;
			Effect3DLabel.text = Localization.Get("Options.3D.High");
		}
		else if(MenuCamera.Instance.AccelerationMeter3DSensitvity == 3)
		{
			MenuCamera.Instance.AccelerationMeter3DSensitvity = 0;
			Effect3DLabel.text = Localization.Get("Options.3D.Off");
		}
		PlayerPrefs.SetInt("AccelerationMeter3DSensitvity", MenuCamera.Instance.AccelerationMeter3DSensitvity);
	}

    public void ActionRestoreInappPurchases()
    {
        IABController.Instance.RestoreCompletedTransactions();
        CloseView();
    }

    private void Start()
    {
        // On Android, the restore panel follows the IABController flag. On every other platform it
        // is always shown.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (RestoreInappPurchasesPanel != null)
            {
                RestoreInappPurchasesPanel.SetActive(IABController.Instance.RestorePurchasesOnAndroid);
            }
        }
        else if (RestoreInappPurchasesPanel != null)
        {
            RestoreInappPurchasesPanel.SetActive(true);
        }
    }
}
