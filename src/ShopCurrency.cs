/// <summary>
/// A currency the shops price in, and the amount of it the player holds (from the player's stat of
/// StatsType).
/// </summary>
public class ShopCurrency
{
	public GSFOID CurrencyId;
	public GSFOID StatsType;
	public string Name = string.Empty;
	public long Amount;
}
