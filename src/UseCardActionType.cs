/// <summary>
/// Card action kinds: Attack is 1 and Defend is 2.
/// </summary>
public enum UseCardActionType{
	Attack = 1,
	Defend = 2
}
