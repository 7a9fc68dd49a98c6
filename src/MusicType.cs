/// <summary>
/// Music and sound tracks, running from UI at 0 to base_boom at 8.
/// </summary>
public enum MusicType
{
	UI = 0,
	Game,
	Matching,
	Victory_bg,
	Victory_fireworks,
	Defeat_bg,
	Defeat_fireworks,
	base_crazing,
	base_boom
}
