/// <summary>
/// Shop item keys covering coin tiers, diamond tiers and supply sizes.
/// </summary>
public enum ShopItemKey
{
	Coin1,
	Coin2,
	Coin3,
	Diamond1,
	Diamond2,
	Diamond3,
	Diamond4,
	Diamond5,
	Diamond6,
	SupplySmall,
	SupplyMedium,
	SupplyLarge,
	SupplySuper,
}
