/*
 * Makes an inventory slot's sprite draggable and drives the mouth-open, refuse and sponge
 * reactions and the tutorial finger hints around each press. Register reads the slot's Item from
 * the container's InventoryItem and subscribes to the parent UICenterOnChild, whose callback keeps
 * the collider enabled only on the centered slot. When a drag starts, OnDragDropStart calls
 * StartDrag for the mouth or refuse animation. On release, OnPress calls DropItem to hand the item
 * to Player and then chooses a tutorial hint. Unless cloneOnDrag is set, OnDragDropRelease snaps
 * the sprite back to the parent captured in Awake.
 */
using UnityEngine;

public class MyDragDropItem : UIDragDropItem 
{
	public GameObject Container;
	
	/// <summary>
	/// Slot parent captured in Awake. OnDragDropRelease re-parents the sprite here and zeroes its
	/// local position, so a drop anywhere returns it to its slot.
	/// </summary>
	private Transform ContainerOffset;
	private UICenterOnChild CenterOnChild;
	private InventoryItem inventoryItem;
	private Item dragItem;
	/// <summary>
	/// Counts releases since CheckDragDrop last loaded the sponge prefab. The sponge branch of
	/// OnPress shows the wash hint only when this exceeds one, so the first release after a load
	/// never shows it from there.
	/// </summary>
	private int triedOutSpongeThisManyTimes;
	private GameObject spongePrefab;
	
	/// <summary>
	/// Sponge instance created on a press. While it exists, later presses create no other.
	/// </summary>
	private GameObject sponge;
	
	public UICenterOnChild.OnCenterCallback OnCenter;
	
	private void Awake()
	{
		inventoryItem = Container.GetComponent<InventoryItem>();
		ContainerOffset = transform.parent;
	}
	
	private void OnDestroy()
	{
		if(CenterOnChild != null)
			CenterOnChild.onCenter -= OnCenterCallback;
	}
	
	/// <summary>
	/// OnPress and CheckDragDrop dereference dragItem, so this must run before the item is pressed.
	/// The null test keeps the onCenter handler from being added twice on repeated calls.
	/// </summary>
	public void Register()
	{
		SetDragItem(inventoryItem.GetInventoryItem());
		
		if(CenterOnChild == null)
		{
			CenterOnChild = NGUITools.FindInParents<UICenterOnChild>(gameObject);
			CenterOnChild.onCenter += OnCenterCallback;
		}
	}
	
	/// <summary>
	/// Runs for every centering. It scales this sprite's parent to 0.8. The centered slot is
	/// re-evaluated through CheckDragDrop, and every other slot loses its collider. A null child
	/// changes nothing.
	/// </summary>
	void OnCenterCallback (GameObject child) 
    {
		if(child != null)
		{
			transform.parent.localScale = new Vector3(0.8f, 0.8f, 1);
			
			if(Container.gameObject == child)
				CheckDragDrop();
			else
				collider.enabled = false;
		}
	}
	
	private void SetDragItem(Item item)
	{
		dragItem = item;
		CheckDragDrop();
	}
	
	/// <summary>
	/// The lock test sets the default state, then the category switch overrides it. Upgrade and
	/// customization items are never draggable. Sponge keeps the lock result and also loads its
	/// prefab. Any other category matches the lock again. Example: an unlocked FunUpgrade ends with
	/// its collider disabled.
	/// </summary>
	private void CheckDragDrop()
	{
		if(dragItem.Locked)
		{
			ActivatedDragDrop(false);
		}
		else
		{
			ActivatedDragDrop(true);
		}
			
		switch(dragItem.Category)
		{
			case ItemCategory.Sponge:
				// The path is built from the item ID. If no such prefab exists, Resources.Load
				// returns null and spongePrefab stays null.
				spongePrefab = Resources.Load("Prefabs/SpongeItems/Sponge_" + dragItem.ID) as GameObject;
			
				triedOutSpongeThisManyTimes = 0;
				break;
			case ItemCategory.FunUpgrade:
				ActivatedDragDrop(false);
				break;
			case ItemCategory.HungerUpgrade:
				ActivatedDragDrop(false);
				break;
			case ItemCategory.HygieneUpgrade:
				ActivatedDragDrop(false);
				break;
			case ItemCategory.LittleEnvCustomization:
			case ItemCategory.MiddleEnvCustomization:
			case ItemCategory.BigEnvCustomization:
			case ItemCategory.ShelterCustomization:
			case ItemCategory.EventMiddleEnvCustomization:
			case ItemCategory.EventBigEnvCustomization:
				ActivatedDragDrop(false);
				break;
			default:
				ActivatedDragDrop(!dragItem.Locked);
				break;
		}
	}
	
