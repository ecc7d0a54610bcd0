/*
 * Draws six test buttons in two rows of three, each sending a plain, parameterised or timed event
 * to FlurryAnalytics with the current platform name added to the event name; Escape quits the
 * application.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlurryAnalyticsTest: MonoBehaviour
{
	/// <summary>
	/// A third of the smaller screen side, less 40 pixels for the gaps, e.g. a 1080 side gives
	/// (1080 - 40) / 3 ≈ 346.7 pixels per button.
	/// </summary>
	private float _buttonWidth = (Mathf.Min(Screen.height,Screen.width)-40)/3;
	private float _buttonHeight = 60;
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(10	, 100f, _buttonWidth, _buttonHeight), "Log Event")) {
			FlurryAnalytics.Instance().LogEvent("TEST_EVENT_NO_PARAMS_" + Application.platform.ToString());
		}

		// The x offsets 10, 20 + width and 30 + 2 * width leave 10-pixel gaps between the three
		// columns.
		if(GUI.Button(new Rect(20+_buttonWidth, 100f, _buttonWidth, _buttonHeight), "Log Event\n(With params)")) {
			Dictionary<string,string> eventParameters = new Dictionary<string, string>();
			
			eventParameters.Add("key0", "val0");
			eventParameters.Add("key1", "val1");
			eventParameters.Add("key2", "val2");
			FlurryAnalytics.Instance().LogEvent("TEST_EVENT_WITH_PARAMS_" + Application.platform.ToString(), eventParameters, false);
		}
		
		if(GUI.Button(new Rect(30+2*_buttonWidth, 100f, _buttonWidth, _buttonHeight), "Log Timed Event")) {
			FlurryAnalytics.Instance().LogTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString());
		}
		
		if(GUI.Button(new Rect(10, 200f, _buttonWidth, _buttonHeight), "Log Timed Event\n(With params)")) {
			Dictionary<string,string> eventParameters = new Dictionary<string, string>();
			
			eventParameters.Add("key0", "val0");
			eventParameters.Add("key1", "val1");
			eventParameters.Add("key2", "val2");
			FlurryAnalytics.Instance().LogTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString(), eventParameters);
		}
		
		if(GUI.Button(new Rect(20+_buttonWidth, 200f, _buttonWidth, _buttonHeight), "End Timed Event")) {
			// Uses the same name as the timed event started by the "Log Timed Event" button.
			FlurryAnalytics.Instance().EndTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString());
		}
		
		if(GUI.Button(new Rect(30+2*_buttonWidth, 200f, _buttonWidth, _buttonHeight), "End Timed Event\n(With params)")) {
			Dictionary<string,string> eventParameters = new Dictionary<string, string>();
			
			eventParameters.Add("end_key0", "end_val0");
			eventParameters.Add("end_key1", "end_val1");
			eventParameters.Add("end_key2", "end_val2");
			FlurryAnalytics.Instance().EndTimedEvent("TEST_EVENT_TIMED_WITH_PARAMS_" + Application.platform.ToString(), eventParameters);
		}
	}
	
	void Update()
	{
		// Escape is also what Unity reports for the Android back button.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
