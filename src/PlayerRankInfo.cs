/// <summary>
/// Player ranking record holding the season, ladder final, ladder record and ladderTopRnak.
/// </summary>
public struct PlayerRankInfo
{
	public string season;
	public int ladderFinal;
	public int ladderRecord;
	public int ladderTopRnak;
}
