/// <summary>
/// Shop item quality tiers, numbered from zero: white, purple and orange.
/// </summary>
public enum ShopItemQuality
{
	White,
	Purple,
	Orange
}
