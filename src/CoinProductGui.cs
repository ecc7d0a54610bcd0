/*
 * Binds one coin-pack slot to an IABItem. SetupCoinpack keeps the product and writes three labels:
 * the formatted price with its currency, the title, and the coin amount looked up by product ID.
 */
using UnityEngine;

public class CoinProductGui : MonoBehaviour {
	
	public UILabel LabelAmount;
	public UILabel LabelPrice;
	public UILabel LabelCoins;

	private IABItem inAppProduct;
	
	public IABItem InAppProduct
	{
		get
		{
			return inAppProduct;
		}
	}

	public void SetupCoinpack(IABItem product)
	{
		inAppProduct = product;
		
		string currency = InAppProduct.Currency;
		
		if(InAppProduct.Price > 0)
		{
			LabelPrice.text = Helpers.PriceToString(InAppProduct.Price) + currency;
		}
		else
		{
			LabelPrice.text = Helpers.PriceToString(InAppProduct.Price) + currency;
		}
		LabelCoins.text = InAppProduct.Title;
		
		LabelAmount.text = string.Empty + IABController.Instance.GetAmount(InAppProduct.ProductID);
	}
}
