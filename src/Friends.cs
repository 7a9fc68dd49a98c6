/*
 * Friends list window that shows the online and total friend counts, a no-friends tip and the
 * player's friend limit, and opens the add-friend window when there is room. While the window is
 * enabled, it listens for the friends-list update event and asks FriendsManager to fetch the list
 * again every updateTime seconds. The fetch callback is empty, so the labels change only when that
 * event fires or when OnWindowEnable runs Init. OnEnable and OnDisable add and remove the listener
 * and the repeating call together, so re-enabling does not stack them.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

public class Friends : UIBaseWindow
{
	private GameObject closeBtnGo;
	private GameObject friendsAddBtnGo;
	private Text friendsListText;
	private Text nofriendTipText;
	private Text friendsLimitText;
	
	private FriendsPanel friendsPanelSpt;
	
    /// <summary>
    /// Seconds before the first refetch and between later refetches; it is public, so it can be set
    /// per instance.
    /// </summary>
    public float updateTime = 5.0f;
	private void Awake ()
	{
		closeBtnGo = GameUtility.FindDeepChild (gameObject, "Button-Close").gameObject;
		friendsAddBtnGo = GameUtility.FindDeepChild (gameObject, "Button-FriendsAdd").gameObject;
		
		EventTriggerListener.OnClickAdd (closeBtnGo, OnCloseClick);
		EventTriggerListener.OnClickAdd (friendsAddBtnGo, OnFriendsAddClick);
		
		friendsListText = GameUtility.FindDeepChild<Text> (gameObject, "Text-FriendsList");
		nofriendTipText = GameUtility.FindDeepChild<Text> (gameObject, "Text-NoFriendTip");
		friendsLimitText = GameUtility.FindDeepChild<Text> (gameObject, "Text-FriendsLimit");
		
		friendsPanelSpt = GameUtility.FindDeepChild<FriendsPanel> (gameObject, "FriendsPanel");
	}

	private void OnEnable ()
	{
		RegisterEvent ();
		// InvokeRepeating finds the method by its string name, so renaming LoadFriendsListData
		// stops the polling without any compile error.
		InvokeRepeating ("LoadFriendsListData", updateTime, updateTime);
	}

	private void OnDisable ()
	{
		UnRegisterEvent ();
		CancelInvoke ();
	}
	
	private void Init ()
	{
		UpdateFriendsList (true);
	}
	
	private void LoadFriendsListData ()
	{
		FriendsManager.defaultManager.GetFriends (delegate(ResponseData r_data) {
		}, false);
	}
	
	/// <summary>
	/// init is passed on to FriendsPanel: true when the window is enabled, false on update events.
	/// With 3 of 10 friends online the count label reads (3/10), and the no-friends tip shows only
	/// when the total is 0.
	/// </summary>
	private void UpdateFriendsList (bool init)
	{
		friendsPanelSpt.OnUpdateFriendsList (init);
		int num = FriendsManager.defaultManager.GetFriendsTotalNum ();
		int onlineNum = FriendsManager.defaultManager.GetFriendsOnlineNum ();
		int friendsLimitNum = GamePlayData.GetInstance ().GetPlayerFriendsLimit ();
		friendsListText.text = "(" + onlineNum + "/" + num + ")";
		nofriendTipText.gameObject.SetActive (num == 0);
		
		friendsLimitText.text = "好友上限：" + friendsLimitNum ;
	}
	
	private void OnCloseClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
		UIMainController.GetInstance ().Pop ();
	}
	
	private void OnFriendsAddClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
		int num = FriendsManager.defaultManager.GetFriendsTotalNum ();
		int friendsLimitNum = GamePlayData.GetInstance ().GetPlayerFriendsLimit ();
		// At or above the limit (for example 20 friends with a limit of 20), a Tip window is
		// pushed instead of the add window. The Tip component is looked up after Push, so that
		// window must exist once it has been pushed.
		if (num >= friendsLimitNum) {
			UIMainController.GetInstance ().Push (global ::UIType.Tip);
			UIWindowManager.GetInstance ().GetWindow (global ::UIType.Tip).GetComponent<Tip> ().Init ("您的好友位已满！", null);
			return;
		}
		 
		UIMainController.GetInstance ().Push (global ::UIType.FriendsAdd);
	}

	private void OnFriendAddClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
	}
	
	public override void OnWindowEnable ()
	{
		Init ();
	}
	
	public override void OnWindowDisable ()
	{
		
	}
	
	public override void OnWindowEnter ()
	{
		
	}

	public override void OnWindowExit ()
	{
		
	}
	
	public void RegisterEvent ()
	{
		EventDispatcher.GetInstance ().MainEventManager.AddEventListener ("event_friendslist_update", OnFriendsListUpdate);
	}
	
	public void UnRegisterEvent ()
	{
		EventDispatcher.GetInstance ().MainEventManager.RemoveEventListener ("event_friendslist_update", OnFriendsListUpdate);
	}
	
	public void OnFriendsListUpdate ()
	{
		UpdateFriendsList (false);
	}
}
