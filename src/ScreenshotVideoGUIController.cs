/*
 * Animates the photo/video selection buttons out of the menu open button and back. Awake registers
 * the singleton and records each button's rest position; the record button's spot also becomes the
 * library button's target when video is off. Opening shows the close button, hides the open sprite
 * and disables the open button's collider. Each selection button then starts at the open button's
 * position, at a tiny scale, and tweens to its target with easeOutBack over 0.3 s. Closing hides
 * the close button and either restores the open button or shows the stop-record button, depending
 * on the method. All three buttons then tween back to the spawn point and shrink.
 */
using UnityEngine;

public class ScreenshotVideoGUIController : MonoBehaviour {

	public enum FotoVideoCloseMethod
	{
		TakeScreenShot,
		RecordVideo,
		Close
	}
	
	public GameObject MultimediaMenuOpenButton;
	public GameObject MultimediaMenuOpenSprite;
	public GameObject ScreenshotVideoCloseButton;
	public GameObject StartRecordButton;
	public GameObject StopRecordButton;
	public GameObject ScreenshotButton;
	public GameObject MediaLibraryButton;
	
	private Vector3 spawnPanelScreenshotVideoPosition;
	private Vector3 targetPositionVideoButton;
	private Vector3 targetPositionScreenshotButton;
	private Vector3 targetPositionMediaLibraryButton;
	
	/// <summary>
	/// Holds the same value as targetPositionVideoButton, read from StartRecordButton.
	/// </summary>
	private Vector3 targetPositionMediaLibraryButtonWithoutVideoFeature;
	
	/// <summary>
	/// Collapsed scale for selection buttons, both as the start of the open tween and as the end of
	/// the close tween.
	/// </summary>
	private Vector3 screenshotVideoSelectionButtonsInvisibleScale = Vector3.one * 0.0005f;
	private Vector3 screenshotVideoSelectionButtonsNormalScale = Vector3.one;
	
	private float timeForSelectionButtonsTweening = 0.3f;

	public static ScreenshotVideoGUIController Instance;
	
	private void Awake()
	{
		Instance = this;
		
		spawnPanelScreenshotVideoPosition = MultimediaMenuOpenButton.transform.localPosition;
		targetPositionVideoButton = StartRecordButton.transform.localPosition;
		targetPositionMediaLibraryButtonWithoutVideoFeature = StartRecordButton.transform.localPosition;
		targetPositionScreenshotButton = ScreenshotButton.transform.localPosition;
		targetPositionMediaLibraryButton = MediaLibraryButton.transform.localPosition;
	}
	
	public void OpenScreenshotVideoSelection(bool withVideoFeature)
	{
		ScreenshotVideoCloseButton.SetActive(true);
		ScreenshotVideoCloseButton.collider.enabled = true;
		
		MultimediaMenuOpenSprite.SetActive(false);
		MultimediaMenuOpenButton.collider.enabled = false;
		
		MoveScreenshotVideoSelectionButtonsDown(withVideoFeature);
	}
	
	private void MoveScreenshotVideoSelectionButtonsDown(bool withVideoFeature)
	{		
		if(withVideoFeature)
		{
			StartRecordButton.SetActive(true);
			
			StartSelectionMoveDownTweening(StartRecordButton, spawnPanelScreenshotVideoPosition, targetPositionVideoButton);
			StartSelectionMoveDownTweening(ScreenshotButton, spawnPanelScreenshotVideoPosition, targetPositionScreenshotButton);
			StartSelectionMoveDownTweening(MediaLibraryButton, spawnPanelScreenshotVideoPosition, targetPositionMediaLibraryButton);
		}
		else
		{
			// Without video, the record button is hidden and the library button moves into its
			// spot.
			StartRecordButton.SetActive(false);
			
			StartSelectionMoveDownTweening(ScreenshotButton, spawnPanelScreenshotVideoPosition, targetPositionScreenshotButton);
			StartSelectionMoveDownTweening(MediaLibraryButton, spawnPanelScreenshotVideoPosition, targetPositionMediaLibraryButtonWithoutVideoFeature);
		}
	}
	
	private void MoveScreenshotVideoSelectionButtonsUp()
	{	
		// All three buttons tween back, including the record button even when it was hidden on
		// open.
		StartSelectionMoveUpTweening(StartRecordButton, spawnPanelScreenshotVideoPosition);
		StartSelectionMoveUpTweening(ScreenshotButton, spawnPanelScreenshotVideoPosition);
		StartSelectionMoveUpTweening(MediaLibraryButton, spawnPanelScreenshotVideoPosition);
	}
	
	private void StartSelectionMoveDownTweening(GameObject go, Vector3 spawnPosition, Vector3 targetPosition)
	{
		// Activating the button and snapping it to the spawn point at tiny scale makes every
		// opening start from the same state.
		go.SetActive(true);
		
		go.transform.localScale = screenshotVideoSelectionButtonsInvisibleScale;
		go.transform.localPosition = spawnPosition;
			
		iTween.ScaleTo(go, iTween.Hash("scale", screenshotVideoSelectionButtonsNormalScale,
								"isLocal", true,
								"easetype", iTween.EaseType.easeOutBack,
								"looptype", iTween.LoopType.none,
								"time",timeForSelectionButtonsTweening));
		
		iTween.MoveTo(go, iTween.Hash("position", targetPosition,
									"isLocal", true,
									"easetype", iTween.EaseType.easeOutBack,
									"looptype", iTween.LoopType.none,
									"time", timeForSelectionButtonsTweening));
	}
	
	private void StartSelectionMoveUpTweening(GameObject go, Vector3 spawnPosition)
	{
		iTween.ScaleTo(go, iTween.Hash("scale", screenshotVideoSelectionButtonsInvisibleScale,
								"isLocal", true,
								"easetype", iTween.EaseType.easeInBack,
								"looptype", iTween.LoopType.none,
								"time", timeForSelectionButtonsTweening));
		
		iTween.MoveTo(go, iTween.Hash("position", spawnPosition,
									"isLocal", true,
									"easetype", iTween.EaseType.easeInBack,
									"looptype", iTween.LoopType.none,
									"time", timeForSelectionButtonsTweening));
	}
	
	public void CloseScreenshotVideoSelection(FotoVideoCloseMethod closeMethod)
	{
		ScreenshotVideoCloseButton.SetActive(false);
		ScreenshotVideoCloseButton.collider.enabled = false;
		
		// TakeScreenShot and Close restore the open sprite and its collider. RecordVideo shows the
		// stop button instead and leaves the open button disabled and its sprite hidden.
		switch(closeMethod)
		{
		case FotoVideoCloseMethod.TakeScreenShot:
			MultimediaMenuOpenSprite.SetActive(true);
			MultimediaMenuOpenButton.collider.enabled = true;
			break;
		case FotoVideoCloseMethod.RecordVideo:
			StopRecordButton.SetActive(true);
			StopRecordButton.collider.enabled = true;
			break;
		case FotoVideoCloseMethod.Close:
			MultimediaMenuOpenSprite.SetActive(true);
			MultimediaMenuOpenButton.collider.enabled = true;
			break;
		}
		
		MoveScreenshotVideoSelectionButtonsUp();
	}
}
