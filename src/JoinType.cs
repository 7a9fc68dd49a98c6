/// <summary>
/// Internal kinds of room creation or join operations.
/// </summary>
internal enum JoinType
{
	CreateRoom,
	JoinRoom,
	JoinRandomRoom,
	JoinOrCreateRoom
}
