/// <summary>
/// Buff kinds numbered from zero, with no separate removal variants.
/// </summary>
public enum BuffType
{
	ReduceSpeed,
	Poisoning,
	Bloodthirsty,
	Blind,
	Frozen,
	Shield
}
