/*
 * Shows a 3D preview of the minigame or toy selected in the inventory, with a padlock model over
 * it when the item is locked. Inventory selection events start the SetFunPrefab coroutine. It
 * loads the matching prefab from Resources by item ID, instantiates it, lifts it by an amount
 * derived from the screen's height-to-width ratio, and then turns the preview camera on.
 * DeleteFunPrefab undoes this: it turns the camera off and destroys both spawned objects. It runs
 * on disable, on HidePreview, when either inventory menu closes and when an item of any other
 * category is selected.
 */
using UnityEngine;
using System.Collections;

public class MiniGameInventoryPreview : MonoBehaviour {
	/// <summary>
	/// Set on every OnEnable, so it refers to the most recently enabled instance.
	/// </summary>
	public static MiniGameInventoryPreview Instance;
	public Camera MiniGamePreviewCamera;
	/// <summary>
	/// The spawned preview model, replaced on each full selection and destroyed by DeleteFunPrefab.
	/// </summary>
	private GameObject actualFunPrefab;
	
	private GameObject actualPadLockPrefab;
	
	/// <summary>
	/// Kept so ShowLastPreview can rebuild the preview after HidePreview has cleared it.
	/// </summary>
	private Item lastSelected;
	
	void OnEnable(){
		Instance = this;
		Inventory.OnItemSelected += OnItemSelected;
		MenuAnimationHandler.OnMenuClosed += OnMenuClosed;
	}
	
	void OnDisable(){
		Inventory.OnItemSelected -= OnItemSelected;
		MenuAnimationHandler.OnMenuClosed -= OnMenuClosed;
	
		DeleteFunPrefab();
	}
	
	public void HidePreview(){
		DeleteFunPrefab();
	}
	
	public void ShowLastPreview(){
		// Passes reInit false, so the prefab is loaded and instantiated again instead of only the
		// padlock being refreshed.
		OnItemSelected(lastSelected, false);
	}
	
	void OnMenuClosed (MenuAnimationHandler.MenuStates menuState)
	{
		if(menuState == MenuAnimationHandler.MenuStates.MinigameInventoryOpen
		|| menuState == MenuAnimationHandler.MenuStates.ToyInventoryOpen)
		{
			DeleteFunPrefab();
		}
	}
	
	/// <summary>
	/// A reInit of true keeps the existing model and only recreates the padlock. Minigame and Toy
	/// start the coroutine, and every other category clears the preview.
	/// </summary>
	void OnItemSelected(Item item, bool reInit = false){
		lastSelected = item;
		switch(item.Category){
		case ItemCategory.Minigame:
		case ItemCategory.Toy:
			StartCoroutine(SetFunPrefab(item, 0, reInit));
		break;
		default:
			DeleteFunPrefab();
		break;
		}
	}
		
	/// <summary>
	/// Even with delay 0, the body after the yield runs when the coroutine resumes, not inside the
	/// OnItemSelected call. When reInit is true, toyPreviewToLoad stays null and the old model is
	/// neither deleted nor moved.
	/// </summary>
	IEnumerator SetFunPrefab(Item item, float delay = 0, bool reInit = false){
		GameObject toyPreviewToLoad = null;
		yield return new WaitForSeconds(delay);
		if(!reInit){
			switch(item.Category){
			case ItemCategory.Minigame:
				switch(item.ID){
				case 18001:
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Hands_Menue_Pref") as GameObject;
				break;
				
				case 18002:
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Worm_Menue_Pref") as GameObject;
				break;
				
				case 18003:
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Memory_Menu_Pref") as GameObject;
				break;	
				
				case 18004://Skateboard
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Skateboard_Menue_Pref") as GameObject;
				break;
				
				case 18005:
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/JumpRope_Menue_Pref") as GameObject;
				break;	
				
				case 18006://Soccer
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Soccer_Menue_Pref") as GameObject;
				break;
				
				case 18007:
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/RememberIt_Menue_Pref") as GameObject;
				break;	
				
				case 18008://Cloud
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Cloud_Menu_Pref") as GameObject;
				break;	
				}
			break;
			
			case ItemCategory.Toy:
				switch(item.ID){
				case 19005://Ball 
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Ball_Menue_Pref") as GameObject;
				break;
				
				case 19002://Rattle
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Rattle_Menue_Pref") as GameObject;
				break;
				
				case 19001://Soother
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Pacifier_Menue_Pref") as GameObject;
				break;	
				
				case 19004://Blocks
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Bricks_Menue_Pref") as GameObject;
				break;
				
				case 19003://Teddy
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Teddy_Menue_Pref") as GameObject;
				break;	
				
				case 19006://Computer
					toyPreviewToLoad = Resources.Load("Prefabs/FunPreview/Computer_Menue_Pref") as GameObject;
				break;
				}
			break;
			}
			
			// Clears the previous model, padlock and camera before the new model is spawned, so
			// only one preview exists at a time.
			DeleteFunPrefab();
		}
		
		if(!reInit){
			// Spawned at the prefab's stored position lowered by 0.05, before the aspect-based
			// lift below is added.
			actualFunPrefab = Instantiate(toyPreviewToLoad,
											toyPreviewToLoad.transform.position + new Vector3(0, -0.05f, 0),
											toyPreviewToLoad.transform.rotation) as GameObject;
		}else{
			// On reInit the old padlock is destroyed here so the Locked check below decides afresh
			// whether one is spawned. An item that is no longer locked simply gets none.
			if(actualPadLockPrefab)	Destroy(actualPadLockPrefab);
		}
		
		// Minigame previews get 0.4 of the aspect-based lift, and toys get the full amount.
		float maxYFactor = item.Category == ItemCategory.Minigame ? 0.4f : 1f;
		if(item.Locked){
			GameObject actualPadLockToLoad = Resources.Load("Prefabs/FunPreview/Padlock_Pref") as GameObject;
				actualPadLockPrefab = Instantiate(actualPadLockToLoad,
                                                     actualPadLockToLoad.transform.position,
                                                     actualPadLockToLoad.transform.rotation) as GameObject;
			// The padlock is placed at world x 0 and z -0.3, whatever the prefab's stored
			// position. Its y is 0.05 plus the same lift that is applied to the model.
			actualPadLockPrefab.transform.position = new Vector3(0,
				0.05f + Helpers.FXLinear((float)Screen.height/Screen.width,
									1.3333f,
									1.7777f,
									0.2f,
									0.4f, true) * maxYFactor,
															-0.3f);
		}
		
		if(!reInit){
			actualFunPrefab.transform.position += new Vector3(0,
				Helpers.FXLinear((float)Screen.height/Screen.width,
									1.3333f,
									1.7777f,
									0.2f,
									0.4f, true) * maxYFactor,
																	0);
		}
			
		// The camera is enabled only after the model exists, and DeleteFunPrefab disables it
		// again.
		if(MiniGamePreviewCamera != null && MiniGamePreviewCamera.gameObject != null)
		{
			MiniGamePreviewCamera.gameObject.SetActive(true);	
		}
	}
	
	private void DeleteFunPrefab(){
		if(MiniGamePreviewCamera != null && MiniGamePreviewCamera.gameObject != null)
		{
			MiniGamePreviewCamera.gameObject.SetActive(false);	
		}
		
		if(actualFunPrefab)	Destroy(actualFunPrefab);
			
		if(actualPadLockPrefab)	Destroy(actualPadLockPrefab);
	}
	
}
