// The game's in-app product entry (IABController's inspector lists and store info), written for this project's scripts.
using System;
using System.Collections.Generic;

[Serializable]
public class IABItem
{
	public string ProductID;
	public Enums.IABCategory IabCategory;
	public string Title;
	// Leads with the pack's amount, e.g. "500 Coins"; IABController.GetAmount and IabResult read that number.
	public string Description;
	public float Price;
	public string Type;
	public string Currency;
	public string PackageIconName;
	public int Bonus;
	public int Position;
	public Enums.IabItemTag Tag;
	public GameEventType PromotionEvent;
	// Coin packs are bought with gems at this price.
	public int GemPrice;
	public bool CenterSprite;
	public bool AdFree;
	// A special pack's items (Items.xml ids), which the purchase gives; IabResult reads them.
	public List<int> ItemIds = new List<int>();
}
