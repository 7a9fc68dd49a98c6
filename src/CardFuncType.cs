/// <summary>
/// Card function kinds: Unknown is -1, then Soldier, Magic, Building and All from 1.
/// </summary>
public enum CardFuncType{
	Unknown = -1,
	Soldier = 1,
	Magic,
	Building,
	All
}
