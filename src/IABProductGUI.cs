/*
 * Fills one shop row from an IABItem. Only coin packs set the title, sprite, sale badge and price;
 * Unknown items are left untouched and other categories only log a warning.
 */
using UnityEngine;

public class IABProductGUI : MonoBehaviour {
	public string ProductID;
	
	public UILabel Title;
	public UILabel ItemPrice;
	public UISprite ItemSprite;
	public GameObject Sale;
	public UILabel SalePercentage;
	
	private Vector3 spriteSize;
	private IABController iabController;

	#region Unity Methods

	private void Awake() {
		// Needs an object with the IABController tag in the scene by Awake, since GetComponent is
		// called on the lookup result directly.
		iabController = GameObject.FindGameObjectWithTag(Enums.Gameobjects.IABController.ToString()).GetComponent<IABController>();
	}
	#endregion
	#region Public Methods

	/// <summary>
	/// Sets up an in app product item
	/// </summary>
	/// <param name="iabItem">In app item.</param>
	public void SetIABProduct(IABItem iabItem) {
		ProductID = iabItem.ProductID;

		switch (iabItem.IabCategory) {
		case Enums.IABCategory.Unknown:
			break;
		case Enums.IABCategory.Coinpack:
			Title.text = iabItem.Title;
			
			// The sprite is named after the product id.
			ItemSprite.spriteName = iabItem.ProductID;
			ItemSprite.MakePixelPerfect();
			
			string saleString = iabController.GetSale(iabItem.ProductID);
			
			// The badge is shown for any sale text other than "0" or empty, for example "20"
			// becomes "20%". It is never hidden here.
			if (saleString != "0" && saleString != string.Empty) {
				SalePercentage.text = saleString + "%";
				Sale.SetActive(true);
			}
			
			string currencyCode = iabItem.Currency;
			if (iabItem.Price > 0) {
				// Currency code follows the price with no space, for example 1.99 and "EUR" give
				// "1.99EUR".
				ItemPrice.text = PriceToString(iabItem.Price) + currencyCode;
			} else {
				ItemPrice.text = PriceToString(iabItem.Price) + currencyCode;
			}
			break;
		default:
			DebugController.LogWarning("ToDo: Implement " + iabItem.IabCategory + "!");
			break;
		}
	}
	
	private string PriceToString(float price) {
		// Always two decimals, using the current culture's decimal separator.
		string showPrice = string.Format("{0:0.00}", price);
		return showPrice;
	}
	
	
	#endregion
}
