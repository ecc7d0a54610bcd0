using UnityEngine;

public class AppRatingGUI : GUIPanelView
{
 	public UISprite StarSelect1Sprite;
	public UISprite StarSelect2Sprite;
	public UISprite StarSelect3Sprite;
	public UISprite StarSelect4Sprite;
	public UISprite StarSelect5Sprite;

	public UITexture FrogSprite;
	public Texture HappyFrog;
	public Texture SadFrog;
	
	public GameObject OkButton;
	
	private int currentRating;
	
	private void OnEnable()
	{
		UIHelper.Instance.SetTransparencyAndColliderForWidget(OkButton, 0.5f, true);
	}
	
	#region Close/Open
	
	private void CloseView(bool showGUI)
	{
		GUIController.Instance.CloseFullScreenPanel(gameObject, showGUI, false, false, true);
	}
	
	#endregion
	
	#region Actions
	
	public void ActionClose()
	{
		AskForReviewController.Instance.StoreCurrentAppVersionNumber();
		
		CloseView(true);
	}
	
	public void ActionGoToMarket()
	{
		if (currentRating == 5)
		{
			#if UNITY_ANDROID
				EtceteraAndroid.openReviewPageInPlayStore(false);
			#endif

			#if UNITY_IPHONE
	    		AppleHelpers.OpenFeedbackPage();
			#endif
		}

		ActionClose();
	}
	
	public void EnableButton()
	{
		UIHelper.Instance.SetTransparencyAndColliderForWidget(OkButton, 1f, true);
	}
	
	public void ActionRate1Star()
	{
		SetStars(1);
	}
	
	public void ActionRate2Star()
	{
		SetStars(2);
	}
	
	public void ActionRate3Star()
	{
		SetStars(3);
	}
	
	public void ActionRate4Star()
	{
		SetStars(4);
	}
	
	public void ActionRate5Star()
	{
		SetStars(5);
	}
	
	private void SetStars(int count)
	{
		currentRating = count;
		
		StarSelect1Sprite.spriteName = "iconGameStarGold_Empty";
		StarSelect2Sprite.spriteName = "iconGameStarGold_Empty";
		StarSelect3Sprite.spriteName = "iconGameStarGold_Empty";
		StarSelect4Sprite.spriteName = "iconGameStarGold_Empty";
		StarSelect5Sprite.spriteName = "iconGameStarGold_Empty";
		
		if (count > 0)
		    StarSelect1Sprite.spriteName = "iconGameStarGold_Filled";
		if (count > 1)
		    StarSelect2Sprite.spriteName = "iconGameStarGold_Filled";
		if (count > 2)
		    StarSelect3Sprite.spriteName = "iconGameStarGold_Filled";
		if (count > 3)
		    StarSelect4Sprite.spriteName = "iconGameStarGold_Filled";
		if (count > 4)
		    StarSelect5Sprite.spriteName = "iconGameStarGold_Filled";
		
		if (count < 3)
		{
			FrogSprite.mainTexture = SadFrog;
		}
		else
		{
			FrogSprite.mainTexture = HappyFrog;
		}
		
		EnableButton();
	}
	
	#endregion
}
