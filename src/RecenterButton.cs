/*
 * Centers a button's currency sprite, unlock sprite and label as one horizontal row, counting only
 * parts whose alpha is above zero.
 */
using UnityEngine;

public class RecenterButton : MonoBehaviour {

	public UISprite ButtonCurrencySprite;
	public UISprite ButtonUnlockSprite;
	public UILabel ButtonLabel;
	
	public float SpriteOffset = 10; 
	
	void OnEnable()
	{
		// Runs 0.02 s after each enable instead of during it.
		Invoke("RecenterButtonComponents", 0.02f);
	}
	
	private void RecenterButtonComponents()
	{
		float currencySpriteOffset = SpriteOffset; // 10 default
		float unlockSpriteOffset = 5;
		
		// Total row width is the currency width plus SpriteOffset, plus 5 for the unlock sprite,
		// plus the label width.
		float contactWidth = 0;
		
		if(ButtonCurrencySprite && ButtonCurrencySprite.alpha > 0)
		{
			contactWidth += ButtonCurrencySprite.width;
			contactWidth += currencySpriteOffset;
		}	
		
		if(ButtonUnlockSprite && ButtonUnlockSprite.alpha > 0)
		{
			contactWidth += unlockSpriteOffset;
		}
		
		if(ButtonLabel && ButtonLabel.alpha > 0)
		{
			contactWidth += ButtonLabel.width;
		}	
		
		// Each visible part is placed from the left edge at -contactWidth/2. Example: currency 30,
		// offset 10, label 60 and no unlock give a total of 100, so the sprite sits at -50 and the
		// label at -50 + 30 + 10 = -10.
		if(ButtonCurrencySprite && ButtonCurrencySprite.alpha > 0)
		{
			ButtonCurrencySprite.transform.localPosition = new Vector3(-contactWidth/2, 
			ButtonCurrencySprite.transform.localPosition.y, ButtonCurrencySprite.transform.localPosition.z);	
		}
		
		if(ButtonUnlockSprite && ButtonUnlockSprite.alpha > 0)
		{
			ButtonUnlockSprite.transform.localPosition = new Vector3(-contactWidth/2 + ButtonCurrencySprite.width, 
			ButtonUnlockSprite.transform.localPosition.y, ButtonUnlockSprite.transform.localPosition.z);	
		}
		
		if(ButtonLabel && ButtonLabel.alpha > 0)
		{
			if(ButtonCurrencySprite && ButtonCurrencySprite.alpha > 0)
			{
				if(ButtonUnlockSprite && ButtonUnlockSprite.alpha > 0)
				{
					ButtonLabel.transform.localPosition = new Vector3(-contactWidth/2 + ButtonCurrencySprite.width + currencySpriteOffset + unlockSpriteOffset, 
					ButtonLabel.transform.localPosition.y, ButtonLabel.transform.localPosition.z);
				}
				else
				{
					ButtonLabel.transform.localPosition = new Vector3(-contactWidth/2 + ButtonCurrencySprite.width + currencySpriteOffset, 
					ButtonLabel.transform.localPosition.y, ButtonLabel.transform.localPosition.z);
				}
			}
			else
			{
				ButtonLabel.transform.localPosition = new Vector3(-contactWidth/2, 
				ButtonLabel.transform.localPosition.y, ButtonLabel.transform.localPosition.z);
			}
		}
	}
}
