/*
 * Holds user options (mute, notifications, and whether to ask before buying or skipping) and
 * passes changes on to the sound, notification and localization controllers and to the audio
 * listener. LoadValues and SaveValues move these options, plus volume and resolution, through one
 * JSON string under the Options key in PlayerPrefs. SerializeValues and DeserializeValues carry
 * that string in and out of a larger JSON object.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour, ISaveController {

	#region Enums

	#endregion // Enums
	
	#region Inspector

	#endregion // Inspector

	[System.NonSerialized]
	public static OptionsController Instance;

	private bool isMuted = false;
	private bool askToBuy = true;
	private bool askToSkip = true;
	private bool notify = true;
	
	#region MonoBehaviour

	private void Awake() {
		Instance = this;
	}

	#endregion // MonoBehaviour

	public void SetVolume(float volume) {
		AudioListener.volume = volume;
	}

	public void Mute(bool muted) {
		isMuted = muted;
		// The mute flag is kept even when no SoundController exists. LoadValues calls this again
		// to apply it.
		if (SoundController.Instance != null) {
			if (muted) {
				SoundController.Instance.Mute ();
			} else {
				SoundController.Instance.UnMute ();
			}
		}
	}

	public bool GetIsMuted() {
		return isMuted;
	}

	/// <summary>
	/// Delegates to SetLocalization. SaveValues reads the language from Localization rather than
	/// from a field here.
	/// </summary>
	public void SetLanguageTo(SystemLanguage language) {
		SetLocalization.Instance.SetLanguageTo (language);
	}

	public void ActivedNotifications(bool activated) {
		notify = activated;
		if (NotificationController.Instance != null) {
			NotificationController.Instance.NotificationActive = activated;
		}
	}

	public bool IsNotifyActivated() {
		return notify;
	}

	public void SetAskToBuyDialog(bool state) {
		askToBuy = state;
	}

	public bool AskToBuy() {
		return askToBuy;
	}

	public void SetAskToSkipDialog(bool state) {
		askToSkip = state;
	}

	public bool AskToSkipTask() {
		return askToSkip;
	}

	#region ISaveController Interface

	/// <summary>
	/// Fields absent from the saved JSON keep their current values. Mute is called whether or not
	/// IsMuted was saved, so an existing SoundController matches isMuted after a load.
	/// </summary>
	public void LoadValues (bool afterPause = false) {
		// Load state of sound.
		string savedOptions = PlayerPrefs.GetString("Options", string.Empty);
		if (!string.IsNullOrEmpty(savedOptions))
		{
			JSONObject jsonObject = new JSONObject(savedOptions);

			JSONObject jsonNotify = jsonObject.GetField("Notifications");
			if (jsonNotify != null) {
				notify = jsonNotify.b;
				NotificationController.Instance.NotificationActive = notify;
			}

			JSONObject jsonVolume = jsonObject.GetField ("Volume");
			if (jsonVolume != null) {
				// The saved volume value is applied to the listener.
				AudioListener.volume = jsonVolume.n;
			}

			JSONObject jsonIsMuted = jsonObject.GetField ("IsMuted");
			if (jsonIsMuted != null) {
				isMuted = jsonIsMuted.b;
			}
			Mute (isMuted);

			JSONObject jsonBuy = jsonObject.GetField ("AskToBuy");
			if (jsonBuy != null) {
				askToBuy = jsonBuy.b;
			}

			// Quality holds the resolution enum as a number. The resolution is not changed while
			// LipSync is recording video.
			JSONObject jsonQuality = jsonObject.GetField ("Quality");
			if (jsonQuality != null) {
				MyQualitySetting savedQualitySetting = new MyQualitySetting ();
				savedQualitySetting.Resolution = new MyResolution ();
				savedQualitySetting.Resolution.ResolutionSettings = (DeviceSettings.ResolutionSettings) ((int) jsonQuality.n);
				if (LipSync.Instance == null || !LipSync.Instance.IsRecordingVideo) {
					DeviceSettings.Instance.ChangeResolution (savedQualitySetting);
				}
			}

			JSONObject jsonSkipTask = jsonObject.GetField ("AskToSkip");
			if (jsonSkipTask != null) {
				askToSkip = jsonSkipTask.b;
			}
		} else {
			// With no saved options, notifications and both prompts are turned on, and mute and
			// volume are left as they are.
			NotificationController.Instance.NotificationActive = true;
			askToBuy = true;
			askToSkip = true;
		}
	}

	public void SaveValues () {
		JSONObject jsonObject = new JSONObject(JSONObject.Type.OBJECT);
		jsonObject.AddField("Notifications", notify);

		// While video is recording, the resolution from before recording is saved instead, unless
		// it is NOT_SET. This keeps a later load from restoring the recording resolution.
		DeviceSettings.ResolutionSettings resSettings = DeviceSettings.Instance.currentResolutionSettings;
		if ((LipSync.Instance != null) && (LipSync.Instance.IsRecordingVideo)) {
			DeviceSettings.ResolutionSettings preVideoRES = DeviceSettings.Instance.GetPreVideoRecordingResolutionSettings ();
			if (preVideoRES != DeviceSettings.ResolutionSettings.NOT_SET) { 
				resSettings = preVideoRES; 
			}
		}
		jsonObject.AddField ("Quality", (int)resSettings);

		jsonObject.AddField ("Language", Localization.language);
		jsonObject.AddField ("IsMuted", isMuted);
		jsonObject.AddField ("Volume", AudioListener.volume);
		jsonObject.AddField ("AskToBuy", askToBuy);
		jsonObject.AddField ("AskToSkip", askToSkip);

		PlayerPrefs.SetString ("Options" ,jsonObject.ToString ());
	}
	
	/// <summary>
	/// Escapes the stored string so it nests as one text field. DeserializeValues unescapes it back
	/// into PlayerPrefs, and LoadValues applies it when it next runs.
	/// </summary>
	public void SerializeValues(ref JSONObject json)
	{
		json.AddField ("Options", WWW.EscapeURL(PlayerPrefs.GetString("Options", string.Empty)));
	}
	
	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField ("Options"))
		{
			PlayerPrefs.SetString ("Options", WWW.UnEscapeURL(json.GetField("Options").str));
		}
	}

	#endregion ISaveController Interface
}
