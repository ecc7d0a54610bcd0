using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class ResolutionNGUITester : MonoBehaviour {

	private UILabel label;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () { 
		label = GetComponent<UILabel>();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		// Read every frame so rotations and resolution changes show up.
		label.text = Screen.width + "x" + Screen.height;
	}
}
