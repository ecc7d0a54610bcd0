/*
 * Rebuilds the row of category buttons shown before an inventory opens, according to the chosen
 * menu category. InitPreInventory clears the UITable's children and adds one child per category
 * from either the normal or the big prefab. It then asks the table to reposition them. A static
 * Instance is set in Awake.
 */
using UnityEngine;

public class PreInventory : MonoBehaviour {
	public static PreInventory Instance;
	
	public GameObject PreInventoryPrefab;
	public GameObject PreInventoryBigPrefab;
	
	public UITable PreInventoryItems;
	
	public Transform BigBackground;
	
	void Awake(){
		Instance = this;
	}

	public void InitPreInventory(Enums.MenuCategory menuCategory){
		// Destroy takes effect at the end of the frame, so old children are detached from the table
		// before the new ones are added.
		CleanPreInventory();
		
		// Fun and TutorialMinigame both give the single big minigame entry, and FrogCustomization
		// gives five small entries. Any other value leaves the table empty.
		switch(menuCategory){
		case Enums.MenuCategory.Fun:
			CreatePreInventoryItem(ItemCategory.Minigame);
		break;
		case Enums.MenuCategory.FrogCustomization:
			CreatePreInventoryItem(ItemCategory.Hat);
			CreatePreInventoryItem(ItemCategory.Glasses);
			CreatePreInventoryItem(ItemCategory.CustomizeSuits);
			CreatePreInventoryItem(ItemCategory.CustomizeColor);
			CreatePreInventoryItem(ItemCategory.CustomizeEyeColor);
		break;
		case Enums.MenuCategory.TutorialMinigame:
			CreatePreInventoryItem(ItemCategory.Minigame);
			
			break;
		case Enums.MenuCategory.TutorialCustomization:
			CreatePreInventoryItem(ItemCategory.CustomizeSuits);
			
			break;
		}
	
		// Makes the UITable lay out the children just added.
		PreInventoryItems.repositionNow = true;
	}
	
	private void CreatePreInventoryItem(ItemCategory itemCategory){

		GameObject preInventoryItem;
		
		if(itemCategory == ItemCategory.Minigame){
			preInventoryItem = NGUITools.AddChild(PreInventoryItems.gameObject, PreInventoryBigPrefab);
			PreInventoryItem preInventoryItemScript = preInventoryItem.GetComponent<PreInventoryItem>();
			
			preInventoryItemScript.SetPreInventoryBigItem(itemCategory);
			// The table's x padding becomes 5 once a big item is added and is not reset here for
			// later small items.
			PreInventoryItems.padding.x = 5;
			
		}else{
			preInventoryItem = NGUITools.AddChild(PreInventoryItems.gameObject, PreInventoryPrefab);
			PreInventoryItem preInventoryItemScript = preInventoryItem.GetComponent<PreInventoryItem>();
			
			preInventoryItemScript.SetPreInventoryItem(itemCategory);
		}
		
	}
	
	private void CleanPreInventory(){
		// Walks from the last child down, so detaching child i never shifts the indices still to
		// be visited.
		for(int i = PreInventoryItems.transform.childCount - 1; i >= 0; i--){
			Transform child = PreInventoryItems.transform.GetChild(i);
			child.parent = null;
			Destroy(child.gameObject);
		}
	}
	
}
