/// <summary>
/// Grade level entry holding the level, win count, unlock cost and levelDis text.
/// </summary>
public struct GrdLvStrut
{
	public int level;
	public int winTimes;
	public int unLockCost;
	public string levelDis;
}
