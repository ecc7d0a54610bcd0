/// <summary>
/// Value type bundling one promoted app's title, links, description, reward and offer IDs;
/// assigning it copies every field, and a default instance has Source set to Applift, the member
/// with value 0.
/// </summary>
public struct AppOfTheDayData
{
	public enum AppOfTheDaySource
	{
		Applift,
		SponsorPay
	}

	public string Title;

	public string URL;

	public string IconURL;

	public AppOfTheDayData.AppOfTheDaySource Source;

	public string OfferID;

	public string AdvertID;

	public bool ShowReward;

	public int RewardType;

	public int RewardValue;

	public string Description;

	public int SponsorPayPayout;
}
