/// <summary>
/// Card entry that combines its generic data with its current and next level data.
/// </summary>
public struct CardData{
	public CardGenericData genericData;
	public CardLevelData currentLevelData;
	public CardLevelData nextLevelData;
}
