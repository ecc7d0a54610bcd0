/*
 * Renders a frame from a temporary screenshot camera into this panel's UITexture and can save or
 * share a PNG-encoded image on Android. On enable it loads the Camera_Screenshot prefab, places
 * and configures it, shows its render texture, waits two frames and destroys the camera. SaveImage
 * encodes once and then either writes the file and adds it to the gallery or opens the native
 * share intent, and always schedules texture cleanup.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class FirstThreeMinutesScreenshot : GUIPanelView
{
	private UITexture screenshotTexture;

	private Texture2D texture;

	private GameObject screenshotCameraGO;

	private ScreenshotCamera screenshotCameraContoller;

	private void OnEnable()
	{
		screenshotTexture = GetComponent<UITexture>();
		StartCoroutine(TakeScreenshotInTutorial());
	}

	private IEnumerator TakeScreenshotInTutorial()
	{
		GameObject screenshotCameraToLoad = Resources.Load("Prefabs/Camera_Screenshot") as GameObject;
		screenshotCameraGO = UnityEngine.Object.Instantiate(screenshotCameraToLoad, screenshotCameraToLoad.transform.position, Quaternion.identity) as GameObject;
		screenshotCameraGO.SetActive(true);
		screenshotCameraGO.transform.localPosition = new Vector3(0f, 1f, -7.4f);
		screenshotCameraGO.transform.localEulerAngles = new Vector3(12f, 0f, 0f);
		screenshotCameraContoller = screenshotCameraGO.GetComponent<ScreenshotCamera>();
		screenshotCameraContoller.AnchorTopRight.SetActive(true);
		// Hides the points display's parent and clears the description, so neither appears in the
		// tutorial shot.
		screenshotCameraContoller.Points.transform.parent.gameObject.SetActive(false);
		screenshotCameraContoller.Description.text = string.Empty;
		Camera component = screenshotCameraGO.GetComponent<Camera>();
		screenshotTexture = GetComponent<UITexture>();
		screenshotTexture.mainTexture = component.targetTexture;
		// Two end-of-frame waits give the camera time to render into its target texture before it
		// is destroyed.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		screenshotCameraGO.SetActive(false);
		UnityEngine.Object.Destroy(screenshotCameraGO);
	}

	public void SaveImage(Texture2D texture, bool share)
	{
		byte[] bytes = texture.EncodeToPNG();
		if (!share)
		{
			StartCoroutine(SaveImageAfterRestoreGUI(bytes));
		}
		else
		{
			StartCoroutine(ShareImageAfterRestoreGUI(bytes));
		}
		// Runs 1.5 s later whichever branch ran.
		Invoke("ClearScreenShotTexture", 1.5f);
	}

	private IEnumerator SaveImageAfterRestoreGUI(byte[] imageBytes)
	{
		// A zero-second wait defers the file work to a later frame.
		yield return new WaitForSeconds(0f);
		// The Unix timestamp keeps file names apart between shots taken in different seconds.
		string path = Path.Combine(Application.persistentDataPath, "ScreenShot_" + Helpers.UnixTimestampFromDateTime(DateTime.Now) + ".jpg");
		File.WriteAllBytes(path, imageBytes);
		EtceteraAndroid.saveImageToGallery(path, "HiFrog");
		MessageController.Instance.NewException(GameMessageType.SaveImageSucceeded);
	}

	private IEnumerator ShareImageAfterRestoreGUI(byte[] imageBytes)
	{
		yield return new WaitForSeconds(0f);
		string path = Path.Combine(Application.persistentDataPath, "ScreenShot_" + Helpers.UnixTimestampFromDateTime(DateTime.Now) + ".jpg");
		File.WriteAllBytes(path, imageBytes);
		EtceteraAndroid.shareImageWithNativeShareIntent(path, "Hi Frog!");
	}

	private void ClearScreenShotTexture()
	{
		// Destroys whatever the texture field holds and forces a garbage collection to release
		// memory.
		UnityEngine.Object.Destroy(texture);
		texture = null;
		GC.Collect();
	}
}
