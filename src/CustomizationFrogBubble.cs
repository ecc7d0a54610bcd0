/*
 * Keeps a bubble's target point and connecting line attached to the frog's head while the bubble
 * is enabled. OnEnable finds the object named head_bone and starts tracking. Each FixedUpdate then
 * re-projects the head into UI coordinates, and OnDisable stops the tracking.
 */
using UnityEngine;

public class CustomizationFrogBubble : MonoBehaviour 
{
	/// <summary>
	/// Reference to the target gameobject.
	/// </summary>
	public GameObject Target;
	
	public GameObject Button;
	
	public LineRenderer FrogLineRenderer;
	
	private GameObject target;

	private bool updatePosition;

	private Vector3 pos;
	
	private Color halfTransparency = new Color(1,1,1,0.5f);
	
	private void OnEnable()
	{
		this.target = GameObject.Find("head_bone");
		this.updatePosition = true;

		UIHelper.Instance.SetTransparencyAndColliderForWidget(this.gameObject, 1.0f, true);
		this.GetComponentInChildren<BoxCollider>().enabled = true;
		
		this.FrogLineRenderer.SetColors(Color.white, Color.white);
	}
	
	private void OnDisable()
	{
		this.updatePosition = false;
	}
	
	private void FixedUpdate()
	{
		if (this.updatePosition)
		{
			this.SetTargetPositionAndLineRenderer();
		}
	}
	
	private void SetTargetPositionAndLineRenderer()
	{
		// Viewport coordinates run from 0 to 1 and are scaled to pixels; for example, x 0.5 with
		// factor 1 and width 800 gives 400. Target sits at z 0, and the line runs at z 10.
		this.pos = Camera.main.WorldToViewportPoint(this.target.transform.position);
		
		// set the position of the inventory from the frog to the center
		this.pos.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
		this.pos.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
		this.pos.z = 0;
		this.Target.transform.localPosition = this.pos;
		this.pos.z = 10;
		
		this.FrogLineRenderer.SetPosition(0, this.pos);
		this.FrogLineRenderer.SetPosition(1, new Vector3(this.Button.transform.localPosition.x, this.Button.transform.localPosition.y, 10));
	}
}
