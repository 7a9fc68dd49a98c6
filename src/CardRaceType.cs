/// <summary>
/// Unknown is -1; All is 4 and follows the three races; Market comes last.
/// </summary>
public enum CardRaceType
{
	Unknown = -1,
	Science = 1,
	Fear = 2,
	Nature = 3,
	All = 4,
	Market = 5
}
