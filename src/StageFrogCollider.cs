/*
 * Changes the stage in Direction, without the jump animation, when a lifted frog meets the camera
 * path while the world is not rotating.
 */
using UnityEngine;

public class StageFrogCollider : MonoBehaviour 
{
	public int Direction;
	
	private bool isTriggered = false;
	
	/// <summary>
	/// Starts at one second, so triggers are ignored during the first second and within one second
	/// of a change.
	/// </summary>
	private float changeStageDelay = 1.0f;
	

	// Update is called once per frame
	void Update () {
		if (changeStageDelay > 0.0f)
		{
			changeStageDelay -= Time.deltaTime;
		}
	}
	
	void OnTriggerEnter(Collider coll)
	{
		if (!isTriggered && StageController.Instance.ActualStageMode == StageController.StageMode.Static && changeStageDelay <= 0.0f
			&& coll.gameObject.layer == (int)Enums.Layer.CameraPath
			&& MenuCamera.Instance.FrogIsLiftedUp)
		{
			isTriggered = true;
			StageController.Instance.ChangeStage(Direction, false);
			Invoke("ActivateTrigger", 1.0f);
			changeStageDelay = 1.0f;
		}
	}
	
	private void ActivateTrigger()
	{
		isTriggered = false;
	}
}
