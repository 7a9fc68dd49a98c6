/// <summary>
/// Team side: left is 0 and right is 1.
/// </summary>
public enum JalnoBexTeamType
{
	eJalnoBexTeamType_Left = 0,
	eJalnoBexTeamType_Right = 1
}
