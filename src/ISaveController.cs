/*
 * Contract for saving and loading values and converting them to and from JSON.
 */
using UnityEngine;

public interface ISaveController {
	void SaveValues();
	void LoadValues(bool afterPause=false);
	void SerializeValues(ref JSONObject json);
	void DeserializeValues(JSONObject json);
}
