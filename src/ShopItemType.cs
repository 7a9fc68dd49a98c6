/// <summary>
/// Shop item categories numbered from zero, running from All to None.
/// </summary>
public enum ShopItemType{
	All,
	Coin,
	Diamond ,
	Supply ,
	Card,
	Unknown,
	None
}
