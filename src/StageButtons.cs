/*
 * Turns taps on the left and right stage exchange buttons into stage changes. Taps are ignored
 * during the tutorial and within 750 ms of StageController's timeout. A first tap shows or
 * refreshes the stage direction GUI, plays a tap effect and schedules HideStageDirectionGui after
 * 1 s. A second tap before the counter resets changes the stage in Direction and disables the
 * collider for 1 s. While the handlers are subscribed, GUIController's LockButton and UnlockButton
 * events turn the collider off and on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageButtons : MonoBehaviour
{
	/// <summary>
	/// Passed unchanged to StageController.ChangeStage.
	/// </summary>
	public int Direction;
	public GameObject StageTapFx;

	private Vector3 mousePositionInWorld;
	private float distCamToFrog;
	
	private DateTime firstTapTime;
	private DateTime secondTapTime;
	/// <summary>
	/// Taps since the last reset; the timeout branch, a successful second tap and
	/// HideStageDirectionGui each set it back to 0.
	/// </summary>
	private int tapCounter;

	private void Awake ()
	{
		ConnectDelegates ();
	}
	
	private void LockButton ()
	{
		collider.enabled = false;
	}
	
	private void UnlockButton ()
	{
		collider.enabled = true;
	}
	
	/// <summary>
	/// Called from both Awake and OnEnable; OnDisable and OnDestroy remove the handlers.
	/// </summary>
	private void ConnectDelegates ()
	{
		GUIController.LockButton += LockButton;
		GUIController.UnlockButton += UnlockButton;
	}
	
	private void DisconnectDelegates ()
	{
		GUIController.LockButton -= LockButton;
		GUIController.UnlockButton -= UnlockButton;
	}
	
	void OnEnable ()
	{
		ConnectDelegates ();
	}
	
	private void OnDisable ()
	{
		DisconnectDelegates ();
	}
	
	private void OnDestroy ()
	{
		DisconnectDelegates ();
	}

	void OnClick ()
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial())
			return;
		
		CheckForDoubleTap();
	}

	private void CheckForDoubleTap ()
	{
		DateTime timeNow = DateTime.Now;
		TimeSpan timeoutSpan = timeNow.Subtract(StageController.Instance.TimeOutTime);
		
		// only change stage after timeout
		if (timeoutSpan.TotalMilliseconds < 750) {
			// Taps within 750 ms of the last stage timeout clear the count, so counting starts
			// fresh after it.
			tapCounter = 0;
			return;
		}
		
		tapCounter++;
		
		// On a first tap tapCounter is 1: the direction GUI is refreshed if it is already shown,
		// and shown otherwise.
		if (tapCounter < 2) {
			firstTapTime = DateTime.Now;
			if (StageGuiController.Instance.StageDirectionGui.activeSelf) {
				StageGuiController.Instance.StageDirectionGui.GetComponent<StageDirectionGui> ().SetDirection ();
			} else {
				StageGuiController.Instance.StageDirectionGui.SetActive (true);
			}
			// After 1 s HideStageDirectionGui resets the counter, which ends the chance for a
			// second tap.
			Invoke ("HideStageDirectionGui", 1);			
			ShowStageTapEffect();
		}
		else
		{
			secondTapTime = DateTime.Now;
			if (secondTapTime.Millisecond - firstTapTime.Millisecond <= 1000) // 1 second then
			{
				ShowStageTapEffect();
				// The collider stays off for 1 s, so further taps cannot start another change
				// until ActivateStageCollider runs.
				collider.enabled = false;
				tapCounter = 0;
				Invoke("ActivateStageCollider", 1f);
				
				// Both button names make the same call, and the second argument is true whenever
				// the customization mode is not Environment; any other object name changes
				// nothing.
				switch (name) {
					case "StageExchangeButtonLeft":
						if (EnvironmentCustomizationController.Instance.GetCurrentEnvironmentCustomizationMode() == EnvironmentCustomizationController.EnvironmentCustomizationMode.Environment) {
							StageController.Instance.ChangeStage(Direction, false);
						} else {
                            StageController.Instance.ChangeStage(Direction, true);
						}
						break;
					case "StageExchangeButtonRight":
						if (EnvironmentCustomizationController.Instance.GetCurrentEnvironmentCustomizationMode() == EnvironmentCustomizationController.EnvironmentCustomizationMode.Environment) {
							StageController.Instance.ChangeStage(Direction, false);
						} else {
                            StageController.Instance.ChangeStage(Direction, true);
						}
						break;
				}
			}
		}
	}
	
	private void ShowStageTapEffect ()
	{
        // No tap effect is shown while a video is being recorded.
        if (LipSync.Instance.IsRecordingVideo)
        {
            return;
        }

		// Projects the mouse at the camera-to-frog distance so the effect appears at the frog's
		// depth. Dividing by the screen size gives viewport coordinates, e.g. (540, 960) on a
		// 1080x1920 screen becomes (0.5, 0.5).
		distCamToFrog = Helpers.VectorDistance(MenuCamera.Instance.transform.position, FrogIk.Instance.transform.position);
        mousePositionInWorld = MenuCamera.Instance.camera.ViewportToWorldPoint(new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, distCamToFrog));
		Instantiate (StageTapFx, mousePositionInWorld, Quaternion.identity);
	}
	
	private void HideStageDirectionGui ()
	{
		// While stage change is locked, the GUI stays up and tapCounter keeps its value.
		if (StageController.Instance.IsStageChangeLocked)
			return;
		
		tapCounter = 0;
		if (StageGuiController.Instance.StageDirectionGui.activeSelf) {
			StageGuiController.Instance.StageDirectionGui.GetComponent<StageDirectionGui> ().StartFadeOutStageDirectionGui();
		}
	}

	private void ActivateStageCollider ()
	{
		collider.enabled = true;
	}

	/// <summary>
	/// Waits 0.3 s, then readies the hills for rotation and moves straight to the given stage
	/// index.
	/// </summary>
	private IEnumerator GoToScene (int sceneIndex)
	{
		yield return new WaitForSeconds(0.3f);
		WaterfallHills.Instance.ActivateAllForRotation();
		StageController.Instance.GoToStage(sceneIndex, true);
	}
}
