/// <summary>
/// Per-source coin totals held as floats; Clear resets every source to zero.
/// </summary>
public class CoinGain
{
	public float Minigame;

	public float Interaction;

	public float Achievement;

	public float InAppPurchase;

	public float DailyTask;

	public float SponsorPay;

	public void Clear()
	{
		Minigame = 0f;
		Interaction = 0f;
		Achievement = 0f;
		InAppPurchase = 0f;
		DailyTask = 0f;
		SponsorPay = 0f;
	}
}
