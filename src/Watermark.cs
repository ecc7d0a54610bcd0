/*
 * Makes the latest started instance reachable through Instance and shows or hides the watermark
 * container.
 */
using UnityEngine;

public class Watermark : MonoBehaviour 
{
	public static Watermark Instance;
	
	// public variables
	public GameObject WatermarkContainer;
	public Camera WatermarkCamera;
	
	// Unity methods
	void Start () 
	{
		// Instance is only set in Start, so earlier callers find it unset.
		Instance = this;
	}
	
	public void SetWatermarkVisibility(bool isVisible)
	{
		WatermarkContainer.SetActive(isVisible);
	}
}
