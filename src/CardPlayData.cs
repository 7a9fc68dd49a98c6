/*
 * Pairs a card's generic data with its per-level data list and its prefab.
 */
using System.Collections.Generic;
using AssemblyCSharp;
public struct CardPlayData{
	public CardGenericData genericData;
	public List<CardLevelData> levelDataList;
	public CardPrefab cardPrefab;
}
