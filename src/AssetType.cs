/// <summary>
/// Asset kinds used for prices, numbered from 1: Coin, Diamond, Unknown and RMB.
/// </summary>
public enum AssetType
{
	Coin = 1,
	Diamond,
	Unknown,
	RMB
}
