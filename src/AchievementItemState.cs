/// <summary>
/// Progress states of an achievement item, ordered as OnGoing, Complete and Done.
/// </summary>
public enum AchievementItemState
{
	OnGoing,
	Complete,
	Done
}
