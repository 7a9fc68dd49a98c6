/// <summary>
/// Friend presence: offline is 0, online is 1 and in game is 2.
/// </summary>
public enum FriendState{
	Offline = 0,
	Online,
	Ingame
}
