// The game's content of an in-app purchase (what the player gets), written for this project's scripts.
using System.Collections.Generic;

public class IabResult
{
	public string ProductId;
	public Enums.IABCategory IabCategory;
	public int Coins;
	public int Diamonds;
	public int Karma;
	public int PromoCoins;
	public int PromoDiamonds;
	public List<int> ItemIds = new List<int>();

	public IabResult()
	{
	}

	// A pack's amount is the leading number of its description, as IABController.GetAmount reads it.
	public IabResult(IABItem item)
	{
		ProductId = item.ProductID;
		IabCategory = item.IabCategory;
		ItemIds.AddRange(item.ItemIds);

		int amount = 0;
		if (!string.IsNullOrEmpty(item.Description))
			int.TryParse(item.Description.Split(' ')[0], out amount);

		switch (IabCategory)
		{
			case Enums.IABCategory.Coinpack:
				Coins = amount;
				break;
			case Enums.IABCategory.Diamondpack:
				Diamonds = amount;
				break;
			case Enums.IABCategory.Karmapack:
				Karma = amount;
				break;
		}
	}
}
