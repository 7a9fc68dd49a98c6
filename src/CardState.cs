/// <summary>
/// Card display states with the explicit values 0, 1 and 2.
/// </summary>
public enum CardState
{
	Select = 0,
	UnSelect = 1,
	Shaking = 2,
}
