/*
 * Serializable rank data that holds the list of season entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct RankData
{
	public List<RankSeasonData> seasonDataList;
}
