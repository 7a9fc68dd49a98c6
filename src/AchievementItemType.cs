/// <summary>
/// Achievement categories, with Unknown as -1 and the others numbered from 1.
/// </summary>
public enum AchievementItemType
{
	Unknown = -1,
	Level = 1,
	Ladder,
	Rank,
	GamesWin,
	BindingPhone,
	GamesTotal
}
