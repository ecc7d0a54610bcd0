/*
 * Two trigger colliders, told apart by GameObject name, hand camera control back and forth when an
 * object tagged "Head" enters. "Up" follows the frog only while it is lifted and re-arms "Down".
 * "Down" resets the camera and re-arms "Up". isTriggered lets each fire once until re-armed, and
 * "Down" starts disarmed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraFrogCollider : MonoBehaviour
{
	private bool isTriggered = false;
	
	private void Awake()
	{
		if (this.name.Contains("Down"))
		{
			isTriggered = true;
		}
	}
	
	private void OnTriggerEnter(Collider coll)
	{
		if (!isTriggered && coll.gameObject.tag == "Head")
		{
			isTriggered = true;
			
			switch (this.name)
			{
			case "CameraFrogColliderUp":
				
				if (AnimationController.Instance.IsLifted) 
				{
					MenuCamera.Instance.FollowFrogAfterLiftUp();
					
					StageController.Instance.CameraTriggerDown.GetComponent<CameraFrogCollider>().ActivateTrigger();
				}
				else
				{
					// The frog is not lifted, so the trigger stays armed.
					isTriggered = false;
				}
				
				break;
			case "CameraFrogColliderDown":
				MenuCamera.Instance.ResetCameraAfterLiftUp();
				
				StageController.Instance.CameraTriggerUp.GetComponent<CameraFrogCollider>().ActivateTrigger();
				
				break;
			}
		}
	}
	
	public void ActivateTrigger()
	{
		isTriggered = false;
	}
}
