using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The photo composing panel (Panel_ScreenshotComposing): shows the first photo, lets the frog take
/// one of the photo poses and puts the frog's name on the picture. Taking the photo hides the
/// panel's buttons, renders the final photo through ScreenshotTaker and closes the panel; closing
/// raises OnPanelClosed and puts the frog back into the animation it had before the pose.
/// </summary>
public class PhotoPoseGui : GUIPanelView
{
	public delegate void PanelClosed();
	public static event PanelClosed OnPanelClosed;

	public static PhotoPoseGui Instance;

	public UITexture ScreenShot;
	public GameObject NamePanel;
	public UILabel NameLabel;
	// Buttons and hints that are hidden while the name is typed in and while the photo is taken.
	public List<GameObject> UIElements = new List<GameObject>();
	public List<GameObject> PoseButtons = new List<GameObject>();

	private static readonly int[] PhotoPoses =
	{
		AnimatorStates.PhotoScreen01State, AnimatorStates.PhotoScreen02State, AnimatorStates.PhotoScreen03State,
		AnimatorStates.PhotoScreen04State, AnimatorStates.PhotoScreen05State, AnimatorStates.PhotoScreen06State,
		AnimatorStates.PhotoScreen07State, AnimatorStates.PhotoScreen08State, AnimatorStates.PhotoScreen09State,
		AnimatorStates.PhotoScreen10State, AnimatorStates.PhotoScreen11State, AnimatorStates.PhotoScreen12State,
		AnimatorStates.PhotoScreen13State, AnimatorStates.PhotoScreen14State
	};

	private int poseIndex = -1;
	private bool isPosing;
	private bool isClosed;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		ScreenshotTaker.OnScreenshotTaken -= OnScreenshotTaken;
		if (Instance == this)
		{
			Instance = null;
		}
	}

	protected override void CreateView()
	{
		isClosed = false;
		if (ScreenShot != null && ScreenshotTaker.Instance != null)
		{
			Screenshot screenshot = ScreenshotTaker.Instance.GetScreenShotReference();
			if (screenshot != null && screenshot.TextureInitalScreenShot != null)
			{
				ScreenShot.mainTexture = screenshot.TextureInitalScreenShot;
			}
		}
		RefreshName(PlayerPrefs.GetString("Frogname", "Froggy"));
	}

	/// <summary>
	/// Shows the panel's buttons; the pose buttons only when asked for and when the frog is in a
	/// state that allows a pose.
	/// </summary>
	public void InitScreenshotUi(bool withPoses)
	{
		bool canPose = withPoses && MultimediaFeatureController.Instance != null && MultimediaFeatureController.Instance.CanUsePhotoAnimationPose();
		SetActive(PoseButtons, canPose);
		ShowUIElements();
		if (NamePanel != null)
		{
			NamePanel.SetActive(true);
		}
	}

	public void InitCharacterToPhotoPoseForTutorial()
	{
		SetActive(PoseButtons, false);
		SetPose(0);
	}

	public void HideUIElements()
	{
		SetActive(UIElements, false);
	}

	public void ShowUIElements()
	{
		SetActive(UIElements, true);
	}

	public void RefreshName(string frogName)
	{
		if (NameLabel != null)
		{
			NameLabel.text = string.IsNullOrEmpty(frogName) ? PlayerPrefs.GetString("Frogname", "Froggy") : frogName;
		}
	}

	public void SetNamePanel(string frogName)
	{
		if (NamePanel != null)
		{
			NamePanel.SetActive(true);
		}
		RefreshName(frogName);
	}

	public void ActionNextPose()
	{
		SetPose((poseIndex + 1) % PhotoPoses.Length);
	}

	public void ActionTakePhoto()
	{
		HideUIElements();
		SetActive(PoseButtons, false);
		ScreenshotTaker.OnScreenshotTaken -= OnScreenshotTaken;
		ScreenshotTaker.OnScreenshotTaken += OnScreenshotTaken;
		ScreenshotTaker.Instance.TakeAScreenShot(ScreenshotTaker.ScreenshotType.FinalPhoto, false, NameLabel != null ? NameLabel.text : null);
	}

	public void ActionClose()
	{
		if (isClosed)
		{
			return;
		}
		isClosed = true;
		ScreenshotTaker.OnScreenshotTaken -= OnScreenshotTaken;
		if (isPosing)
		{
			isPosing = false;
			poseIndex = -1;
			AnimationController.Instance.ResetAnimatorToPreStaticPoseState();
		}
		GUIController.Instance.CloseScreenshotComposingPanel(gameObject);
		if (OnPanelClosed != null)
		{
			OnPanelClosed();
		}
	}

	private void OnScreenshotTaken()
	{
		ScreenshotTaker.OnScreenshotTaken -= OnScreenshotTaken;
		ActionClose();
	}

	private void SetPose(int index)
	{
		poseIndex = index;
		isPosing = true;
		AnimationController.Instance.SetAnimatorToStaticPoseState(PhotoPoses[poseIndex], true);
	}

	private static void SetActive(List<GameObject> gameObjects, bool active)
	{
		if (gameObjects == null)
		{
			return;
		}
		foreach (GameObject go in gameObjects)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}
	}
}
