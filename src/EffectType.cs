/// <summary>
/// Effect kinds numbered from zero, running from button to matching bell.
/// </summary>
public enum EffectType
{
	Button,
	Open_treasure,
	Game_end_reward,
	Card_level_up,
	Matching_bell
}
