/*
 * Keeps one BestHTTP Socket.IO connection for friend and friend-battle messages, reached through a
 * lazily created shared instance. Open builds the SocketManager from the configured address,
 * registers handlers for server-pushed events on the root socket, then logs in with the current
 * player ID; every send method uses that manager, so Open must come first. Requests go out on the
 * "/login", "/friend" and "/battle" namespaces as positional arguments. Incoming handlers read a
 * dictionary whose "d" entry is a list, with numbers arriving as double, and drive screens through
 * UIMainController and UIWindowManager, sharing the battle friend ID through KFSocketData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;


public class KFSocketIOManager
{
	/// <summary>
	/// Null until Open runs; Close checks for that, but the send methods and regeditEventRecive do
	/// not.
	/// </summary>
	SocketManager socketManager;

	public KFSocketIOManager ()
	{
	}

	/// <summary>
	/// Created on first getInstance call without locking; the constructor is public, so other
	/// instances can still be made directly.
	/// </summary>
	private static KFSocketIOManager kfSocketIOManager;
	public static KFSocketIOManager getInstance(){
		if (kfSocketIOManager == null)
			kfSocketIOManager = new KFSocketIOManager ();
		return kfSocketIOManager;
	}
	// Use this for initialization
	public void Open () {
		// A new SocketManager is built on every Open, so handlers must be registered on it again,
		// which the next call does.
		socketManager = new SocketManager(new Uri (GameUtility.getSocketAdress()));
		regeditEventRecive ();
		login (GamePlayData.GetInstance ().GetPlayerID ());
	}

	/// <summary>
	/// 关闭连接
	/// </summary>
	public void Close(){
		if (socketManager != null)
		{
			socketManager.Close();
		}
	}

	/// <summary>
	/// 注册接收到服务器主动推送的消息方法
	/// </summary>
	public void regeditEventRecive(){
		// Handlers sit on the root namespace socket, while every send goes through a named
		// namespace.
		socketManager.Socket.On ("error", OnReceviErroer);
		socketManager.Socket.On ("friend requests", OnReciveAddFriend);
		socketManager.Socket.On ("response friend requests", OnReciveAddFriendResultEvent);
		socketManager.Socket.On ("reconnect", OnReciveReconnect);
		socketManager.Socket.On ("refresh friends list", OnReciveRefreshFriendsList);

		socketManager.Socket.On ("battle created", OnRecivePromiseFightRoomCreateEvent);
		socketManager.Socket.On ("response battle requests", OnRecivePromiseFightResultEvent);
		socketManager.Socket.On ("battle requests", OnRecivePromiseFightEvent);
		socketManager.Socket.On ("cancel battle requests", OnReciveCancelPromiseFightEvent);
		socketManager.Socket.On ("target friends limit", onReciveFriendMax);
	}

	void OnReciveAddFriend(Socket socket, Packet packet, params object[] args) {

		// Every handler that reads a payload expects args[0] to be a dictionary with a list under
		// "d"; any other shape makes the casts throw InvalidCastException.
		Dictionary<string, System.Object> args_ = (Dictionary<string, System.Object>)args [0];
		List<System.Object> data = (List<System.Object>)args_ ["d"];
		Debug.Log (data[0].GetType()+data [0].ToString ());
		// JSON numbers decode as double, so they are unboxed as double and then truncated: 42.0
		// becomes 42.
		int selfId = (int)(double)data [0];
		string userName = (string)data [1];


	}

	void OnReceviErroer(Socket socket, Packet packet, params object[] args){
		Debug.Log (args[0].ToString());
	}

	void OnReciveReconnect(Socket socket, Packet packet, params object[] args){
		// Logging in again after a reconnect ties the new connection to the player.
		login (GamePlayData.GetInstance ().GetPlayerID ());
	}

	void OnReciveRefreshFriendsList(Socket socket, Packet packet, params object[] args){
		Debug.Log ("OnReciveRefreshFriendsList");
		FriendsManager.defaultManager.GetFriends((BrareRa.ResponseData r_data)=>{

		}, false);
	}


	//接收添加好友相关事件
	public void OnReciveAddFriendResultEvent(Socket socket, Packet packet, params object[] args) {
		Dictionary<string, System.Object> args_ = (Dictionary<string, System.Object>)args[0];
		List<System.Object> data = (List<System.Object>)args_ ["d"];
		Debug.Log (data [0] + "--" + data [1]); 
		string userName = (string)data [0];
		// Result 0 is a refusal, matching the 0 that sendRefuseFriendEvent sends; an acceptance
		// (1) shows nothing here.
		int resultCode = (int)(double)data [1];
		if (resultCode == 0) {
			// The tip is dropped when UIMainController.GetInstance() evaluates false or when a
			// matching or friend-battle screen is current, so a refusal never interrupts those
			// screens.
			if (!UIMainController.GetInstance () || UIMainController.GetInstance ().GetCurrentUI () == UIType.Matching || UIMainController.GetInstance ().GetCurrentUI () == UIType.FriendsMatching || UIMainController.GetInstance ().GetCurrentUI() == UIType.FriendsFightRequest || UIMainController.GetInstance ().GetCurrentUI () == UIType.FriendsFightInvite) {
				return;
			}
			string msg = "玩家"+userName+"拒绝了您的好友邀请";
			// Push comes before GetWindow so the Tip window is on screen when Init fills in the
			// message.
			UIMainController.GetInstance ().Push (UIType.Tip);
			UIWindowManager.GetInstance ().GetWindow (UIType.Tip).GetComponent<Tip> ().Init (msg);
		}
	}

	//接收约战相关事件
	public void OnRecivePromiseFightEvent(Socket socket, Packet packet, params object[] args) {
		Dictionary<string, System.Object> args_ = (Dictionary<string, System.Object>)args[0];
		List<System.Object> data = (List<System.Object>)args_ ["d"];
		Debug.Log (data [0] + "--" + data [1]);
		// Here the ID comes first and the name second, the reverse of the response events where
		// data[0] is the name.
		string userName = (string)data [1];
		int selfId = (int)(double)data [0];
		// Same busy-screen test as the friend handler; when busy the invite is refused
		// automatically with ISFIGHTING and nothing is shown.
		if (!UIMainController.GetInstance () || UIMainController.GetInstance ().GetCurrentUI () == UIType.Matching || UIMainController.GetInstance ().GetCurrentUI () == UIType.FriendsMatching || UIMainController.GetInstance ().GetCurrentUI() == UIType.FriendsFightRequest || UIMainController.GetInstance ().GetCurrentUI () == UIType.FriendsFightInvite) {
			sendRefuseRefusePromiseFightEvent (GamePlayData.GetInstance ().GetPlayerNickname (),selfId,RefusePromiseFightCode.ISFIGHTING);
		} else {
			UIMainController.GetInstance ().Push (UIType.FriendsFightInvite);
			UIWindowManager.GetInstance ().GetWindow (UIType.FriendsFightInvite).GetComponent<FriendsFightInvite> ().Init (selfId, userName);
			// Only a shown invite stores its sender; an automatic refusal keeps the friend of the
			// match or request under way.
			KFSocketData.getInstance ().getPromiseFightData ().setFriendId (selfId);
		}
	}

	public void OnRecivePromiseFightResultEvent(Socket socket, Packet packet, params object[] args) {
		Dictionary<string, System.Object> args_ = (Dictionary<string, System.Object>)args[0];
		List<System.Object> data = (List<System.Object>)args_ ["d"];
		Debug.Log (data [0] + "--" + data [1]);
		string userName = (string)data [0];
		int resultCode = (int)(double)data [1];
		// The third element is the refusal reason and is read even on acceptance, so the server
		// must always send three values.
		RefusePromiseFightCode refuseCode = (RefusePromiseFightCode)(int)(double)data [2];
		if (resultCode == 0) {
			// A refusal is shown only while the request screen is current; otherwise it is
			// discarded.
			if (UIMainController.GetInstance ().GetCurrentUI () == UIType.FriendsFightRequest) {
				UIWindowManager.GetInstance ().GetWindow (UIType.FriendsFightRequest).GetComponent<FriendsFightRequest> ().OnInviteRefuse (refuseCode);
			}
			return;
		}

		// On acceptance the current screen is replaced by FriendsMatching and this side creates
		// the room.
		UIMainController.GetInstance ().Replace (UIType.FriendsMatching);
		UIWindowManager.GetInstance ().GetWindow (UIType.FriendsMatching).GetComponent<FriendsMatching> ().CreateRoom ();
	}

	public void OnRecivePromiseFightRoomCreateEvent(Socket socket, Packet packet, params object[] args) {
		Dictionary<string, System.Object> args_ = (Dictionary<string, System.Object>)args[0];
		List<System.Object> data = (List<System.Object>)args_["d"];
		string serverText = (string)data [0];
		UIWindowManager.GetInstance ().GetWindow (UIType.FriendsMatching).GetComponent<FriendsMatching> ().JoinRoom ();
	}

	public void OnReciveCancelPromiseFightEvent(Socket socket, Packet packet, params object[] args) {
		Dictionary<string, System.Object> args_ = (Dictionary<string, System.Object>)args[0];
		List<System.Object> data = (List<System.Object>)args_["d"];
		int selfId = (int)(double)data [0];
		string userName = (string)data [1];

		// showCancel runs whatever screen is current; only a FriendsMatching screen is then popped
		// back to the main interface.
		UIWindowManager.GetInstance ().GetWindow (UIType.FriendsFightInvite).GetComponent<FriendsFightInvite> ().showCancel ();
		if (UIMainController.GetInstance ().GetCurrentUI () == UIType.FriendsMatching) {
			UIMainController.GetInstance ().PopTo (UIType.MainInterface);
		}
	}

	public void onReciveFriendMax(Socket socket, Packet packet, params object[] args) {
		if (UIMainController.GetInstance ()) {
			UIMainController.GetInstance ().Push (UIType.Tip);
			UIWindowManager.GetInstance ().GetWindow (UIType.Tip).GetComponent<Tip> ().Init ("对方好友位已满");
		}
	}


	//发送相关事件
	//发送登陆请求
	public void login(int userid){
		// The acknowledgement callback only logs whether the socket is open.
		socketManager.GetSocket ("/login").Emit ("login", delegate (Socket socket, Packet packet, object[] args) {
			Debug.Log ( socket.IsOpen+"sockert");
		}, userid);
	}

	//发送添加好友请求
	public void sendAddFriendEvent(int selfUserId,string selfUserName,int friendUserId){
		socketManager.GetSocket ("/friend").Emit ("friend requests", selfUserId,selfUserName,friendUserId);
	}

	//发送拒绝添加好友结果
	public void sendRefuseFriendEvent(int selfUserId,string selfUserName,int friendUserId){
		// The trailing 0 marks refusal and 1 in sendArgeeFriendEvent marks agreement;
		// OnReciveAddFriendResultEvent tests the same values.
		socketManager.GetSocket ("/friend").Emit ("response friend requests", selfUserId,selfUserName,friendUserId,0);
	}
	//发送同意添加好友结果
	public void sendArgeeFriendEvent(int selfUserId,string selfUserName,int friendUserId){
		socketManager.GetSocket ("/friend").Emit ("response friend requests", selfUserId,selfUserName,friendUserId,1);
	}



	public void sendRemoveFriendEvent(int selfUserId,int friendUserId){
		socketManager.GetSocket ("/friend").Emit ("remove friend", selfUserId, friendUserId);
	}



	//发送约战请求
	public void sendPromiseFightEvent(int selfUserId,string selfUserName,int friendUserId){
		// Set before emitting so this client counts as the one that started the battle.
		JalnoBexManager.defaultManager.isPromiseInitiate = true;
		socketManager.GetSocket ("/battle").Emit ("battle requests", selfUserId,selfUserName,friendUserId);
		// The target's ID is kept for the room creation that follows an acceptance.
		KFSocketData.getInstance ().getPromiseFightData ().setFriendId (friendUserId);
	}

	//发送拒绝约战请求
	public void sendRefuseRefusePromiseFightEvent(string selfUserName,int friendUserId,RefusePromiseFightCode code){
		// Sends result 0 plus the reason code, which the other side reads as data[1] and data[2]
		// in OnRecivePromiseFightResultEvent.
		socketManager.GetSocket ("/battle").Emit ("response battle requests", selfUserName,friendUserId,0,(int)code);
	}
	//发送接收约战请求
	public void sendArgeeRefusePromiseFightEvent(string selfUserName,int friendUserId){
		// Acceptance sends 1 as both the result and the reason code.
		socketManager.GetSocket ("/battle").Emit ("response battle requests", selfUserName,friendUserId,1,1);
	}
	//发送创建约战好友房间
	public void sendCreatePromiseFightRoomEvent(int friendUserId){
		// The room ID is taken from KFSocketData, so it has to be stored there before this call.
		socketManager.GetSocket ("/battle").Emit ("battle created",KFSocketData.getInstance ().getPromiseFightData ().getRoomId (),friendUserId);
	}
	//取消约战
	public void sendCancelPromiseFight(int selfUserId,string selfUserName,int friendUserId){
		socketManager.GetSocket ("/battle").Emit ("cancel battle requests", selfUserId,selfUserName,friendUserId);
	}



	public delegate void SocketCallBack(SocketResponseData srd);
}
