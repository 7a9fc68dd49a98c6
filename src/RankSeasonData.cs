/*
 * Serializable season entry holding its number, name and list of rank rows.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct RankSeasonData
{
	public int num;
	public string name;
	public List<RankItemData> itemDataList;
}