	public void ActivatedDragDrop(bool enable)
	{
		if(collider != null)
			collider.enabled = enable;
	}
	
	/// <summary>
	/// A drag triggers a reaction only in the four listed inventory menu states. Food with Amount
	/// above zero opens the mouth, and zero or less plays the refuse animation. A potion opens it
	/// only if PotionItem is set. Medicine opens it only when it matches the current illness,
	/// otherwise the refuse animation plays.
	/// </summary>
	private void StartDrag()
	{
		if (dragItem == null) return;
    	
		if(MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.FoodInventoryOpen 
		||MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.HygieneMedicineInventoryOpen 
		|| MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.HygienePotionInventoryOpen
		|| MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.MinigameInventoryOpen)
		{
			switch(dragItem.Category)
			{
				case ItemCategory.Food:
					if(dragItem.Amount > 0)
					{
						AnimationController.Instance.OpenMouth(Enums.OpenMouthReason.Food);
					}
					else
					{
						AnimationController.Instance.PlayRefuseAnimation(true, dragItem.Amount, false);
					}
					break;
				case ItemCategory.Potion:
					if(dragItem.PotionItem != null)
					{
						AnimationController.Instance.OpenMouth(Enums.OpenMouthReason.Potion);
					}
					break;
				case ItemCategory.Medicine:
					if(dragItem.MedicineItem != null)
					{
						if(dragItem.MedicineItem.Medicine == IllnessController.Instance.GetIllness())
						{
							AnimationController.Instance.OpenMouth(Enums.OpenMouthReason.Medicine);
						}
						else
						{
							AnimationController.Instance.PlayRefuseAnimation(true, dragItem.Amount, true);
						}
					}
					break;		
			}	
		}
	}
		
