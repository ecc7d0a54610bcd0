/*
 * Shows the saved frog name, or "Froggy" if none is stored, each time the label is enabled.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class ScreenShotName : MonoBehaviour
{
	
	private UILabel nameLabel;
	
	private void Awake()
	{
		nameLabel = GetComponent<UILabel>();
	}
	
	private void OnEnable()
	{
		nameLabel.text = PlayerPrefs.GetString("Frogname", "Froggy");
	}
}
