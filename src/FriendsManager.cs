/*
 * Keeps a single in-memory friends list built from server responses. GetFriends calls HttpHelper;
 * on code 500, LoadFriendsData rebuilds the list from two JSON strings, with fls as confirmed
 * friends and sls as pending requests, then raises event_friendslist_update. The caller's callback
 * runs afterwards whatever the code. The counting and lookup methods only read that list, so they
 * reflect the last successful fetch.
 */
using LitJson;
using BrareRa;

public class FriendsManager 
{
	private FriendsManager(){ }
	public static readonly FriendsManager defaultManager = new FriendsManager();

	private FriendsData data = new FriendsData();


	private void LoadFriendsData(string key1, string key2)
	{
		// Clearing first makes each fetch replace the list rather than append to it.
		data.friendList.Clear();
		if (key1 != string.Empty) {
			JsonData data_list = JsonMapper.ToObject (key1);

			for (int j = 0; j < data_list.Count; j++) {
				FriendData _data = new FriendData ();
				_data.friend = true;
				// Each row is a positional array of id, name, state code and grade level, and the
				// state integer is cast straight into FriendState.
				_data.id = (int)data_list [j] [0];
				_data.name = (string)data_list [j] [1];
				_data.state = (FriendState)(int)data_list [j] [2];
				_data.grdlv = (int)data_list [j] [3];
				this.data.friendList.Add (_data);
			}
		}
		if (key2 != string.Empty) {
			JsonData data_list = JsonMapper.ToObject (key2);			
			for (int j = 0; j < data_list.Count; j++) {
				FriendData _data = new FriendData ();
				_data.friend = false;
				_data.id = (int)data_list [j] [0];
				_data.name = (string)data_list [j] [1];
				_data.state = (FriendState)(int)data_list [j] [2];
				_data.grdlv = (int)data_list [j] [3];
				this.data.friendList.Add (_data);
			}
		}
		EventDispatcher.GetInstance ().MainEventManager.TriggerEvent ("event_friendslist_update");
				
	}

	public void GetFriends(ResponseCallback callback, bool shieldEnable = true)
	{
		HttpHelper.GetFriends(
			(ResponseData r_data) =>
			{
				if (r_data.code == 500) {
					//获取成功
					LoadFriendsData(
						(string)r_data.data ["fls"],
						(string)r_data.data ["sls"]
					);
				}
				callback(r_data);
			}, shieldEnable
		);
		
	}

	public void LookingForFriend(string name, ResponseCallback callback)
	{
		HttpHelper.LookingForFriend (name, 
			(ResponseData r_data) =>
			{
				callback(r_data);
			}
			);
	}

	public FriendsData GetFriendsData()
	{
		return data;
	}

	public int GetFriendsTotalNum()
	{
		// Requests share the list with friends, so subtracting them leaves the confirmed count;
		// e.g. 7 entries with 2 requests gives 5.
		return data.friendList.Count - GetFriendsRequestNum ();
	}

	public int GetFriendsOnlineNum()
	{
		int result = 0;
		foreach(FriendData _data in data.friendList)
		{
			if (_data.friend == true && _data.state == FriendState.Online)
				result++;
		}
		return result;
	}

	public int GetFriendsRequestNum()
	{
		int result = 0;
		foreach(FriendData _data in data.friendList)
		{
			if (_data.friend == false )
				result++;
		}
		return result;
	}

	public bool GetIsFriend(int id)
	{
		// This matches any entry, whether request or friend, because the friend flag is not
		// checked.
		foreach (FriendData _data in data.friendList) {
			if (_data.id == id )
				return true;
		}
		return false;
	}
		


	public bool GetIsFriend(string name)
	{
		foreach (FriendData _data in data.friendList) {
			if (_data.name == name )
				return true;
		}
		return false;
	}









}
