/*
 * Keeps one pending random event and its trigger time in PlayerPrefs and replays the event on
 * load. SetCurrentRandomEvent stores the event in memory. SaveValues writes it as JSON under the
 * RandomEvent key, with the time as a Unix timestamp. LoadValues reads it back and, once the
 * trigger time has passed and its other checks hold, starts the matching frog animation or weather
 * before clearing the pending state. SerializeValues and DeserializeValues copy the saved string
 * to and from an external JSON object without applying it, so LoadValues must run afterwards for a
 * restored event to take effect.
 */
using UnityEngine;
using System;

public class RandomEventsController : MonoBehaviour, ISaveController
{
	public enum RandomEvent
	{
		None = 0,
		BirdShit = 1,
		WaspAttack = 2,
		WeatherChange = 3
	}

	/// <summary>
	/// Set in Awake; the last instance to wake is the one other code reaches.
	/// </summary>
	public static RandomEventsController Instance;
	public RandomEvent currentRandomEvent = RandomEvent.None;

	/// <summary>
	/// Earliest local time at which a loaded event may fire; it is saved as a Unix timestamp and
	/// reset to now at the end of every load.
	/// </summary>
	private DateTime triggerTime;

	// Use this for initialization
	private void Awake ()
	{
		Instance = this;
	}
	
	public void SetCurrentRandomEvent (RandomEvent currentRandomEvent, DateTime triggerTime)
	{
		this.currentRandomEvent = currentRandomEvent;
		this.triggerTime = triggerTime;
	}

	public void SaveValues ()
	{
		JSONObject data = new JSONObject (JSONObject.Type.OBJECT);
		data.AddField ("CurrentRandomEvent", (int)currentRandomEvent);
		// Stored as a Unix timestamp so LoadValues can rebuild it with
		// Helpers.TimeFromUnixTimestamp.
		data.AddField ("TriggerTime", Helpers.UnixTimestampFromDateTime (triggerTime));
		PlayerPrefs.SetString ("RandomEvent", data.ToString ());
	}

	public void LoadValues (bool afterPause = false)
	{
		string json = PlayerPrefs.GetString ("RandomEvent", string.Empty);

		if (!String.IsNullOrEmpty (json)) {
			JSONObject savedFile = new JSONObject (json);

			JSONObject currentRandomEvent = savedFile.GetField ("CurrentRandomEvent");
			JSONObject triggerTime = savedFile.GetField ("TriggerTime");

			// A missing TriggerTime leaves the in-memory time unchanged, so the DateTime.Now
			// comparison below uses whatever value was set before.
			if (triggerTime != null)
				this.triggerTime = Helpers.TimeFromUnixTimestamp ((int)triggerTime.n);

            // The event fires only outside the tutorial, only once the change log for the current
            // bundle version has been seen, only after the trigger time has passed and only when
            // an event field exists; a stored None matches no case and does nothing.
            if (!FirstThreeMinutesController.Instance.IsInTutorial() && PlayerPrefs.GetInt("ChangeLogSeen", 0) >= CurrentBundleVersion.Version && DateTime.Now > this.triggerTime && currentRandomEvent != null) {
				switch ((RandomEvent)(int)currentRandomEvent.n) {
				case RandomEvent.BirdShit:
					// Both animated events set hygiene to 100 before raising their animator flag.
					NeedController.Instance.SetHygiene (100f);
					FrogIk.Instance.Animator.SetBool ("StartBirdShit", true);
					break;
				case RandomEvent.WaspAttack:
					NeedController.Instance.SetHygiene (100f);
					FrogIk.Instance.Animator.SetBool ("StartWaspAttack", true);
					break;
				case RandomEvent.WeatherChange:
					WeatherSystem.Instance.InitEventWeather (30);
					break;
				}
			}
		}

		// Reached on every path, whether or not an event fired, so the next SaveValues overwrites
		// the stored event with None and the current time.
		this.currentRandomEvent = RandomEvent.None;
		this.triggerTime = DateTime.Now;
	}

	public void SerializeValues (ref JSONObject json)
	{
		// URL-escapes the raw saved JSON so it travels as one string field; an empty string is
		// sent when nothing was saved.
		json.AddField ("RandomEvent", WWW.EscapeURL (PlayerPrefs.GetString ("RandomEvent", string.Empty)));
	}

	public void DeserializeValues (JSONObject json)
	{
		// Only the PlayerPrefs string is written here; the in-memory event changes when LoadValues
		// runs.
		if (json.HasField ("RandomEvent"))
			PlayerPrefs.SetString ("RandomEvent", WWW.UnEscapeURL (json.GetField ("RandomEvent").str));
	}
}
