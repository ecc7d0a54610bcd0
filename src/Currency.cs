/// <summary>
/// Two currencies, Coins = 0 and Karma = 1.
/// </summary>
public enum Currency
{
	Coins,
	Karma
}
