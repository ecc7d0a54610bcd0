/*
 * Builds the dashboard popup: a localized date title, a level panel with frog name, days played
 * and stage, a Facebook panel whose rewards and button depend on connection state and network
 * reachability, and an options panel for sound, notifications, resolution quality and 3D tilt
 * sensitivity. The date is captured once in OnEnable and reused when OnLocalize rebuilds the view
 * after a language change. Most actions close the panel first and then run their follow-up through
 * Invoke half a second later. The quality and sensitivity buttons step through fixed cycles,
 * updating the label and applying or storing the new setting.
 */
using UnityEngine;
using System;

/// <summary>
/// Dashboard popup with stage info, facebook panel and game options.
/// </summary>
public class StageManagerGui : GUIPanelView {
	//References
 	public UIPanel DashboardPanel	= null;
	public UILabel DashBoardTitle	= null;
	public UILabel FrognameLabel	= null;
	public UILabel GameTimeLabel	= null;
	public UILabel StageLabel		= null;
	public UILabel FbPanelTitle		= null;
	public UILabel FbDescription	= null;
	public UILabel FbButtonText		= null;
	public GameObject Reward2		= null;
	public GameObject Reward3		= null;
	public UISprite CrossSprite		= null;
	public UIWidget FbButton		= null;
	public UIToggle SoundCheckbox	= null;
	public UIToggle NotifyCheckbox	= null;
	public UILabel LanguageLabel	= null;
	public UILabel QualityLabel		= null;
	public UILabel Effect3DLabel	= null;
	
	//Save vars
	private DateTime now;
	
	#region Init from unity
	//activate listener when open
	void OnEnable(){
		// now is taken before CreateView so the title and the days-played count use the same
		// moment; OnLocalize later reuses this value rather than reading the clock again.
		now = DateTime.Now;
		Debug.LogWarning("To Implement: StageManagerGui.OnEnable() +- Facebook.OnUserLogged[In/Out]");
		CreateView();
	}
	
	//deactivate listener when close UI
	void OnDisable(){
		Debug.LogWarning("To Implement: StageManagerGui.OnEnable() -- Facebook.OnUserLogged[In/Out]");
	}	
	#endregion
		
	#region FB Events	
	/// <summary>
	/// Called when [user logged in].
	/// </summary>
	void OnUserLoggedIn(){
		SetupFacebookPanel();
	}
	
	/// <summary>
	/// Called when [user logged out].
	/// </summary>
	void OnUserLoggedOut(){
		SetupFacebookPanel();
	}
	#endregion
	
	
	#region Setup View
	/// <summary>
	/// Creates the view.
	/// </summary>
	protected override void CreateView(){
		//Date
		string month = Localization.Get("Month."+now.Month);
		// Only the order of the parts changes per language: Russian and Spanish put the day before
		// the month with spaces, English writes month, day, a comma and the year, and every other
		// language puts a period after the day.
		switch(SetLocalization.Instance.GetCurrentLanguage()){
			case SystemLanguage.Russian:
			case SystemLanguage.Spanish:
				DashBoardTitle.text = string.Format("{0} {1} {2}", now.Day, month, now.Year);
				break;
			case SystemLanguage.English:
				DashBoardTitle.text = string.Format("{0} {1}, {2}", month, now.Day, now.Year);
				break;
			default:
				DashBoardTitle.text = string.Format("{0}. {1} {2}", now.Day, month, now.Year);
				break;
		}
		
		//Level Panel
		SetupLevelPanel();
		//Facebook Panel
		SetupFacebookPanel();
		//Options
		SetupOptionPanel();
	}
	
	/// <summary>
	/// Closes the view.
	/// </summary>
	/// <param name="showGui">if set to <c>true</c> [show gui].</param>
	/// <param name="gotoStage">if set to <c>true</c> [goto stage].</param>
	void CloseView(bool showGui = true, bool gotoStage = false){
		// The defaults close with showGui true and gotoStage false, and every action in this class
		// calls it with the defaults.
		GUIController.Instance.CloseStageManagerPanel(this.gameObject, showGui, gotoStage);
	}
	
	/// <summary>
	/// Actions the close.
	/// </summary>
	public void ActionClose() {
		CloseView();
	}
	
	public void ActionEditName() {
		CloseView();
		// The editor opens half a second after the panel is asked to close; Invoke finds the
		// method by its string name, so renaming OpenNameEditor silently breaks this call.
		Invoke("OpenNameEditor", 0.5f);
	}
	
