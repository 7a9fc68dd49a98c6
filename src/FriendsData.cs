/*
 * Defines the friend online states and the list container that FriendsManager fills with both
 * friends and requests.
 */
using System.Collections.Generic;

public enum FriendState
{
    Offline = 1,
    Online = 2,
    Match = 3
};

public class FriendsData
{
    public List<FriendData> friendList;

    public FriendsData()
    {
        friendList = new List<FriendData>();
    }
}
