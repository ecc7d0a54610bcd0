/*
 * Captures in-game photos into render textures and later saves or shares the visible screen as a
 * PNG image. TakeAScreenShot and RefreshScreenShot start coroutines that redirect a camera into a
 * texture, hide the GUI, wait two end-of-frame points so the textures get rendered, then undo the
 * changes. The resulting textures live in one Screenshot object that callers read through
 * GetScreenShotReference. SaveImageToDisk and ShareImage read the finished frame from the screen,
 * write it to persistent storage and hand the path to the Android gallery or share sheet. In both
 * cases ClearScreenShotTexture is invoked 1.5 s later to release the textures.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScreenshotTaker : MonoBehaviour
{
	public delegate void ScreenshotTaken();

	public enum ScreenshotType
	{
		FinalPhoto = 0,
		InitialPhoto = 1
	}

	/// <summary>
	/// Assigned in Awake, so the most recently awakened instance replaces any earlier one.
	/// </summary>
	public static ScreenshotTaker Instance;

	public GameObject ScreenshotCameraGO;

	public bool DebugOutput;

	/// <summary>
	/// The one capture record for this component; the coroutines overwrite its texture fields in
	/// place, so anyone holding the reference from GetScreenShotReference sees the new textures.
	/// </summary>
	private Screenshot screenshot = new Screenshot();

	/// <summary>
	/// Raised after the two end-of-frame waits in TakeTheShot, once the capture cameras have
	/// rendered and before they are restored or destroyed.
	/// </summary>
	public static event ScreenshotTaker.ScreenshotTaken OnScreenshotTaken;

	private void Awake()
	{
		Instance = this;
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
		ClearScreenShotTexture();
	}

	/// <summary>
	/// Destroys whichever of the three textures are set and nulls all three fields, then unloads
	/// unused assets and forces a garbage collection. It also runs by name through Invoke after a
	/// save or share, so renaming it breaks those delayed calls.
	/// </summary>
	public void ClearScreenShotTexture()
	{
		if (screenshot == null)
		{
			return;
		}
		if (screenshot.TextureRefreshedScreenShot != null)
		{
			UnityEngine.Object.DestroyImmediate(screenshot.TextureRefreshedScreenShot);
			UnityEngine.Object.Destroy(screenshot.TextureRefreshedScreenShot);
		}
		if (screenshot.TextureInitalScreenShot != null)
		{
			UnityEngine.Object.DestroyImmediate(screenshot.TextureInitalScreenShot);
			UnityEngine.Object.Destroy(screenshot.TextureInitalScreenShot);
		}
		if (screenshot.TextureGUI != null)
		{
			UnityEngine.Object.DestroyImmediate(screenshot.TextureGUI);
			UnityEngine.Object.Destroy(screenshot.TextureGUI);
		}
		screenshot.TextureRefreshedScreenShot = null;
		screenshot.TextureInitalScreenShot = null;
		screenshot.TextureGUI = null;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Returns at once; the capture finishes frames later in the coroutine, and disabling this
	/// object stops it partway.
	/// </summary>
	public void TakeAScreenShot(ScreenshotType screenshotType, bool hideFrog = false, string nameOverride = null)
	{
		StartCoroutine(TakeTheShot(screenshotType, hideFrog, nameOverride));
	}

	private IEnumerator TakeTheShot(ScreenshotType screenshotType, bool hideFrog = false, string nameOverride = null)
	{
		GameObject guiCameraGo = null;
		// FinalPhoto: a new screen-sized texture with a 16-bit depth buffer is cleared and made
		// the target of the object tagged GUI Camera, so that camera draws into it rather than the
		// screen. The same texture is kept as TextureGUI.
		if (screenshotType == ScreenshotType.FinalPhoto)
		{
			guiCameraGo = GameObject.FindGameObjectWithTag("GUI Camera");
			RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.RGB565);
			rt.wrapMode = TextureWrapMode.Clamp;
			rt.filterMode = FilterMode.Bilinear;
			rt.hideFlags = HideFlags.DontSave;
			rt.isPowerOfTwo = false;
			rt.Create();
			RenderTexture.active = rt;
			GL.Clear(true, true, new Color(255f, 0f, 0f, 0f));
			RenderTexture.active = null;
			guiCameraGo.camera.targetTexture = rt;
			screenshot.TextureGUI = guiCameraGo.camera.targetTexture;
		}
		else
		{
			// InitialPhoto: a screenshot camera prefab is spawned at the main camera's pose with
			// its three anchors hidden and blur enabled only during the tutorial. Its existing
			// target texture becomes TextureInitalScreenShot.
			GameObject screenshotCameraToLoad = Resources.Load("Prefabs/Camera_Screenshot") as GameObject;
			ScreenshotCameraGO = UnityEngine.Object.Instantiate(screenshotCameraToLoad, Camera.main.transform.position, Camera.main.transform.rotation) as GameObject;
			ScreenshotCameraGO.SetActive(true);
			ScreenshotCamera screenshotCameraContoller = ScreenshotCameraGO.GetComponent<ScreenshotCamera>();
			screenshotCameraContoller.AnchorBottom.SetActive(false);
			screenshotCameraContoller.AnchorTopRight.SetActive(false);
			screenshotCameraContoller.AnchorTopLeft.SetActive(false);
			screenshotCameraContoller.BlurMobile.enabled = FirstThreeMinutesController.Instance.IsInTutorial();
			Camera screenshotCamera = ScreenshotCameraGO.camera;
			screenshot.TextureInitalScreenShot = screenshotCamera.targetTexture;
		}
		// The GUI and bubble are hidden before the waits, so the frames rendered during them leave
		// the GUI out.
		GUIController.Instance.HideCompleteGuiForScreenShot();
		BubbleFeedbackAnimationController.Instance.HideBubble();
		if (!string.IsNullOrEmpty(nameOverride) && (bool)PhotoPoseGui.Instance)
		{
			PhotoPoseGui.Instance.SetNamePanel(nameOverride);
		}
		// Clears the Frog and Clothes layer bits from the background camera's culling mask; for
		// layer 8 that clears bit 256. The same bits are set again after the waits.
		if (hideFrog)
		{
			Camera bgCam = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;
			bgCam.cullingMask &= ~(1 << LayerMask.NameToLayer("Frog"));
			bgCam.cullingMask &= ~(1 << LayerMask.NameToLayer("Clothes"));
		}
		// Two end-of-frame waits give the capture cameras at least one full rendered frame with
		// the GUI hidden before anything is restored.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (DebugOutput)
		{
			DebugController.Log("Take screenshot now...");
		}
		SoundController.Instance.PlayOneShot("Sounds/GUI/CameraSound_Var1", SoundController.SoundLayer.GUI);
		if (ScreenshotTaker.OnScreenshotTaken != null)
		{
			ScreenshotTaker.OnScreenshotTaken();
		}
		if (hideFrog)
		{
			Camera bgCam2 = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;
			bgCam2.cullingMask |= 1 << LayerMask.NameToLayer("Frog");
			bgCam2.cullingMask |= 1 << LayerMask.NameToLayer("Clothes");
		}
		// The spawned camera is removed only after its frame was rendered. In the FinalPhoto case
		// the GUI camera goes back to drawing on screen, while its texture stays referenced by
		// TextureGUI.
		if (screenshotType == ScreenshotType.InitialPhoto)
		{
			ScreenshotCameraGO.SetActive(false);
			UnityEngine.Object.Destroy(ScreenshotCameraGO);
		}
		else
		{
			guiCameraGo.camera.targetTexture = null;
		}
		switch (screenshotType)
		{
		case ScreenshotType.InitialPhoto:
			GUIController.Instance.OpenScreenshotComposingPanel(false);
			break;
		case ScreenshotType.FinalPhoto:
			GUIController.Instance.OpenScreenshotSharePanel();
			break;
		default:
			Debug.LogError("Unknown screenshotTyp '" + screenshotType + "'!");
			break;
		}
		// Runs for both photo types, after the next panel has been opened.
		TaskQuestController.Instance.CheckTask(TaskType.Special, 5);
	}

	public void RefreshScreenShot()
	{
		StartCoroutine(DoRefreshScreenShot());
	}

	private IEnumerator DoRefreshScreenShot()
	{
		// Spawns the same screenshot camera as the InitialPhoto path to re-render the scene into a
		// fresh texture.
		GameObject screenshotCameraToLoad = Resources.Load("Prefabs/Camera_Screenshot") as GameObject;
		ScreenshotCameraGO = UnityEngine.Object.Instantiate(screenshotCameraToLoad, Camera.main.transform.position, Camera.main.transform.rotation) as GameObject;
		ScreenshotCameraGO.SetActive(true);
		ScreenshotCamera screenshotCameraContoller = ScreenshotCameraGO.GetComponent<ScreenshotCamera>();
		screenshotCameraContoller.AnchorBottom.SetActive(false);
		screenshotCameraContoller.AnchorTopRight.SetActive(false);
		screenshotCameraContoller.AnchorTopLeft.SetActive(false);
		screenshotCameraContoller.BlurMobile.enabled = FirstThreeMinutesController.Instance.IsInTutorial();
		Camera screenshotCamera = ScreenshotCameraGO.camera;
		// The previous refreshed texture is destroyed before its reference is replaced by the new
		// camera's target.
		UnityEngine.Object.DestroyImmediate(screenshot.TextureRefreshedScreenShot);
		screenshot.TextureRefreshedScreenShot = screenshotCamera.targetTexture;
		// The two waits let the camera render into its target before it is deactivated and
		// destroyed.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		ScreenshotCameraGO.SetActive(false);
		UnityEngine.Object.Destroy(ScreenshotCameraGO);
	}

	public Screenshot GetScreenShotReference()
	{
		return screenshot;
	}

	/// <summary>
	/// Reads the full screen from the active render target into a new RGB24 texture and returns it
	/// PNG-encoded. It must run after rendering, so every caller first yields WaitForEndOfFrame.
	/// </summary>
	private static byte[] GetPixelsFromScreen()
	{
		Texture2D textureFromScreenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		textureFromScreenshot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		textureFromScreenshot.Apply();
		return textureFromScreenshot.EncodeToPNG();
	}

	public void SaveImageToDisk()
	{
		if (screenshot != null)
		{
			// The save coroutine and the 1.5 s clear timer run independently of each other.
			StartCoroutine(SaveImageToDiskEnumerator());
			Invoke("ClearScreenShotTexture", 1.5f);
		}
	}

	private IEnumerator SaveImageToDiskEnumerator()
	{
		yield return new WaitForEndOfFrame();
		byte[] imageBytes = GetPixelsFromScreen();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.5f);
		// The file name comes from the current Unix timestamp under the persistent data path. The
		// success message appears only if the write and the gallery call return without throwing.
		string path = System.IO.Path.Combine(Application.persistentDataPath, "ScreenShot_" + Helpers.UnixTimestampFromDateTime(DateTime.Now));
		System.IO.File.WriteAllBytes(path, imageBytes);
		EtceteraAndroid.saveImageToGallery(path, "HiFrog");
		MessageController.Instance.NewException(GameMessageType.SaveImageSucceeded);
	}

	/// <summary>
	/// Follows the same capture and write steps as saving, but passes the path and message to the
	/// native Android share intent.
	/// </summary>
	private IEnumerator ShareImageAfterRestoreGUI(string message)
	{
		yield return new WaitForEndOfFrame();
		byte[] imageBytes = GetPixelsFromScreen();
		yield return new WaitForEndOfFrame();
		DebugController.Log("Sharing image with native dialog!");
		yield return new WaitForSeconds(0f);
		string path = System.IO.Path.Combine(Application.persistentDataPath, "ScreenShot_" + Helpers.UnixTimestampFromDateTime(DateTime.Now) + ".jpg");
		System.IO.File.WriteAllBytes(path, imageBytes);
		EtceteraAndroid.shareImageWithNativeShareIntent(path, message);
	}

	public void ShareImage(string message)
	{
		if (screenshot != null)
		{
			StartCoroutine(ShareImageAfterRestoreGUI(message));
			Invoke("ClearScreenShotTexture", 1.5f);
		}
		else
		{
			DebugController.Log("ShareImage() - screenshot is null!");
		}
	}

	private void SubscribeToDiffusionDelegates()
	{
		DebugController.Log("ScreenshotTaker - SubscribeToDiffusionDelegates");
		Diffusion.OnShareCompleted += OnCompleted;
		Diffusion.OnShareCancelled += OnCancelled;
	}

	private void UnSubscribeFromDiffusionDelegates()
	{
		DebugController.Log("ScreenshotTaker - UnsubscribeFromDelegates");
		Diffusion.OnShareCompleted -= OnCompleted;
		Diffusion.OnShareCancelled -= OnCancelled;
	}

	/// <summary>
	/// Save-to-camera-roll results get their own message. Both handlers are then removed, so one
	/// subscription reports a single outcome.
	/// </summary>
	private void OnCompleted(DiffusionPlatform platform)
	{
		DebugController.Log("ScreenshotTaker - OnCompleted(" + platform + ")");
		if (platform == DiffusionPlatform.SaveToCameraRoll)
		{
			MessageController.Instance.NewException(GameMessageType.SaveImageSucceeded);
		}
		else
		{
			MessageController.Instance.NewException(GameMessageType.ImageSharedSuccessful);
		}
		UnSubscribeFromDiffusionDelegates();
	}

	/// <summary>
	/// A cancelled share is reported as a failed save, and the handlers are removed as on
	/// completion.
	/// </summary>
	private void OnCancelled()
	{
		DebugController.Log("ScreenshotTaker - OnCancelled()");
		MessageController.Instance.NewException(GameMessageType.SaveImageFailed);
		UnSubscribeFromDiffusionDelegates();
	}
}