	protected override void OnPress (bool isDown)
	{
		base.OnPress(isDown);
		bool ColliderEnabled = false;
		 
		// Release branch: the item is dropped first and the collider state is read afterwards, so
		// ColliderEnabled reflects the slot after the drop and gates every tutorial hint below.
		if(!isDown) 
		{
			DropItem();
		
			if(collider)
				ColliderEnabled = collider.enabled;
						
			FrogIk.Instance.Animator.SetBool(AnimatorParams.DoRefuseHash, false);
			
			if(dragItem.Category == ItemCategory.Sponge)
			{
				triedOutSpongeThisManyTimes++;
				
				GetComponent<UISprite>().alpha = 1;
				
				// Below full hygiene, the wash hint returns outside the tutorial from the second
				// release on. At 100 the sponge slot is switched off and ColliderEnabled is
				// cleared, so no tutorial hint follows.
				if(NeedController.Instance.GetHygienePercentage() < 100)
				{
					if(!FirstThreeMinutesController.Instance.IsInTutorial() && triedOutSpongeThisManyTimes > 1)	
					{
						ShowWashAnimationAgain();
					}
				}
				else
				{
					if(collider)
					{
						ColliderEnabled = false;
						collider.enabled = false;
					}
				}
			}
			
			// TUTORIAL ---------------------------------------------
			if(FirstThreeMinutesController.Instance.CurrentCheckPoint == 2 && ColliderEnabled && NeedController.Instance.GetHungerPercentage() < 0.01f)
			{
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(gameObject, false, true, false, false);
			}
			
			if(FirstThreeMinutesController.Instance.CurrentCheckPoint == 3 && ColliderEnabled)
			{
				ShowWashAnimationAgain();
			}
			
			if(FirstThreeMinutesController.Instance.CurrentCheckPoint == 4 && ColliderEnabled && !AnimationController.Instance.IsPlayingMinigames)
			{
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.UseButton, false, false, false, false);
			}
			
			if(FirstThreeMinutesController.Instance.CurrentCheckPoint == 7 && ColliderEnabled && !GUIController.Instance.IsAnyPanelOpen()
			&& MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.FrogCustomizationInventoryOpen)
			{
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.BuyButton, false, false, false, false);
			}
		}		
		else 
		{
			// Press branch: the sponge is instantiated only if none exists, and the slot sprite is
			// hidden with alpha 0 until the release sets alpha back to 1.
			if(dragItem.Category == ItemCategory.Sponge && sponge == null)
			{
				sponge = Instantiate(spongePrefab) as GameObject;
				GetComponent<UISprite>().alpha = 0;
			}
			
			FingerAnimationController.Instance.RemoveFingerAnimation();
		}
	}
	
	private void ShowWashAnimationAgain()
	{
		FingerAnimationController.Instance.StartFingerAnimationAtGameObject(gameObject, false, true, false, true);
	}
		
	private void DropItem()
	{
		if(FirstThreeMinutesController.Instance.IsInTutorial())
		{
			FingerAnimationController.Instance.RemoveFingerAnimation();
			
			if(FirstThreeMinutesController.Instance.CurrentCheckPoint == 3)
			{
				FingerAnimationController.Instance.StopWashAnimation();
			}
		}
		
		Player.Instance.DropItem(dragItem, false);
	}
	
	/// <summary>
	/// StartDrag runs before the drag setup. The setup disables only the first present of button,
	/// collider or 2D collider, remembers the old parent, moves the sprite under UIDragDropRoot
	/// when one exists, and forces z to 0.
	/// </summary>
	protected override void OnDragDropStart ()
	{
		StartDrag();
		
		if (mDragScrollView != null) mDragScrollView.enabled = false;

		// Disable the collider so that it doesn't intercept events
		if (mButton != null)
		{
			mButton.isEnabled = false;
		}
		else if (mCollider != null)
		{
			mCollider.enabled = false;
		}
		else if (mCollider2D != null)
		{
			mCollider2D.enabled = false; 
		}

		// Re-parent the item
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);

		if (UIDragDropRoot.root != null)
			mTrans.parent = UIDragDropRoot.root;

		// Make sure the dragged object is not clipped
		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;

		// Disable the spring position component
		TweenPosition tp = GetComponent<TweenPosition>();
		if (tp != null) tp.enabled = false;
		SpringPosition sp = GetComponent<SpringPosition>();
		if (sp != null) sp.enabled = false;

		// Notify the widgets that the parent has changed
		NGUITools.MarkParentAsChanged(gameObject);
	}

	protected override void OnDragDropRelease (GameObject surface)
	{
		// Re-enables the same kind of component that the drag start disabled, checked in the same
		// order.
		if (!cloneOnDrag)
		{
			// Re-enable the collider
			if (mButton != null)
			{
				mButton.isEnabled = true;
			}
			else if (mCollider != null)
			{
				mCollider.enabled = true;
			}
			else if (mCollider2D != null)
			{
				mCollider2D.enabled = true;
			}

			if (mDragScrollView != null) StartCoroutine(EnableDragScrollView());

			#region NEW CODE
			base.transform.parent = ContainerOffset;
			base.transform.localPosition = Vector3.zero;
			
			NGUITools.MarkParentAsChanged(this.gameObject);
			OnDragDropEnd();
			#endregion
		}
		else NGUITools.Destroy(gameObject);
	}

	protected override void OnDragDropMove (Vector2 delta)
	{
		// The delta is scaled by the slot parent's y scale. With the 0.8 scale from
		// OnCenterCallback, a delta of (10, 5) moves the sprite by (8, 4).
		mTrans.localPosition += (Vector3)delta * mParent.localScale.y;
	}
}