	public void ActionSendReport() {
		CloseView();
		
		RecoverGameDataController.Instance.SaveGameDataForBugreport();
    	BugReporter.Instance.SendSavegameViaEmail();
	}
	
	public void ActionOpenUserVideos() {
		CloseView();
		Invoke("OpenUserVideos", 0.5f);
	}
	
	private void OpenUserVideos() {
		Kamcord.ShowWatchView();
	}
	
	
	private void OpenNameEditor(){
		GUIController.Instance.OpenNameInputPanel();
	}
	
	/// <summary>
	/// Action fpr Sound Checkbox
	/// </summary>
	public void ActionMute(Boolean unmuted) {
		// The sound toggle is checked when sound is on, so its value is inverted into a mute flag;
		// SetupOptionPanel inverts GetIsMuted the same way.
		OptionsController.Instance.Mute(!unmuted);
	}
	
	public void ActionSetNotifications(Boolean toggle) {
		OptionsController.Instance.ActivedNotifications(toggle);
	}
	
	public void ActionFacebookConnect() {
		CloseView();
		Invoke("OpenFacebook", 0.5f);
	}
	
	private void OpenFacebook(){
		FacebookController.Instance.FacebookConnect();
	}
	
	public void ActionChangeQuality() {
		MyQualitySetting mqs = new MyQualitySetting();
		mqs.Resolution = new MyResolution();
		// Each press advances one step: default (or an enum value of 0) goes to a third of native
		// resolution, then half, two thirds, three quarters, and back to default, labeled Very Low
		// through Very High. The label names the new setting, which ChangeResolution applies at
		// the end.
		if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.KeepDefault || DeviceSettings.Instance.currentResolutionSettings == 0){
			mqs.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.ThirdOfNativeResolution;
			QualityLabel.text = Localization.Get("Options.Quality.VeryLow");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.ThirdOfNativeResolution){
			mqs.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.HalfOfNativeResolution;
			QualityLabel.text = Localization.Get("Options.Quality.Low");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.HalfOfNativeResolution){
			mqs.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.TwoOverThreeOfNativeResolution;
			QualityLabel.text = Localization.Get("Options.Quality.Medium");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.TwoOverThreeOfNativeResolution){
			mqs.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.ThreeOverFourOfNativeResolution;
			QualityLabel.text = Localization.Get("Options.Quality.High");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.ThreeOverFourOfNativeResolution)
		{
			mqs.Resolution.ResolutionSettings = DeviceSettings.ResolutionSettings.KeepDefault;
			QualityLabel.text = Localization.Get("Options.Quality.VeryHigh");
		}
		DeviceSettings.Instance.ChangeResolution(mqs);
	}
	
	/// <summary>
	/// Toggles the sensitivity of the camera.
	/// </summary>
	public void ActionChange3DSensitivity()
	{
		// Sensitivity cycles 0, 1, 2, 3 and back to 0 (Off, Low, Medium, High), and the new value
		// is stored under the same PlayerPrefs key that SetupOptionPanel reads.
		if (MenuCamera.Instance.AccelerationMeter3DSensitvity == 0)
		{
			MenuCamera.Instance.AccelerationMeter3DSensitvity = 1;
			Effect3DLabel.text = Localization.Get("Options.3D.Low");
		}
		else if (MenuCamera.Instance.AccelerationMeter3DSensitvity == 1)
		{
			MenuCamera.Instance.AccelerationMeter3DSensitvity = 2;
			Effect3DLabel.text = Localization.Get("Options.3D.Medium");
		}
		else if (MenuCamera.Instance.AccelerationMeter3DSensitvity == 2)
		{
			MenuCamera.Instance.AccelerationMeter3DSensitvity = 3;
			Effect3DLabel.text = Localization.Get("Options.3D.High");
		}
		else if (MenuCamera.Instance.AccelerationMeter3DSensitvity == 3)
		{
			MenuCamera.Instance.AccelerationMeter3DSensitvity = 0;
			Effect3DLabel.text = Localization.Get("Options.3D.Off");
		}
		PlayerPrefs.SetInt("AccelerationMeter3DSensitvity", MenuCamera.Instance.AccelerationMeter3DSensitvity);
	}
	#endregion
	
	#region Localize event
	void OnLocalize(){
		// Rebuilding the whole view refreshes every localized label after a language change, using
		// the date captured when the panel was enabled.
		CreateView();
	}
	#endregion
	
	#region Support methods
	private void SetupLevelPanel(){
		//Setup Meta Vars
		FrognameLabel.text =  PlayerPrefs.GetString("Frogname", "Froggy");
		
		// TotalDays is truncated toward zero, so 1.9 days since the birthday shows 1 with the
		// singular word, while less than a day shows 0 with the plural.
		int GameDuration = (int)(now.Subtract(Player.Instance.GetBirthdayValue())).TotalDays;
		string dayStr = "";
		if (GameDuration == 1) dayStr = Localization.Get("Timespan.Day");
		else dayStr = Localization.Get("Timespan.Days");
		
		GameTimeLabel.text = "" + GameDuration + " " + dayStr;
		StageLabel.text = Localization.Get("Dashboard.Stage."+PlayerPrefs.GetString("Levelname", "WaterfallHills"));
	}
	
	private void SetupFacebookPanel() {
		FacebookController fCtrl = FacebookController.Instance;
		
		//Set up the task panel depending on facebook connect status
		if (fCtrl.IsConnectedToFacebook) {
			Reward2.SetActive(false);
			Reward3.SetActive(false);
			CrossSprite.gameObject.SetActive(true);
			
			FbDescription.alpha = 1;
			FbDescription.text = Localization.Get("Dashboard.PirateCostume.Lose");

			FbPanelTitle.text = Localization.Get("Dashboard.FacebookConnected.Title");
			FbButtonText.text = Localization.Get("FB.Disconnect");
		} 
		else {
			//Change the color and active of the rewards as well as the connect button
			if (fCtrl.ReceivedFirstConnectionReward) {
				Reward2.SetActive(false);
				Reward3.SetActive(false);
				CrossSprite.gameObject.SetActive(false);
				FbDescription.alpha = 0;
				//Title
				FbPanelTitle.text = Localization.Get("FB.ConnectAgain");
				FbButtonText.text = Localization.Get("FB.Connect");
			}
			else {
				Reward2.SetActive(true);
				Reward3.SetActive(true);
				CrossSprite.gameObject.SetActive(false);
				
				FbDescription.alpha = 0;
				FbPanelTitle.text = Localization.Get("Dashboard.FacebookConnect.Title");
				FbButtonText.text = Localization.Get("FB.Connect");
			}
			//Sets the color of the button in case there is no internet connect 
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				FbButton.alpha = 1;
				FbButton.collider.enabled = true;
			}
			else {
				FbButton.alpha = 0.5f;
				FbButton.collider.enabled = false;
			}
		}

	}
	
	private void SetupOptionPanel(){
		SoundCheckbox.value = !OptionsController.Instance.GetIsMuted();
		NotifyCheckbox.value = OptionsController.Instance.IsNotifyActivated();
		// Maps the current setting to its label; AntiAliasing shows Ultra, a state that the cycle
		// in ActionChangeQuality does not produce.
		if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.KeepDefault || DeviceSettings.Instance.currentResolutionSettings == 0){
			QualityLabel.text = Localization.Get("Options.Quality.VeryHigh");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.AntiAliasing){
			QualityLabel.text = Localization.Get("Options.Quality.Ultra");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.ThirdOfNativeResolution){
			QualityLabel.text = Localization.Get("Options.Quality.VeryLow");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.HalfOfNativeResolution){
			QualityLabel.text = Localization.Get("Options.Quality.Low");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.TwoOverThreeOfNativeResolution){
			QualityLabel.text = Localization.Get("Options.Quality.Medium");
		}
		else if (DeviceSettings.Instance.currentResolutionSettings == DeviceSettings.ResolutionSettings.ThreeOverFourOfNativeResolution){
			QualityLabel.text = Localization.Get("Options.Quality.High");
		}
		
		// Reads the stored sensitivity (1 when none is saved) into the camera each time the view
		// is built, so the label and the camera match the saved value.
		MenuCamera.Instance.AccelerationMeter3DSensitvity = PlayerPrefs.GetInt("AccelerationMeter3DSensitvity", 1);
		if (MenuCamera.Instance.AccelerationMeter3DSensitvity == 1){
			Effect3DLabel.text = Localization.Get("Options.3D.Low");
		}
		else if (MenuCamera.Instance.AccelerationMeter3DSensitvity == 2){
			Effect3DLabel.text = Localization.Get("Options.3D.Medium");
		}
		else if (MenuCamera.Instance.AccelerationMeter3DSensitvity == 3){
			Effect3DLabel.text = Localization.Get("Options.3D.High");
		}
		else if (MenuCamera.Instance.AccelerationMeter3DSensitvity == 0){
			Effect3DLabel.text = Localization.Get("Options.3D.Off");
		}
	}
	#endregion

	
}
