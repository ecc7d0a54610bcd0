/*
 * Builds the dashboard weather panel. It shows a GPS prompt until location use has been saved as
 * on. It also sets the weather-protection icon from the illness controller's current protection
 * type. CreateView then anchors the panel to its parent widget once one exists.
 */
using UnityEngine;


public class DashboardWeatherGui : GUIPanelView
{
    public UIPanel Panel;
    public GameObject WeatherPanel;
	public UISprite WeatherProtectionSprite;
	public GameObject WeatherProtectionFx;
	public GameObject WeatherProtectionFxIndicator;
	public GameObject EnableGpsPanel;
	
	protected override void CreateView()
	{
		// A missing LocationService preference reads as 0, so the GPS prompt is shown.
		if(PlayerPrefs.GetInt("LocationService", 0) == 0)
		{
			EnableGpsPanel.SetActive(true);
		}
		else
		{
			EnableGpsPanel.SetActive(false);
		}

        #region PROTECTION_SPRITE
        EffectType currentProtectionType = IllnessController.Instance.CurrentIllnessChallengeProtectionType;
        // True when the illness challenge equals IsNotActive. In that case the protection effect
        // is turned on; otherwise the icon is drawn at half alpha.
        bool isProtectionActive = IllnessController.Instance.ActualIllnessChallenge == IllnessController.IllnessChallenge.IsNotActive;

        // Other effect types keep whatever sprite name is already set.
        switch (currentProtectionType)
        {
            case EffectType.ProtectionFreeze:
                WeatherProtectionSprite.spriteName = "IconSnowProtect";
                break;
            case EffectType.ProtectionWind:
                WeatherProtectionSprite.spriteName = "IconWindProtect";
                break;
            case EffectType.ProtectionPrecipitation:
                WeatherProtectionSprite.spriteName = "IconRainProtect";
                break;
            case EffectType.ProtectionSun:
                WeatherProtectionSprite.spriteName = "IconSunProtect";
                break;
        }
        WeatherProtectionSprite.MakePixelPerfect();

        if (isProtectionActive)
        {
            WeatherProtectionFx.SetActive(true);
        }
        else
        {
            WeatherProtectionSprite.alpha = 0.5f;
        }
        WeatherProtectionFxIndicator.SetActive(true);
        #endregion PROTECTION_SPRITE


        StartCoroutine(SetAnchor());
    }
    /// <summary>
    /// Waits until the panel has a parent, then anchors it to the nearest ancestor widget with
    /// 95-unit top and bottom insets.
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
	
	private void CloseView(bool showGUI = true)
	{
		DashBoard parent =  NGUITools.FindInParents<DashBoard>(gameObject);
		parent.ActionClose(showGUI);
	}
	
	public void ActionEnableGps()
	{
		// Closes the dashboard with showGUI false, then asks GUIController to open the GPS panel
		// with 1f.
		CloseView(false);
		GUIController.Instance.OpenEnableGpsPanel(1f);
	}
}
