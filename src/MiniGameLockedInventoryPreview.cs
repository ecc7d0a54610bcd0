/*
 * Animates two screenshot cards in and out beside the inventory while a locked minigame is
 * selected. A selection event picks one of two sets of tweens: immediate ones when a different
 * item was picked, slower delayed ones when the same item was picked again. Closing the minigame
 * inventory sends the cards away. Each show or hide first stops running iTween animations on the
 * four objects and cancels the opposite pending Invoke, so a late show cannot undo a hide or the
 * reverse. Cards are activated with textures loaded from Resources for the current item and
 * switched off by a delayed DeactivateScreenshots once they have flown out.
 */
using UnityEngine;

public class MiniGameLockedInventoryPreview : MonoBehaviour {
	public GameObject LeftScreenshot;
	public GameObject RightScreenshot;
	public UITexture LeftScreenshotTexture;
	public UITexture LeftScreenshotBorder;
	public UITexture RightScreenshotTexture;
	public UITexture RightScreenshotBorder;
	
	/// <summary>
	/// The last item seen by OnItemSelected. Its ID tells a new selection from a repeated one, and
	/// ActivateScreenshots uses it to build texture paths.
	/// </summary>
	private Item currentItem;
	
	void OnEnable()
	{
		Inventory.OnItemSelected += OnItemSelected;
		MenuAnimationHandler.OnMenuClosed += OnMenuClosed;
	}

	void OnMenuClosed (MenuAnimationHandler.MenuStates menuState)
	{
		if(menuState == MenuAnimationHandler.MenuStates.MinigameInventoryOpen)
		{
			// Deactivation waits 3.7 seconds so the fly-out tweens started just below can play out
			// on active objects.
			Invoke("DeactivateScreenshots", 3.7f);
			
			HideScreenshotsWithoutDelay();
		}
	}
	
	void OnDisable()
	{
		Inventory.OnItemSelected -= OnItemSelected;
		MenuAnimationHandler.OnMenuClosed -= OnMenuClosed;
	}
	
	private void OnItemSelected(Item item, bool reInit = false)
	{
		// A null currentItem counts as a new selection, so the first event always takes this
		// branch.
		if(currentItem == null || currentItem.ID != item.ID)
		{
			HideScreenshotsWithoutDelay();
			
			currentItem = item;

			if(item.Category == ItemCategory.Minigame && item.Locked)
			{
				// The 0.8 second wait lets the hide tweens started above run before the cards
				// return. HideScreenshotsWithoutDelay cancels this if another item is picked
				// before then.
				Invoke("ShowScreenshotsWithoutDelay", 0.8f);
			}
		}
		else
		{	
			// Reselecting the same item uses the slower variants, whose tweens begin after 1 and
			// 1.5 seconds.
			if(item.Category == ItemCategory.Minigame && item.Locked)
			{
				ShowScreenshots();
			}
			else
			{
				HideScreenshots();
			}
		}
	}
	
	/// <summary>
	/// Moves the left card to local x -114, tilted 27 degrees, and the right card to x 94, tilted
	/// -13, starting 0.25 seconds after the left. Both fade to full alpha.
	/// </summary>
	private void ShowScreenshotsWithoutDelay()
	{
		ActivateScreenshots();
		
		// Cancels a deactivation still pending from an earlier hide, which would otherwise switch
		// the cards off while they are showing.
		CancelInvoke("DeactivateScreenshots");
		
		// Stopping the current tweens keeps an unfinished fade or move from competing with the new
		// ones.
		iTween.Stop(LeftScreenshotTexture.gameObject);
		iTween.Stop(RightScreenshotTexture.gameObject);
		
		iTween.Stop(LeftScreenshot.gameObject);
		iTween.Stop(RightScreenshot.gameObject);

		iTween.MoveTo(LeftScreenshot.gameObject, iTween.Hash("delay", 0f, "x", -114, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.5f));
		iTween.MoveTo(RightScreenshot.gameObject, iTween.Hash("delay", 0.25f, "x", 94, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.5f));
		
		iTween.RotateTo(LeftScreenshot.gameObject, iTween.Hash("delay", 0f, "z", 27, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.5f));
		iTween.RotateTo(RightScreenshot.gameObject, iTween.Hash("delay", 0.25f, "z", -13, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.5f));
		
		// The fade starts at the texture's current alpha, so an interrupted hide turns smoothly
		// into a show. The onupdate names must match the FadeInOut methods, because iTween finds
		// them by string on this object.
		iTween.ValueTo(LeftScreenshotTexture.gameObject, iTween.Hash("delay", 0f, "from", LeftScreenshotTexture.alpha, "to", 1f, "time", 0.35f, "easetype", iTween.EaseType.spring, "onupdate", "FadeInOutLeftScreenShot", "onupdatetarget", gameObject));
		iTween.ValueTo(RightScreenshotTexture.gameObject, iTween.Hash("delay", 0.25f, "from", RightScreenshotTexture.alpha, "to", 1f, "time", 0.35f, "easetype", iTween.EaseType.spring, "onupdate", "FadeInOutRightScreenShot", "onupdatetarget", gameObject));
	}
	
