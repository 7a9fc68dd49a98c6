/*
 * Serializable rank row holding the rank, player id and name.
 */
using System;

[Serializable]
public struct RankItemData
{
	public int rank;
	public int id;
	public string name;
}
