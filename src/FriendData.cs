/// <summary>
/// Friend entry holding a friend flag, id, name, presence state and grdlv value.
/// </summary>
public struct FriendData
{
	public bool friend;
	public int id;
	public string name;
	public FriendState state;
	public int grdlv;
}