	private void ShowScreenshots()
	{
		ActivateScreenshots();
		
		CancelInvoke("DeactivateScreenshots");
		
		iTween.Stop(LeftScreenshotTexture.gameObject);
		iTween.Stop(RightScreenshotTexture.gameObject);
		
		iTween.Stop(LeftScreenshot.gameObject);
		iTween.Stop(RightScreenshot.gameObject);

		iTween.MoveTo(LeftScreenshot.gameObject, iTween.Hash("delay", 1f, "x", -114, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.75f));
		iTween.MoveTo(RightScreenshot.gameObject, iTween.Hash("delay", 1.5f, "x", 94, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.75f));
		
		iTween.RotateTo(LeftScreenshot.gameObject, iTween.Hash("delay", 1f, "z", 27, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.5f));
		iTween.RotateTo(RightScreenshot.gameObject, iTween.Hash("delay", 1.5f, "z", -13, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.5f));
		
		iTween.ValueTo(LeftScreenshotTexture.gameObject, iTween.Hash("delay", 1f, "from", LeftScreenshotTexture.alpha, "to", 1f, "time", 0.35f, "easetype", iTween.EaseType.spring, "onupdate", "FadeInOutLeftScreenShot", "onupdatetarget", gameObject));
		iTween.ValueTo(RightScreenshotTexture.gameObject, iTween.Hash("delay", 1.5f, "from", RightScreenshotTexture.alpha, "to", 1f, "time", 0.35f, "easetype", iTween.EaseType.spring, "onupdate", "FadeInOutRightScreenShot", "onupdatetarget", gameObject));
	}
	
	/// <summary>
	/// Sends the cards to local x -500 and 500, spinning them to 100 and -100 degrees, and fades
	/// them to 0. It schedules no deactivation, so callers that need one invoke it themselves.
	/// </summary>
	private void HideScreenshotsWithoutDelay()
	{
		CancelInvoke("ShowScreenshotsWithoutDelay");
		
		iTween.Stop(LeftScreenshotTexture.gameObject);
		iTween.Stop(RightScreenshotTexture.gameObject);
		
		iTween.Stop(LeftScreenshot.gameObject);
		iTween.Stop(RightScreenshot.gameObject);

		iTween.MoveTo(LeftScreenshot.gameObject, iTween.Hash("delay", 0f, "x", -500, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.75f));
		iTween.MoveTo(RightScreenshot.gameObject, iTween.Hash("delay", 0.2f, "x", 500, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.75f));
		
		iTween.RotateTo(LeftScreenshot.gameObject, iTween.Hash("delay", 0.4f, "z", 100, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.35f));
		iTween.RotateTo(RightScreenshot.gameObject, iTween.Hash("delay", 0.6f, "z", -100, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.15f));
		
		iTween.ValueTo(LeftScreenshotTexture.gameObject, iTween.Hash("delay", 0f, "from", LeftScreenshotTexture.alpha, "to", 0f, "time", 0.5f, "easetype", iTween.EaseType.spring, "onupdate", "FadeInOutLeftScreenShot", "onupdatetarget", gameObject));
		iTween.ValueTo(RightScreenshotTexture.gameObject, iTween.Hash("delay", 0.2f, "from", RightScreenshotTexture.alpha, "to", 0f, "time", 0.5f, "easetype", iTween.EaseType.spring, "onupdate", "FadeInOutRightScreenShot", "onupdatetarget", gameObject));
	}
	
	private void HideScreenshots()
	{
		CancelInvoke("ShowScreenshotsWithoutDelay");
		
		// Same 3.7 second deactivation as on menu close. A show before then cancels it.
		Invoke("DeactivateScreenshots", 3.7f);
		
		iTween.Stop(LeftScreenshotTexture.gameObject);
		iTween.Stop(RightScreenshotTexture.gameObject);
		
		iTween.Stop(LeftScreenshot.gameObject);
		iTween.Stop(RightScreenshot.gameObject);

		iTween.MoveTo(LeftScreenshot.gameObject, iTween.Hash("delay", 1f, "x", -500, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.75f));
		iTween.MoveTo(RightScreenshot.gameObject, iTween.Hash("delay", 1.5f, "x", 500, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.75f));
		
		iTween.RotateTo(LeftScreenshot.gameObject, iTween.Hash("delay", 1.2f, "z", 100, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.5f));
		iTween.RotateTo(RightScreenshot.gameObject, iTween.Hash("delay", 1.7f, "z", -100, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.5f));

		iTween.ValueTo(LeftScreenshotTexture.gameObject, iTween.Hash("delay", 1f, "from", LeftScreenshotTexture.alpha, "to", 0f, "time", 0.75f, "easetype", iTween.EaseType.spring, "onupdate", "FadeInOutLeftScreenShot", "onupdatetarget", gameObject));
		iTween.ValueTo(RightScreenshotTexture.gameObject, iTween.Hash("delay", 1.5f, "from", RightScreenshotTexture.alpha, "to", 0f, "time", 0.75f, "easetype", iTween.EaseType.spring, "onupdate", "FadeInOutRightScreenShot", "onupdatetarget", gameObject));
	}
	
	/// <summary>
	/// The border alpha follows the screenshot alpha so both fade together.
	/// </summary>
	private void FadeInOutLeftScreenShot(float value)
	{
		LeftScreenshotTexture.alpha = value;
		LeftScreenshotBorder.alpha = value;
	}

	private void FadeInOutRightScreenShot(float value)
	{
		RightScreenshotTexture.alpha = value;
		RightScreenshotBorder.alpha = value;
	}
	
	private void ActivateScreenshots()
	{
		// Texture paths are the item ID plus a suffix. For example, ID 18003 loads
		// Textures/18003_1 and Textures/18003_2.
		LeftScreenshotTexture.mainTexture = Resources.Load("Textures/" + currentItem.ID + "_1") as Texture;
		RightScreenshotTexture.mainTexture = Resources.Load("Textures/" + currentItem.ID + "_2") as Texture;
		
		// Activated before the show tweens start, so the tweens run on active objects.
		LeftScreenshot.SetActive(true);
		RightScreenshot.SetActive(true);
	}
	
	private void DeactivateScreenshots()
	{
		LeftScreenshot.SetActive(false);
		RightScreenshot.SetActive(false);
	}
}
