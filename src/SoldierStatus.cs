/// <summary>
/// Soldier behaviour states, numbered from zero: Move, Attack, Aidl and SetUp.
/// </summary>
public enum SoldierStatus {
	Move,
	Attack,
	Aidl,
	SetUp
}
