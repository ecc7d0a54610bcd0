/*
 * Stages a score screenshot of the frog and reports a rating for the finished minigame.
 * TakeTheShot drives everything: it spawns a frozen preview prop, moves the frog into a photo pose
 * and instantiates a screenshot camera whose render texture is shown on this object's UITexture.
 * It then sets a pose and rating text from the score band, waits for rendering, and optionally
 * encodes the image and hands it to the Android share sheet. Last, it tears the staging down
 * again. The fields carry the camera, prop and saved frog transform from staging to teardown, so
 * SetFrogPositionForCamera must run before ResetFrogPosition.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ApplyScreenshot : MonoBehaviour
{
	private GameObject screenshotCameraGO;
	private Camera screenshotCamera;
	private UITexture screenshotTexture;
	private GameObject actualFunPrefab;
	private Vector3 oldFrogPosition;
	private Quaternion oldFrogRotation;
	
	void OnEnable ()
	{
		// Each enable rebuilds the preview without the share overlays and without reading pixels
		// or writing a file.
		StartCoroutine("TakeTheShot", false);
	}

	public void UploadScreenshotToFacebook()
	{
		// Same staging as OnEnable, but with the overlay anchors shown and the rendered image
		// exported and shared.
		StartCoroutine("TakeTheShot", true);
	}

	private IEnumerator TakeTheShot(bool shareScreenshot) 
	{
		PlaceToyPreview();

		// For FroggyJump the background plane is hidden while staging and shown again during
		// teardown.
		if (MiniGameController.Instance.ActualMiniGame == MiniGame.FroggyJump && MiniGameFroggyJumpController.Instance != null) {
			MiniGameFroggyJumpController.Instance.HideBackgroundPlaneForGameOverScreenshot();
		}
		SetFrogPositionForCamera();
		GameObject screenshotCameraToLoad = Resources.Load("Prefabs/Camera_Screenshot") as GameObject;
		screenshotCameraGO = Instantiate(screenshotCameraToLoad, screenshotCameraToLoad.transform.position, screenshotCameraToLoad.transform.rotation) as GameObject;
		screenshotCameraGO.SetActive(true);
		// The prefab's spawn transform is replaced by a fixed local pose framed for the staged
		// frog and prop.
		screenshotCameraGO.transform.localPosition = new Vector3(0.45f, 0.61f, -9.41f);
		screenshotCameraGO.transform.localEulerAngles = new Vector3(4.7f, -6.5f, 10f);
		ScreenshotCamera screenshotCameraContoller = screenshotCameraGO.GetComponent<ScreenshotCamera>();
		// The bottom and top-right overlay anchors appear only in the shared image.
		if (!shareScreenshot) {
			screenshotCameraContoller.AnchorBottom.SetActive(false);
			screenshotCameraContoller.AnchorTopRight.SetActive(false);
		} else {
			screenshotCameraContoller.AnchorBottom.SetActive(true);
			screenshotCameraContoller.AnchorTopRight.SetActive(true);
		}
		screenshotCamera = screenshotCameraGO.camera;
		screenshotTexture = this.gameObject.GetComponent<UITexture>();
		// The UITexture shows the camera's render texture, so the on-screen preview is whatever
		// that camera draws.
		screenshotTexture.mainTexture = screenshotCamera.targetTexture;

		int finalTargetPoints = MiniGameController.Instance.PointCounter;
		int necessaryLevelPoints = HighScoreController.Instance.GetMinimumNecessaryLevelPointsInCurrentLevel();
		// Six bands, each one fifth of the level target, using integer division: with a target of
		// 1000 the step is 200, so 350 points fall in band 2 and 1000 or more fall in band 6. With
		// a target of 0 every comparison below band 6 fails and a score of 0 lands in band 6.
		if (finalTargetPoints < necessaryLevelPoints / 5) {
			// The static pose set here is undone by ResetAnimatorToPreStaticPoseState in
			// ResetFrogPosition.
			AnimationController.Instance.SetAnimatorToStaticPoseState(AnimatorStates.HighscoreScreen01State, false);
			screenshotCameraContoller.Description.text = Localization.Get("Highscore.Rating.1");
		} else if (finalTargetPoints >= necessaryLevelPoints / 5 * 1 && finalTargetPoints < necessaryLevelPoints / 5 * 2) {
			AnimationController.Instance.SetAnimatorToStaticPoseState(AnimatorStates.HighscoreScreen02State, false);
			screenshotCameraContoller.Description.text = Localization.Get("Highscore.Rating.2");
		} else if (finalTargetPoints >= necessaryLevelPoints / 5 * 2 && finalTargetPoints < necessaryLevelPoints / 5 * 3) {
			AnimationController.Instance.SetAnimatorToStaticPoseState(AnimatorStates.HighscoreScreen03State, false);
			screenshotCameraContoller.Description.text = Localization.Get("Highscore.Rating.3");
		} else if (finalTargetPoints >= necessaryLevelPoints / 5 * 3 && finalTargetPoints < necessaryLevelPoints / 5 * 4) {
			AnimationController.Instance.SetAnimatorToStaticPoseState(AnimatorStates.HighscoreScreen04State, false);
			screenshotCameraContoller.Description.text = Localization.Get("Highscore.Rating.4");
		} else if (finalTargetPoints >= necessaryLevelPoints / 5 * 4 && finalTargetPoints < necessaryLevelPoints) {
			AnimationController.Instance.SetAnimatorToStaticPoseState(AnimatorStates.HighscoreScreen05State, false);
			screenshotCameraContoller.Description.text = Localization.Get("Highscore.Rating.5");
		} else if (finalTargetPoints >= necessaryLevelPoints) {
			AnimationController.Instance.SetAnimatorToStaticPoseState(AnimatorStates.HighscoreScreen06State, false);
			screenshotCameraContoller.Description.text = Localization.Get("Highscore.Rating.6");
		}

		screenshotCameraContoller.Points.text = MiniGameController.Instance.PointCounter.ToString();
		
		// Two end-of-frame waits let the screenshot camera render the staged frog, prop and labels
		// before pixels are read or anything is torn down.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		if (shareScreenshot) {
			// ReadPixels copies from the active render texture, so the screenshot camera's target
			// is made active first. It is restored below.
			RenderTexture.active = screenshotCamera.targetTexture;
			Texture2D texture = new Texture2D(Screen.width, Screen.height);
			texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			texture.Apply();
			
			byte[] imageBytes = texture.EncodeToPNG();
			// The nested coroutine yields at once, so the file write and share happen on a later
			// frame, after the teardown below has already run. The bytes are captured by then.
			StartCoroutine(ShareImageAfterRestoreGUI(imageBytes));
			
			// analytics
			Analytics.LogEvent("Social", "Facebook", "Used", new string[] { "Type:Shared", "Value:Score" }, false, null);

			//reset the active to the actual cam
			RenderTexture.active = Camera.main.targetTexture;
		}

		// Teardown reverses the staging: hide the camera, remove the prop, restore the frog and
		// animator, show the FroggyJump background, then destroy the camera.
		screenshotCameraGO.SetActive(false);
		if (actualFunPrefab) {
			Destroy(actualFunPrefab);
		}
		ResetFrogPosition();
		if (MiniGameController.Instance.ActualMiniGame == MiniGame.FroggyJump && MiniGameFroggyJumpController.Instance != null) {
			MiniGameFroggyJumpController.Instance.ShowBackgroundPlaneAfterGameOverScreenshot();
		}
		Destroy(screenshotCameraGO);
	}

	/// <summary>
	/// Writes the encoded bytes to persistent storage under a name built from the current Unix
	/// timestamp, then opens the native Android share intent with the top rating text as the
	/// message.
	/// </summary>
	private IEnumerator ShareImageAfterRestoreGUI(byte[] imageBytes) 
	{
		yield return new WaitForSeconds(0);
		string path = Path.Combine(Application.persistentDataPath, "ScreenShot_" + Helpers.UnixTimestampFromDateTime(System.DateTime.Now) + ".jpg");
		File.WriteAllBytes(path, imageBytes);

		EtceteraAndroid.shareImageWithNativeShareIntent(path, Localization.Get("Highscore.Rating.6"));		
	}

	private void SetFrogPositionForCamera()
	{
		//inclue the frog layer in the screenshot camera
		MenuCamera.Instance.BackgroundCamera.camera.cullingMask |= 1 << LayerMask.NameToLayer("Frog");
		MenuCamera.Instance.BackgroundCamera.camera.cullingMask |= 1 << LayerMask.NameToLayer("Clothes");
		
		//change the frogs position for the photo
		oldFrogPosition = FrogIk.Instance.gameObject.transform.position;
		oldFrogRotation = FrogIk.Instance.gameObject.transform.rotation;
		// Any evolution state not listed leaves the frog where it is.
		switch (EvolutionController.Instance.currentEvolutionState) {
			case Evolution.Baby:
				FrogIk.Instance.gameObject.transform.localPosition = new Vector3(0.0f, -0.42f, -7.4f);
				FrogIk.Instance.gameObject.transform.localEulerAngles = new Vector3(0.0f, 157f, 0.0f);
				break;
			case Evolution.Knirbs:
				FrogIk.Instance.gameObject.transform.localPosition = new Vector3(0.0f, -0.5f, -7.4f);
				FrogIk.Instance.gameObject.transform.localEulerAngles = new Vector3(0.0f, 157f, 0.0f);
				break;
			case Evolution.Adult:
				FrogIk.Instance.gameObject.transform.localPosition = new Vector3(-0.1f, -0.75f, -7.1f);
				FrogIk.Instance.gameObject.transform.localEulerAngles = new Vector3(0.0f, 157f, 0.0f);
				break;
		}
	}
	
	private void PlaceToyPreview()
	{
		// The hands prefab is the fallback when the current minigame has no case below.
		GameObject funPrefab = Resources.Load("Prefabs/FunPreview/Hands_Menue_Pref") as GameObject;
		// Destroys any leftover prop so repeated shots don't stack previews.
		if (actualFunPrefab) {
			Destroy(actualFunPrefab);
		}
		switch (MiniGameController.Instance.ActualMiniGame) {
			case MiniGame.ClapHands:
				funPrefab = Resources.Load("Prefabs/FunPreview/Hands_Menue_Pref") as GameObject;
				break;
			case MiniGame.Worm:
				funPrefab = Resources.Load("Prefabs/FunPreview/Worm_Menue_Pref") as GameObject;
				break;
			case MiniGame.Memory:
				funPrefab = Resources.Load("Prefabs/FunPreview/Memory_Menu_Pref") as GameObject;
				break;
			case MiniGame.SkateboardJump:
				funPrefab = Resources.Load("Prefabs/FunPreview/Skateboard_Menue_Pref") as GameObject;
				break;
			case MiniGame.JumpRope:
				funPrefab = Resources.Load("Prefabs/FunPreview/JumpRope_Menue_Pref") as GameObject;
				break;
			case MiniGame.Soccer:
				funPrefab = Resources.Load("Prefabs/FunPreview/Soccer_Menue_Pref") as GameObject;
				break;
			case MiniGame.RememberIt:
				funPrefab = Resources.Load("Prefabs/FunPreview/RememberIt_Menue_Pref") as GameObject;
				break;
			case MiniGame.FroggyJump:
				funPrefab = Resources.Load("Prefabs/FunPreview/Cloud_Menu_Pref") as GameObject;
				break;
		}
		// A minigame with no case keeps the prefab asset's own position and rotation.
		Vector3 setAtPosition = funPrefab.transform.position;
		Quaternion setWithRotation = funPrefab.transform.rotation;
		switch (MiniGameController.Instance.ActualMiniGame) {
			case MiniGame.ClapHands:
				setAtPosition = new Vector3(0.9f, -0.9f, -5.5f);
				break;
			case MiniGame.Worm:
				setAtPosition = new Vector3(1.1f, -1.4f, -5.5f);
				// The Quaternion is a struct, so setting eulerAngles changes only this local copy,
				// which is what gets passed to Instantiate.
				setWithRotation.eulerAngles = new Vector3(0.0f, -180.0f, -10.0f);
				break;
			case MiniGame.Memory:
				setAtPosition = new Vector3(0.6f, -3.0f, -0.5f);
				setWithRotation.eulerAngles = new Vector3(22.0f, -2.5f, 10.0f);
				break;
			case MiniGame.SkateboardJump:
				setAtPosition = new Vector3(1.0f, -0.9f, -6.0f);
				setWithRotation.eulerAngles = new Vector3(0.0f, -90.0f, 10.0f);
				break;
			case MiniGame.JumpRope:
				setAtPosition = new Vector3(0.9f, -0.6f, -6.0f);
				setWithRotation.eulerAngles = new Vector3(0.0f, 0.0f, 10.0f);
				break;
			case MiniGame.Soccer:
				setAtPosition = new Vector3(0.9f, -1.5f, -5.5f);
				setWithRotation.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
				break;
			case MiniGame.RememberIt:
				setAtPosition = new Vector3(2.26f, -0.53f, -1.23f);
				setWithRotation.eulerAngles = new Vector3(0, 13.7f, 0);
				break;
			case MiniGame.FroggyJump:
				setAtPosition = new Vector3(0.94f, -0.38f, -1.19f);
				setWithRotation.eulerAngles = new Vector3(0.77f, 180, -2.74f);
				break;
		}
		actualFunPrefab = Instantiate(funPrefab, setAtPosition, setWithRotation) as GameObject;
		Animator[] animators = actualFunPrefab.GetComponentsInChildren<Animator>();
		for (int i=0; i<animators.Length; i++) {
			// Each animator restarts its current layer 0 state at a per-minigame normalized time.
			// RememberIt, FroggyJump and any unlisted game use 0.
			int actualAnimationState = animators[i].GetCurrentAnimatorStateInfo(0).nameHash;
			float normalizedTime = 0;
			switch (MiniGameController.Instance.ActualMiniGame) {
				case MiniGame.ClapHands:
					normalizedTime = 0;
					break;
				case MiniGame.Worm:
					normalizedTime = 0.25f;
					break;
				case MiniGame.Memory:
					normalizedTime = 0.25f;
					break;
				case MiniGame.SkateboardJump:
					normalizedTime = 0.0f;
					break;
				case MiniGame.JumpRope:
					normalizedTime = 0.0f;
					break;
				case MiniGame.Soccer:
					normalizedTime = 0.0f;
					break;
			}
			animators[i].Play(actualAnimationState, 0, normalizedTime);
			// A speed of zero holds that frame, so the prop shows a still pose in the picture.
			animators[i].speed = 0.0f;
		}
	}
	
	private void ResetFrogPosition()
	{
		// Called last in TakeTheShot, after SetFrogPositionForCamera has stored these values.
		FrogIk.Instance.gameObject.transform.position = oldFrogPosition;
		FrogIk.Instance.gameObject.transform.rotation = oldFrogRotation;
		AnimationController.Instance.ResetAnimatorToPreStaticPoseState();
	}
}
