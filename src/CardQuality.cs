/// <summary>
/// Card rarity levels: Common is 1, Rare is 2 and Epic is 3.
/// </summary>
public enum CardQuality{
	Common = 1,
	Rare = 2,
	Epic = 3
}
