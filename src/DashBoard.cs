/*
 * Runs a full-screen dashboard that shows one content prefab at a time in the Panels slot. It
 * fades itself and the road map's "_Fade" material together through iTween callbacks to FadeInOut,
 * and hides the background camera while it is open. CreateView, an override of GUIPanelView,
 * resets the panel, sizes the bottom buttons, opens the view GUIController asks for and schedules
 * DisableGameCamera one second after the fade-in starts. PlayLevelUpAnimation instead runs a timed
 * coroutine that plays the road map's level-up sequence and then opens the level-up panel. The
 * close paths restore the stored camera, fade out and call CloseView after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DashBoard : GUIPanelView
{
	/// <summary>
	/// Parent slot for the open content view; every ActionOpen method and CloseView clear it first.
	/// </summary>
	public GameObject Panels;
	public GameObject AnchorTop;
	public GameObject AnchorBottom;

	public GameObject RoadMapPref;
	public GameObject WeatherPref;
	public GameObject SettingsPref;
	public GameObject FacebookPref;
	public GameObject CreditsPref;
	
	public UIGrid ButtonGrid;
	
	public UIToggle StartRoadMapButton;
	public UIToggle StartSocialButton;
	public UIToggle StartSettingsButton;
	public UIToggle StartCreditsButton;
	public UIToggle StartWeatherButton;
	
	public UITexture CloudForegroundTexture;
	public UITexture CloudBackgroundTexture;
	
	private UIPanel uiPanel;
	
	private RoadMap roadMap;
	private Material roadMapMaterial;
	
	/// <summary>
	/// Kept after DisableGameCamera so EnableGameCamera can reactivate it, because
	/// FindGameObjectWithTag only finds active objects.
	/// </summary>
	private Camera currentBackgroundCamera;

	public void PlayLevelUpAnimation()
	{
		// Stops any DisableGameCamera still pending from CreateView's Invoke, so the background
		// camera stays active during the animation.
		CancelInvoke("DisableGameCamera");
		
		uiPanel = GetComponent<UIPanel>();
		// Clips the panel to a screen-sized rectangle centred on it, with 250 units of soft edge
		// at top and bottom.
		uiPanel.clipping = UIDrawCall.Clipping.SoftClip;
		uiPanel.baseClipRegion = new Vector4(0, 0, UIHelper.Instance.GetWidth(), UIHelper.Instance.GetHeight());
		uiPanel.clipSoftness = new Vector2(0, 250);
		
		// hide the top and bottom anchors
		AnchorTop.SetActive(false);
		AnchorBottom.SetActive(false);
		
		roadMap = gameObject.GetComponentInChildren<RoadMap>();
		// Must be cached before the fade starts, because FadeInOut writes "_Fade" to this material
		// on every tween update.
		roadMapMaterial = roadMap.RoadMapWay.renderer.material;
		
		roadMap.InitLevelUpAnimation();
		
		StartCoroutine(StartPlayLevelUpAnimation ());
	}
	
	private IEnumerator StartPlayLevelUpAnimation()
	{
		// fade in
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", 1f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "FadeInOut", "onupdatetarget", gameObject));
		
		// Timeline from the start: fade in over 0–1 s, level-up at 1 s, new-item effect at 2 s,
		// fade-out and hiding of featured items at 5 s, then close and open the level-up panel at
		// 6 s.
		yield return new WaitForSeconds(1f);
		roadMap.PlayLevelUpAnimation();
		
		yield return new WaitForSeconds(1f);
		roadMap.ShowNewItemEffect();
		
		yield return new WaitForSeconds(3f);
		
		// fade out
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "FadeInOut", "onupdatetarget", gameObject));
		roadMap.HideFeaturedItems();
		
		Camera.main.GetComponent<FreezeBackground>().enabled = false;
		
		yield return new WaitForSeconds(1f);
		
		// Passes false for showGUI, because the level-up panel opened next takes over the screen.
		GUIController.Instance.CloseFullScreenPanel(gameObject, false);
		
		GUIController.Instance.OpenLevelUpGuiPanel();
	}
	
	/// <summary>
	/// iTween onupdate target that receives the tweened value from 0 to 1. The null check skips the
	/// material when no road map was loaded, as with the Settings or Credits view.
	/// </summary>
	private void FadeInOut(float value)
	{
		uiPanel.alpha = value;
		
		if(roadMapMaterial != null)
		{
			roadMapMaterial.SetFloat("_Fade", value);
		}
	}

	/// <summary>
	/// Alpha starts at 0 so the fade-in at the end begins from invisible. Every toggle is cleared
	/// so that only the opened view's toggle ends up on.
	/// </summary>
	protected override void CreateView()
	{
		uiPanel = GetComponent<UIPanel>();
		uiPanel.alpha = 0;

        StartRoadMapButton.value = false;
        StartSocialButton.value = false;
        StartSettingsButton.value = false;
        StartCreditsButton.value = false;
        StartWeatherButton.value = false;
		
		// resize the bottom buttons
		List<Transform> childs = ButtonGrid.GetChildList();
		
		float width = UIHelper.Instance.GetWidth();
		// Splits the screen width evenly across the grid children: a width of 1280 with 5 buttons
		// gives 256 per cell.
		int cellSize = Mathf.RoundToInt(width / childs.Count);
		
		ButtonGrid.cellWidth = cellSize;
		
		foreach(Transform child in childs)
		{
			// Widens each button's collider to the cell so the touch area matches the new width.
			// Only sprites named "Background" are stretched.
			BoxCollider col = child.GetComponent<BoxCollider>();
			Vector3 size = col.size;
			
			size.x = cellSize;
			col.size = size;
			
			UISprite[] sprites = child.GetComponentsInChildren<UISprite>();
			
			foreach(UISprite sprite in sprites)
			{
				if(sprite.gameObject.name.Equals("Background"))
				{
					sprite.width = cellSize;
				}
			}
		}
		
		// RepositionButtons waits until the end of the frame before laying out the grid with the
		// new cellWidth.
		StartCoroutine(RepositionButtons());
		
		// switch to open view
		Enums.DashboardView toOpen = GUIController.Instance.GetDashboardViewToOpen();
		DebugController.Log("open view: " + toOpen);
		
		// A value that matches no case opens no content, but the fade-in and the camera shutdown
		// below still run.
		switch(toOpen)
		{
		case Enums.DashboardView.RoadMap:
			ActionOpenRoadmap();
			
			// The road map only exists after ActionOpenRoadmap has added its prefab, so the lookup
			// must follow it. Setting "_Fade" to 0 matches the panel's alpha of 0. The other cases
			// leave roadMap unset.
			roadMap = gameObject.GetComponentInChildren<RoadMap>();
			roadMapMaterial = roadMap.RoadMapWay.renderer.material;
			roadMapMaterial.SetFloat("_Fade", 0);
			
			// The Unity object check is true only when the toggle is assigned and not destroyed.
			if(StartRoadMapButton)
			{
				StartRoadMapButton.value = true;
			}
			
			break;
		case Enums.DashboardView.Credits:
			ActionOpenCredits();	
			
			if(StartCreditsButton)
			{
				StartCreditsButton.value = true;
			}
			
			break;
		case Enums.DashboardView.Settings:
			ActionOpenSettings();
			
			if(StartSettingsButton)
			{
				StartSettingsButton.value = true;
			}
			
			break;
		case Enums.DashboardView.Weather:
			ActionOpenWeather();	
			
			if(StartWeatherButton)
			{
				StartWeatherButton.value = true;
			}
			
			break;
		case Enums.DashboardView.Social:
			ActionOpenFacebook();	
			
			if(StartSocialButton)
			{
				StartSocialButton.value = true;
			}
			break;
		}
		
		// fade in
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", 1f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "FadeInOut", "onupdatetarget", gameObject));
		
		// disable game camera
		Invoke("DisableGameCamera", 1f);
	}
	
	private void DisableGameCamera()
	{
		currentBackgroundCamera = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;
		currentBackgroundCamera.gameObject.SetActive(false);
	}
	
	private void EnableGameCamera()
	{
		// Null when DisableGameCamera has not run yet, for example when the panel closes within
		// its first second.
		if(currentBackgroundCamera != null)
		{
			currentBackgroundCamera.gameObject.SetActive(true);
		}
	}
	
	private IEnumerator RepositionButtons()
	{
		yield return new WaitForEndOfFrame();
		
		ButtonGrid.Reposition();
	}

	/// <summary>
	/// The 0.5 s fade-out matches the 0.5 s delay passed to CloseViewDelayed, so the content is
	/// removed only after it has faded. showGUI is passed on to GUIController.CloseFullScreenPanel.
	/// </summary>
	public void ActionClose(bool showGUI = true)
	{
		EnableGameCamera();
		
		// fade out
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "FadeInOut", "onupdatetarget", gameObject));
		
		if(roadMap != null)
		{
			roadMap.HideFeaturedItems();
		}
		
		StartCoroutine(CloseViewDelayed(0.5f, showGUI));
	}
	
	/// <summary>
	/// Parameterless entry point that always closes with the GUI shown.
	/// </summary>
	public void ActionCloseShowGUI()
	{
		ActionClose(true);
	}
	
	private IEnumerator CloseViewDelayed(float delay, bool showGUI)
	{
		yield return new WaitForSeconds(delay);
		CloseView(showGUI);
	}
	
	public void ActionOpenRoadmap()
	{
		// Each ActionOpen method empties the slot with Helpers.ClearSlot before instantiating its
		// prefab under Panels with NGUITools.AddChild.
		Helpers.ClearSlot(Panels);
		NGUITools.AddChild(Panels, RoadMapPref);		
	}
	
	public void ActionOpenSettings()
	{
		Helpers.ClearSlot(Panels);
		NGUITools.AddChild(Panels, SettingsPref);
	}
	
	public void ActionOpenWeather()
	{
		Helpers.ClearSlot(Panels);
		NGUITools.AddChild(Panels, WeatherPref);
	}
	
	public void ActionOpenFacebook()
	{
		Helpers.ClearSlot(Panels);
		NGUITools.AddChild(Panels, FacebookPref);
	}
	
	public void ActionOpenCredits()
	{
		Helpers.ClearSlot(Panels);
		NGUITools.AddChild(Panels, CreditsPref);
	}
	
	public void ActionCloseRoadmapAndGoToInventory(Item item)
	{
		StartCoroutine(CloseRoadmapAndGoToInventory(item));
	}
	
	/// <summary>
	/// Closes at once without a fade. After 0.4 s, big and middle environment items open level
	/// customization; every other category opens the menu for the item's category and ID.
	/// </summary>
	private IEnumerator CloseRoadmapAndGoToInventory(Item item)
	{
		EnableGameCamera();
		CloseView();
		
		yield return new WaitForSeconds(0.4f);
		
		if(item.Category == ItemCategory.BigEnvCustomization || item.Category == ItemCategory.MiddleEnvCustomization)
		{
			MainMenuController.Instance.InitAndOpenLevelCustomizationFromLevelUp(item.Category, item.ID);
		}
		else
		{
			MainMenuController.Instance.InitMenu(item.Category, item.ID, true);
		}
		
		
	}
	
	/// <summary>
	/// Clears the content, hides both cloud layers, closes the panel through GUIController and
	/// hides the top banner ad.
	/// </summary>
	private void CloseView(bool showGUI = true)
	{
		Helpers.ClearSlot(Panels);
		
		CloudForegroundTexture.gameObject.SetActive(false);
		CloudBackgroundTexture.gameObject.SetActive(false);

		GUIController.Instance.CloseFullScreenPanel(this.gameObject, showGUI);
		GoogleMobileAdsController.Instance.BannerViewTop.Hide();
	}
}
