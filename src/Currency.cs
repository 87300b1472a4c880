/// <summary>
/// Two in-game currencies, Coin and Gem, each tagged with a two-letter code.
/// </summary>
public enum Currency
{
	[System.ComponentModel.Description("CN")]
	Coin,
	[System.ComponentModel.Description("GM")]
	Gem
}
