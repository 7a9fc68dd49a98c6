/// <summary>
/// Game modes numbered from 1, with Guide set explicitly to 5.
/// </summary>
public enum GameMode
{
	Ladder = 1,	
	Leisure,
	Friend,
	Explore,
	Guide = 5
}
