using UnityEngine;

/// <summary>
/// For the task quest panel in the world map. This is after the reward has been given and the user agreed to access the quest.
/// Only the custom HIT-Area was moved (see HitArea controller) according to the troft popping out the left.
/// Here, we only handle the clicks.
/// </summary>
public class TweenTaskQuestBackgroundHandler : MonoBehaviour
{
	public string AudioClipMenuPopUp;

	/// <summary>
	/// Connecting here and again in OnEnable adds each handler twice on the first enable, while
	/// OnDisable removes each only once.
	/// </summary>
	private void Awake()
	{
		ConnectDelegates();
	}

	private void LockButton()
	{
		collider.enabled = false;
	}

	private void UnlockButton()
	{
		collider.enabled = true;
	}

	private void ConnectDelegates()
	{
		GUIController.LockButton += LockButton;
		GUIController.UnlockButton += UnlockButton;
	}

	private void DisconnectDelegates()
	{
		GUIController.LockButton -= LockButton;
		GUIController.UnlockButton -= UnlockButton;
	}

	private void OnEnable()
	{
		ConnectDelegates();
	}

	private void OnDisable()
	{
		DisconnectDelegates();
	}

	private void OnDestroy()
	{
		DisconnectDelegates();
	}

	private void OnClick()
	{
		SoundController.Instance.PlayOneShot(AudioClipMenuPopUp, SoundController.SoundLayer.GUI);

		// Buttons are locked for half a second so a second click cannot land while the panel
		// reacts.
		GUIController.Instance.LockButtons(0.5f);

		//remove the finger animation
		FingerAnimationController.Instance.RemoveFingerAnimation();

		// The panel manager tells panels apart by this GameObject's name.
		TweenTaskQuestPanelManager.Instance.OnPanelClicked(name);
	}
}
