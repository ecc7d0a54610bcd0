/*
 * Handles the media menu buttons for photo, video and the media library. Each action first closes
 * the pre-inventory through MainMenuController, then closes the selection in
 * ScreenshotVideoGUIController with the matching method. A photo request sets
 * isWaitingForScreenShotPanel; the next "shown" event from GUIController clears it and starts the
 * PhotoPoseGui screenshot UI. A video request raises the static OnStartVideoRecordButtonClicked
 * event, and the library button opens the Kamcord watch view. CanUsePhotoAnimationPose combines
 * animator and gameplay states into one yes or no.
 */
using UnityEngine;

public class MultimediaFeatureController : MonoBehaviour 
{
	public static MultimediaFeatureController Instance;
	
	public GameObject MediaLibraryButton;
	public GameObject VideoRecordButton;
	
	/// <summary>
	/// Captured in Awake so InitMediaMenu can put the library button back after it has been moved
	/// into the video button's place.
	/// </summary>
	private Vector3 mediaLibraryInitPosition;
	
	private bool isWaitingForScreenShotPanel;
	
	private void Awake()
	{
		Instance = this;
		
		if(MediaLibraryButton)
			mediaLibraryInitPosition = MediaLibraryButton.transform.localPosition;
	}
	
    public delegate void VideoButtonRecordClicked();
    public static event VideoButtonRecordClicked OnStartVideoRecordButtonClicked;
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable means panel events reach this object only
	/// while it is enabled.
	/// </summary>
	private void OnEnable()
	{
		GUIController.OnFullscreenPanelShown += OnFullscreenPanelShown;
	}
	
	private void OnDisable()
	{
		GUIController.OnFullscreenPanelShown -= OnFullscreenPanelShown;
	}
	
	public void ActionCloseMediaMenu()
	{
		MainMenuController.Instance.ClosePreInventory(true);
		
		ScreenshotVideoGUIController.Instance.CloseScreenshotVideoSelection(ScreenshotVideoGUIController.FotoVideoCloseMethod.Close);
	}
	
	public void ActionPhotoFeatureButtonClicked()
	{	
		MainMenuController.Instance.ClosePreInventory(true);
		isWaitingForScreenShotPanel = true;
		ScreenshotTaker.Instance.TakeAScreenShot(ScreenshotTaker.ScreenshotType.InitialPhoto);
		
		ScreenshotVideoGUIController.Instance.CloseScreenshotVideoSelection(ScreenshotVideoGUIController.FotoVideoCloseMethod.TakeScreenShot);
	}
	
	public void ActionVideoFeatureButtonClicked()
	{
		MainMenuController.Instance.ClosePreInventory(true);
		ScreenshotVideoGUIController.Instance.CloseScreenshotVideoSelection(ScreenshotVideoGUIController.FotoVideoCloseMethod.RecordVideo);
		
		// The event is null when nothing is subscribed, so invoking it without this check would
		// throw.
		if(OnStartVideoRecordButtonClicked != null)
		{
			OnStartVideoRecordButtonClicked();
		}
	}
	
	public void ActionMediaLibraryButtonClicked()
	{
		MainMenuController.Instance.ClosePreInventory(true);
		ScreenshotVideoGUIController.Instance.CloseScreenshotVideoSelection(ScreenshotVideoGUIController.FotoVideoCloseMethod.Close);
		
		Kamcord.ShowWatchView();
	}
	
	public bool CanUsePhotoAnimationPose()
	{
		// True if the animator is opening the menu, is in the menu state machine or is idle, or if
		// an interruptible animation is playing. Any blocking condition below then forces false.
		var canUsePhotoAnimationPose = AnimatorController.Instance.AnimatorInStateOrInTransitionToIt(AnimatorStates.MenuOpenState) ||
			AnimatorController.Instance.InMenuStateMachine(false) || AnimatorController.Instance.IsInIdleState() ||
			AnimationController.Instance.InterruptibleAnimationPlaying();
		
		// Walking, a minigame or a toy session rules out a pose. ToyController is checked for
		// existence before its session flag is read.
		if(Walker.Instance.IsWalking || AnimationController.Instance.IsPlayingMinigames ||
		   (ToyController.Instance && ToyController.Instance.PlayingWithToySession))
		{
			canUsePhotoAnimationPose = false;
		}
	
		return canUsePhotoAnimationPose;
	}
	
	private void OnFullscreenPanelShown(bool isShown)
	{
		// Only the first "shown" event after a photo request uses the flag; events with false are
		// ignored.
		if (isShown && isWaitingForScreenShotPanel)
		{
			isWaitingForScreenShotPanel = false;
			
			if(PhotoPoseGui.Instance)
				PhotoPoseGui.Instance.InitScreenshotUi(true);
		}
	}
	
	public void InitMediaMenu(bool withVideoFeature)
	{		
		if(withVideoFeature)
		{
			if(VideoRecordButton)VideoRecordButton.SetActive(true);
			if(MediaLibraryButton)MediaLibraryButton.transform.localPosition = mediaLibraryInitPosition;
		}
		else
		{
			if(VideoRecordButton)VideoRecordButton.SetActive(false);
			// Without video, the library button takes the video button's slot.
			if(MediaLibraryButton)MediaLibraryButton.transform.localPosition = VideoRecordButton.transform.localPosition;
		}
	}
}
