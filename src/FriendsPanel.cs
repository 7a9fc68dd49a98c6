/*
 * Keeps one FriendsItem row per entry in the FriendsManager list and animates the rows into a
 * vertical stack. OnUpdateFriendsList adds or destroys rows to match the list length, sorts the
 * data, re-initialises the rows in order and resizes the content rect. Update then eases each row
 * toward its slot every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsPanel : MonoBehaviour
{
    public float itemHeight = 70;

    public float moveSpeed = 10;

    private List<FriendsItem> itemList;

    void Awake()
    {
        itemList = new List<FriendsItem>();
    }

    void Update()
    {
        int temp = 0;
        foreach (FriendsItem item in itemList)
        {
            // Row i aims at y = itemHeight * (-0.5 - i), the centre of its slot: with height 70,
            // row 0 goes to -35 and row 1 to -105. Lerp with deltaTime * moveSpeed (about 0.16 at
            // 60 fps and speed 10) closes that share of the gap each frame, and x is pinned to 0.
            item.transform.localPosition = new Vector2(0, Mathf.Lerp(item.transform.localPosition.y, (itemHeight) * (-0.5f - temp), Time.deltaTime * moveSpeed));
            temp++;
        }
    }

    public void OnUpdateFriendsList(bool init = false)
    {

        List<FriendData> friendList = FriendsManager.defaultManager.GetFriendsData().friendList;

        int itemCount = friendList.Count;

        List<FriendsItem> tempList = new List<FriendsItem>();
        // Extra rows are removed from the end, so no row stays tied to a particular friend; each
        // surviving row is re-initialised below.
        for (int i = itemCount; i < itemList.Count; i++)
        {//当好友列表减少时
            tempList.Add(itemList[i]);
        }
        foreach (FriendsItem item in tempList)
        {
            itemList.Remove(item);
            GameObject.Destroy(item.gameObject);
        }

        GameObject prefab = UIResourceManager.GetInstance().GetFriendsListItemPrefab();
        for (int i = itemList.Count; i < itemCount; i++)
        {//当好友列表数量增加时
            GameObject go = GameObject.Instantiate(prefab);
            go.transform.SetParent(this.transform, false);
            itemList.Add(go.transform.GetComponent<FriendsItem>());
        }

        // Sorts the list obtained from the manager in place: requests before friends, then online
        // before offline, then ascending id.
        friendList.Sort((f1, f2) =>
        {
            if (f1.friend == false && f2.friend == true)
            {
                return -1;
            }
            else if (f1.friend == true && f2.friend == false)
            {
                return 1;
            }
            else if (f1.state == FriendState.Online && f2.state == FriendState.Offline)
            {
                return -1;
            }
            else if (f1.state == FriendState.Offline && f2.state == FriendState.Online)
            {
                return 1;
            }
            else
            {
                return f1.id.CompareTo(f2.id);
            }
        });

        for (int i = 0; i < itemCount; i++)
        {
            itemList[i].Init(friendList[i]);
        }

        // Applies the same order to the rows' own data, which matches the order they were just
        // initialised in, so a row's index in itemList is its on-screen slot.
        itemList.Sort((f1, f2) =>
        {
            if (f1.FriendData.friend == false && f2.FriendData.friend == true)
            {
                return -1;
            }
            else if (f1.FriendData.friend == true && f2.FriendData.friend == false)
            {
                return 1;
            }
            else if (f1.FriendData.state == FriendState.Online && f2.FriendData.state == FriendState.Offline)
            {
                return -1;
            }
            else if (f1.FriendData.state == FriendState.Offline && f2.FriendData.state == FriendState.Online)
            {
                return 1;
            }
            else
            {
                return f1.FriendData.id.CompareTo(f2.FriendData.id);
            }
        });

        // The height is the rows' total or the parent's height, whichever is larger; e.g. 3 rows
        // of 70 make 210, so a parent 400 high keeps the content at 400.
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(transform.GetComponent<RectTransform>().sizeDelta.x, Mathf.Max(itemHeight * itemList.Count, GameUtility.GetRectTransformSize(transform.parent).y));
        if (init)
        {
            // On an initial call, the panel is moved to ten screen heights below its parent's
            // origin.
            transform.localPosition = new Vector3(0, Screen.height * -10);//还原初始位置的设定方式
        }
    }
}
