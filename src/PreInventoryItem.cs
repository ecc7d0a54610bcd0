/*
 * Sets up one pre-inventory category button, either small with just an icon or wide with an icon
 * and a localized label. GUIController can enable or disable its collider through static events.
 * The handlers are attached on enable and removed on both disable and destroy.
 */
using UnityEngine;
using System.Collections;

public class PreInventoryItem : MonoBehaviour {
	public UISprite icon;
	public UILabel label;
	public UISprite background;
	
	private ItemCategory itemCategory;
	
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

	void OnEnable()
	{
		ConnectDelegates();
	}

	void OnDisable()
	{
		DisconnectDelegates();
	}

	void OnDestroy()
	{
		// Removing a handler that is already gone has no effect, so repeating it after OnDisable
		// changes nothing.
		DisconnectDelegates();
	}

	public void SetPreInventoryItem(ItemCategory category){
		itemCategory = category;
	
		// Categories not listed keep the prefab's sprite.
		switch(itemCategory){
		case ItemCategory.Minigame:
			icon.spriteName = "iconMinigames";
		break;
		case ItemCategory.Hat:
			icon.spriteName = "iconShopHats";
		break;
		case ItemCategory.Glasses:
			icon.spriteName = "iconShopGlasses";
		break;
		case ItemCategory.CustomizeSuits:
			icon.spriteName = "iconShopSuit";
		break;
		case ItemCategory.CustomizeColor:
			icon.spriteName = "iconShopColor";
		break;
		case ItemCategory.CustomizeEyeColor:
			icon.spriteName = "iconShopEyeColor";
		break;
		}
		
		icon.MakePixelPerfect();
	}
	
	public void SetPreInventoryBigItem(ItemCategory category){
		itemCategory = category;
		
		// Half the width from UIHelper minus 20. For example, a width of 1024 gives 492 for the
		// collider and background and 402 for the label.
		int bigSize = (int)(UIHelper.Instance.GetWidth()/2)-20;
		
		collider.GetComponent<BoxCollider>().size = new Vector3(bigSize, 100, 1);
		background.width = bigSize;
		label.width = bigSize-90;
		label.height = 32;
		
		switch(itemCategory){
		case ItemCategory.Minigame:
			icon.spriteName = "iconMinigames";
			label.text = Localization.Get("ItemCategory.Minigame");
		break;
		}
	}
	
	private void OnClick(){
		// Locks buttons for 0.5 seconds after a tap, then removes the finger hint if the tutorial
		// is running.
		GUIController.Instance.LockButtons(0.5f);
		
		if(FirstThreeMinutesController.Instance.IsInTutorial()){
			FingerAnimationController.Instance.RemoveFingerAnimation();
		}
	}
	
	System.Collections.IEnumerator ShowInventoryAfterInitialization()
	{
		yield return new WaitForSeconds(.1f);
	}
}
