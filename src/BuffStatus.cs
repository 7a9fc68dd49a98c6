/// <summary>
/// Buff codes: three effects at 1 to 3, and the rest numbered onward from 101.
/// </summary>
public enum BuffStatus
{
	ReduceSpeed = 1,	
	Poisoning,	
	Bloodthirsty,
	UnReduceSpeed = 101,
	UnPoisoning,
	UnBloodthirsty,
	Blind,
	UnBlind,
	Frozen,
	UnFrozen,
	Shield,
	UnShield
}
