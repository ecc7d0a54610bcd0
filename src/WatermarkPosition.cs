/*
 * Holds this object at the bottom-right corner of its parent camera's view, at its starting local
 * depth, recomputed every LateUpdate.
 */
using UnityEngine;

public class WatermarkPosition : MonoBehaviour {
	private Camera parentCamera;
	private int prevScreenHeight;
	private int prevScreenWidth;
	private float distToCamera;
	
	void Start()
	{
		parentCamera = GetComponentInParent<Camera>();
		distToCamera = transform.localPosition.z;
		Reposition();
	}

	void LateUpdate()
	{
		Reposition();
	}
	
	bool ScreenSizeChanged()
	{
		return Screen.height != prevScreenHeight || Screen.width != prevScreenWidth;
	}
	
	void Reposition()
	{
		prevScreenHeight = Screen.height;
		prevScreenWidth = Screen.width;
		
		// Viewport (1, 0) is the bottom-right corner, so screen changes keep the watermark in that
		// corner.
		Vector3 worldPos = parentCamera.ViewportToWorldPoint(new Vector3(1, 0, distToCamera));
		transform.localPosition = parentCamera.transform.InverseTransformPoint(worldPos);
	}
}
