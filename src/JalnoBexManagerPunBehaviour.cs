/*
 * Connects Photon matchmaking, custom events and RPCs to the game's shared state in
 * JalnoBexManager.defaultManager, Manager and GamePlayData. Awake hands this component's
 * PhotonView and JalnoBexRoomTimer to the manager and subscribes OnEvent, so it must run before
 * any event or RPC that goes through the manager. Matchmaking runs OnConnectedToMaster →
 * JoinRandomRoom, then OnPhotonRandomJoinFailed → CreateRoom, then OnJoinedRoom, which raises
 * event 4 with this player's data. Server events (codes 100–111 and 11) carry their data under key
 * 1 of a Dictionary<byte,object>, and OnEvent hands them to handlers that write gold, opponent
 * info, settlement and AI data into the singletons. The PunRPC methods apply card plays, results
 * and element changes, and only the master client spawns units.
 */
using UnityEngine;
using System.Collections;
using Photon;
using System.Collections.Generic;
using Pathfinding.RVO;
using Pathfinding;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Awake reads this.photonView and OnJoinedRoom overwrites its viewID, so the GameObject must carry
/// a PhotonView.
/// </summary>
[RequireComponent(typeof(PhotonView))]  
public class JalnoBexManagerPunBehaviour : PunBehaviour {

		private Vector3 rightSpawnPosition;

		/// <summary>
		/// Every RPC sent through JalnoBexManager uses the PhotonView stored here, so this must run
		/// before the manager sends anything. The timer is looked up on the same GameObject, and
		/// getRoomOtherPlayerInfo, startGuideGame and OnGUI read it back through the manager.
		/// </summary>
		void Awake()
		{
				JalnoBexManager.defaultManager.photonView=this.photonView;
				JalnoBexManager.defaultManager.jalnoBexRoomTimer = this.GetComponent<JalnoBexRoomTimer>();
				// OnEventCall is a static event. The subscription is removed in OnDestroy so it
				// never calls into a destroyed component.
				PhotonNetwork.OnEventCall+=this.OnEvent;

				// These are global PhotonNetwork settings that affect every view in the scene:
				// observed views serialize 10 times a second, and outgoing packets are sent 20
				// times a second.
				PhotonNetwork.sendRateOnSerialize = 10;
				PhotonNetwork.sendRate = 20; 
				
		}

		void OnDestroy()
		{
				PhotonNetwork.OnEventCall-=this.OnEvent;
		}

		void Start()
		{
				
		}


		/// <summary>
		/// Every case casts content to Dictionary&lt;byte,object&gt; and reads key 1. A missing key
		/// throws KeyNotFoundException and a payload of the wrong boxed type throws
		/// InvalidCastException. senderid is not used, and unknown codes reach default and are
		/// dropped.
		/// </summary>
		private void OnEvent(byte eventcode, object content, int senderid)
		{
				switch (eventcode) {
				// The object[] is read by upgradeBaseSuccessEvent as [0] gold, [1] max gold, [2]
				// upgrade price and [3] player id.
				case 101:
						Dictionary<byte,object> dict101=(Dictionary<byte,object>)content;
						object[] gameInfoList101 =(object[])dict101[(byte)1];
						this.upgradeBaseSuccessEvent(gameInfoList101);
						break;
				case 100:
						Dictionary<byte,object> dict100=(Dictionary<byte,object>)content;
						// The value must arrive boxed as a long. A boxed int would fail this
						// unboxing cast.
						long currentCrystal =(long)dict100[(byte)1];
						this.crystalAddEvent(currentCrystal);
						break;
				case 102:
						Dictionary<byte,object> dict102=(Dictionary<byte,object>)content;
						object[] gameInfoList102 =(object[])dict102[(byte)1];
						this.usedCardSuccess(gameInfoList102);
						break;
				case 103:
						Dictionary<byte,object> dict103=(Dictionary<byte,object>)content;
						this.cardCountDownSucess((int)dict103[(byte)1]);
						break;


				// The whole dictionary is passed on because getRoomOtherPlayerInfo checks Count
				// and the key-1 value itself.
				case 104:
						Dictionary<byte,object> dict104=(Dictionary<byte,object>)content;
						this.getRoomOtherPlayerInfo(dict104);
						break;
				case 105:
						Dictionary<byte,object> dict105=(Dictionary<byte,object>)content;
						this.getGameResultInfo(dict105);
						break;


				case 106:
						Dictionary<byte,object> dict106=(Dictionary<byte,object>)content;
						this.setAICard(dict106);
						break;


				case 107:
						Dictionary<byte,object> dict107=(Dictionary<byte,object>)content;
						this.disTeam(dict107);
						break;


				case 108:
						Dictionary<byte,object> dict108=(Dictionary<byte,object>)content;
						this.gameContDown(dict108);
						break;
				case 109:
						Dictionary<byte,object> dict109=(Dictionary<byte,object>)content;
						this.gameTypeSetup(dict109);
						break;
				case 110:
						Dictionary<byte,object> dict110=(Dictionary<byte,object>)content;
						// The coroutine runs on Manager's MonoBehaviour, so its 0.5 s spawn waits
						// depend on that object staying active, not this one.
						Manager.getInstance().StartCoroutine(this.createAI(dict110));
						break;
				case 111:
						Dictionary<byte,object> dict111=(Dictionary<byte,object>)content;
						object[] gameInfoList111 =(object[])dict111[(byte)1];
						this.aicrystaladd(gameInfoList111);
						break;
				// Same shape as code 101 but without the player id; the values always go to the
				// enemy player.
				case 11:
						Dictionary<byte,object> dict11=(Dictionary<byte,object>)content;
						object[] gameInfoList11 =(object[])dict11[(byte)1];
						this.aiupgradeBaseSuccessEvent(gameInfoList11);
						break;



				default :
						break;

				}

		}



		/// <summary>
		/// Debug overlay shown only to root accounts. It returns early while the GamePlayData
		/// singleton does not exist yet, so the overlay is safe to draw before login data loads.
		/// </summary>
		void OnGUI()
		{
			if (GamePlayData.GetInstance () == null) {
				return;
			}

				if (GamePlayData.GetInstance().GetPlayerRootAccount())
		        {
		            GUILayout.Label(string.Format("State:{0}  Server:{1}", PhotonNetwork.connectionStateDetailed.ToString(), PhotonNetwork.ServerAddress));
		            // Room details are only drawn while in a room, because PhotonNetwork.room is
		            // null otherwise.
		            if (PhotonNetwork.inRoom)
		            {
		                GUILayout.Label(PhotonNetwork.room.ToStringFull());
		                GUILayout.Label(string.Format("{0} {1}", PhotonNetwork.isMasterClient ? "主机" : "非主机", PhotonNetwork.room.open ? "等待其他玩家加入..." : "房间已关闭"));
		                GUILayout.Label(string.Format("Player ID：{0}  Ping: {1}", PhotonNetwork.player.ID.ToString(), PhotonNetwork.GetPing()));
		                GUILayout.Label("帧数:"+Application.targetFrameRate);
		                GUILayout.Label("搜索时长:" + JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchOpponentDuration);
						GUILayout.Label("在线人数：" + PhotonNetwork.countOfPlayers);
		            }
		        }

		}



	
		/// <summary>
		/// Three paths. A normal match lets the manager join a random 1v1 room. A reconnect
		/// searches for the exact room whose krpid equals Manager.roomId, which
		/// getRoomOtherPlayerInfo stored and published. A friend ("promise") fight searches for the
		/// room the inviting side created in OnPhotonRandomJoinFailed.
		/// </summary>
		public override void OnConnectedToMaster()
		{

				if (!JalnoBexManager.defaultManager.isPromiseFight) {
						if (!JalnoBexManager.defaultManager.isReconnect) {
								JalnoBexManager.defaultManager.JoinRandomRoom (JalnoBexRoomType.eJalnoBexRoomType_1v1);
						} else {
								// A random join can only filter on properties listed for the
								// lobby. getRoomOtherPlayerInfo lists exactly mt, rt, krpid and
								// kgmode, so these four keys must match what it writes.
								Hashtable mExpectedCustomRoomProperties = new Hashtable () {
										{ "mt", 1 }, 
										{ "rt", JalnoBexRoomType.eJalnoBexRoomType_1v1 }, 
										{ "krpid", Manager.roomId}, 
										{ "kgmode", GamePlayData.GetInstance().GetSelectGameMode()}
								};



								// The flag is cleared before joining, so a later connection to the
								// master takes the normal path instead of repeating the reconnect.
								// Manager's connect check state is reset as well.
								JalnoBexManager.defaultManager.isReconnect = false;
								if (Manager.getInstance () != null) {
										Manager.getInstance ().isConnect = false;
										Manager.getInstance ().checkConnectTimeTemp = 0;
								}
								 
								// The 3 is expectedMaxPlayers. Reconfigured rooms
								// (getRoomOtherPlayerInfo) and friend rooms are set to 3 players,
								// so only those can match.
								PhotonNetwork.JoinRandomRoom (mExpectedCustomRoomProperties, 3);
						}
				} else {
						JalnoBexRoomType roomType_ = JalnoBexRoomType.eJalnoBexRoomType_1v1;
						
		              
						// The order is friend id first, then own id, which mirrors the creator's
						// own-id-first string. With inviter 7 and friend 9, and each side's
						// getFriendId returning the other's id, both sides build "7---roomId9".
						string roomId_ = KFSocketData.getInstance ().getPromiseFightData ().getFriendId () + "---roomId" + GamePlayData.GetInstance ().GetPlayerID ();
						Hashtable mExpectedCustomRoomProperties = new Hashtable () {
								{ "mt", 1 }, 
								{ "rt", roomType_ }, 
								{ "krpid", roomId_ }, 
								{ "kgmode", GameMode.Friend }
						};

						PhotonNetwork.JoinRandomRoom (mExpectedCustomRoomProperties, 3);	
						// The mode is set to Friend here so that OnJoinedRoom's event 4 and the
						// later handlers see the Friend mode.
						GamePlayData.GetInstance ().SetSelecGameMode (GameMode.Friend);
				}
		}

		public override void OnCustomAuthenticationFailed(string debugMessage)
		{
		}

		public override void OnJoinedLobby()
		{
				
				Debug.Log("OnJoinedLobbyOnJoinedLobbyOnJoinedLobby");
				PhotonPlayer[] nnn = PhotonNetwork.playerList;;
				foreach(PhotonPlayer aa in nnn) {

					
						Debug.Log(PhotonNetwork.countOfPlayers +";;;;;"+nnn[0].ID);
				}

				Debug.Log(PhotonNetwork.networkingPeer.mActors.Count+"PhotonNetwork.networkingPeer.mActors.Count");
		}

		public override void OnCustomAuthenticationResponse(Dictionary<string, object> data)
		{
		}

		/// <summary>
		/// No matching room was found, so this client creates one. Non-Ladder rooms list only mt,
		/// rt and kgmode, so krpid cannot be searched until getRoomOtherPlayerInfo re-lists the
		/// properties. Ladder rooms go into a SQL lobby with a ladder window.
		/// </summary>
		public override void OnPhotonRandomJoinFailed(object[] codeAndMsg) // codeAndMsg[0]是ErrorCode, codeAndMsg[1]是ErrorMessage
		{
				if (!JalnoBexManager.defaultManager.isPromiseFight) {
						JalnoBexRoomType roomType_ = JalnoBexManager.defaultManager.currentRoomType;
						

						string[] forRoomProperties_ = { "mt", "rt", "kgmode" };

						if (JalnoBexManager.defaultManager.isAI) {
								Debug.Log ("重连失败");
						}

						if (GamePlayData.GetInstance ().GetSelectGameMode () != GameMode.Ladder) {
								RoomOptions roomOptions = new RoomOptions (){ customRoomProperties = JalnoBexManager.defaultManager.GenerateCustomRoomProperties (roomType_), maxPlayers = (byte)JalnoBexManager.defaultManager.GetMaxPlayers (roomType_), customRoomPropertiesForLobby = forRoomProperties_ };
								PhotonNetwork.CreateRoom (null, roomOptions, null);
						} else {


								RoomOptions roomOptions = new RoomOptions ();
								roomOptions.maxPlayers = (byte)JalnoBexManager.defaultManager.GetMaxPlayers (roomType_);
								int playerLadder=GamePlayData.GetInstance().GetPlayerLadder();
								// The window spans ±5 around the player's ladder, widened to -1 at
								// the low end and 16 at the high end. Ladder 3 gives c0 = -1 and
								// c1 = 8; ladder 12 gives c0 = 7 and c1 = 16.
								int c0 = (playerLadder-5)>0?playerLadder-5:-1;
								int c1 = (playerLadder+5)<15? playerLadder+5:16;
								roomOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable () { {
												"C0",
												c0
										}, {
												"C1",
												c1
										},

								
								}; 
								// SQL-type lobbies can filter only on the property names C0 to C9,
								// which is why these keys are used and listed for the lobby.
								roomOptions.customRoomPropertiesForLobby=new string[] { "C0", "C1" }; 

								TypedLobby sqlLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
								PhotonNetwork.CreateRoom (null, roomOptions, sqlLobby);
						}
				} else {
						// The creating side of a friend fight builds the id own-first
						// ("7---roomId9" for player 7 inviting 9) and stores it in the promise
						// fight data. It then creates a 3-player room that the friend's
						// OnConnectedToMaster search can match.
						JalnoBexRoomType roomType_ = JalnoBexRoomType.eJalnoBexRoomType_1v1;
						
						string[] forRoomProperties_ = { "mt", "rt", "krpid","kgmode" };
						
						string roomId_ = GamePlayData.GetInstance ().GetPlayerID () + "---roomId" + KFSocketData.getInstance().getPromiseFightData().getFriendId();
						Debug.Log (roomId_+"roomIdroomIdroomId");
						KFSocketData.getInstance().getPromiseFightData().setRoomId(roomId_);

						Hashtable mExpectedCustomRoomProperties = new Hashtable () {
								{ "mt", 1 }, 
								{ "rt", roomType_ }, 
								{ "krpid", roomId_ }, 
								{ "kgmode", GameMode.Friend }
						};

						
						GamePlayData.GetInstance ().SetSelecGameMode (GameMode.Friend);
						RoomOptions roomOptions = new RoomOptions (){ customRoomProperties = mExpectedCustomRoomProperties, maxPlayers = 3, customRoomPropertiesForLobby = forRoomProperties_ };
						PhotonNetwork.CreateRoom (null, roomOptions, null);
				}

		}
		/// <summary>
		/// It only logs; no retry or fallback follows a failed create.
		/// </summary>
		public override void OnPhotonCreateRoomFailed(object[] codeAndMsg) // codeAndMsg[0]是ErrorCode, codeAndMsg[1]是ErrorMessage
		{
		  
		    Debug.Log("create room faild");

		}

		/// <summary>
		/// Joins the items with the separator and adds none after the last one: ["4","9"] with '-'
		/// gives "4-9", and an empty list gives string.Empty. MasterClientUpdateTeamPlayers writes
		/// its results into ltps and rtps.
		/// </summary>
		string JointStrings(List<string> strs,char sparator)
		{
				string result=string.Empty;
				for(int i=0;i<strs.Count;i++)
				{
						result+=strs[i];
						if(i!=(strs.Count-1))
						{
								result+=sparator;
						}

				}
				return result;
		}



		/// <summary>
		/// Only the side that started a friend fight tells the socket server the room exists.
		/// Clearing isPromiseInitiate makes sure this is sent once.
		/// </summary>
		public override void OnCreatedRoom()
		{
				if (JalnoBexManager.defaultManager.isPromiseFight && JalnoBexManager.defaultManager.isPromiseInitiate) {
			
						KFSocketIOManager.getInstance().sendCreatePromiseFightRoomEvent(KFSocketData.getInstance().getPromiseFightData().getFriendId());
						JalnoBexManager.defaultManager.isPromiseInitiate = false;
				}
		}

		 /// <summary>
		 /// Fixing viewID at 2 gives this view the same id on every client, so RPCs sent through it
		 /// reach this component everywhere.
		 /// </summary>
		 public override void OnJoinedRoom()
		 {
				
				
				this.photonView.viewID = 2;
			byte evCode =4;
			bool reliable = true;
			// Event 4 payload: [player id, card race as int, game mode as int]. It is sent
			// reliably with default RaiseEventOptions.
			object[] contents = new object[3]{GamePlayData.GetInstance().GetPlayerID(),(int)GamePlayData.GetInstance().GetSelectCardRaceType(),(int)GamePlayData.GetInstance().GetSelectGameMode()};
		 Debug.Log(contents[1]+"content [1]");	
			PhotonNetwork.RaiseEvent (evCode, contents, reliable, null);

		 this.OnRoomPlayerUpdated();

	
		 // isStartGuideGame blocks a second guide start while this one is pending.
		 // getRoomOtherPlayerInfo clears it once the guide opponent data arrives.
		 if (!JalnoBexManager.defaultManager.isStartGuideGame && GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Guide) {
				 JalnoBexManager.defaultManager.sendStartGuideGameEvent();
				 JalnoBexManager.defaultManager.isStartGuideGame = true;
		 }

		 }
		 
		 /// <summary>
		 /// Event 5 carries this client's player ID, sent reliably with default options.
		 /// </summary>
		 public override void OnLeftRoom()
		 {
		 		byte evCode =5;
			bool reliable = true;
			PhotonNetwork.RaiseEvent (evCode, PhotonNetwork.player.ID, reliable, null);
			Debug.Log("on left room");
		 }
		 
		 public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
		 {
		}


		void OnRoomPlayerUpdated()
		{
				
		    Debug.Log("OnRoomPlayerUpdated");
		}

		/// <summary>
		/// Starts the room timer, and on the master closes the room to further joins. Listeners of
		/// event_match_complete receive true on the master and false elsewhere.
		/// getRoomOtherPlayerInfo reopens non-Ladder rooms right after this call.
		/// </summary>
		void startGame()
		{
				this.GetComponent<JalnoBexRoomTimer>().startGame();
				if (PhotonNetwork.isMasterClient) {
						
						PhotonNetwork.room.open = false;  
				}

		if (PhotonNetwork.isMasterClient) {
				EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_match_complete",true);
		} else {
				EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_match_complete",false);
		}
		}

		/// <summary>
		/// Only the master edits team membership. Each team is stored as a '-'-joined id string in
		/// room property ltps (left) or rtps (right). Empty pieces are dropped when parsing, so ""
		/// or "4--9" parse cleanly.
		/// </summary>
		void MasterClientUpdateTeamPlayers(bool isJoin, int playerID)
		{
				
		    if (!PhotonNetwork.isMasterClient)
		    {
		        return;
		    }


		    List<string> listPLID=new List<string> ();
		    List<string> rightPLID=new List<string> ();



		    if (PhotonNetwork.room.customProperties.ContainsKey ("ltps")) {
            

            string str=(string)PhotonNetwork.room.customProperties["ltps"];
            string[] ss=str.Split('-');
            foreach(string s in ss)
            {
                    if(!s.Equals(string.Empty))
                    {
                            listPLID.Add(s);
                    }
            }
		    }
		    
		    if (PhotonNetwork.room.customProperties.ContainsKey ("rtps")) {


		    string str1=(string)PhotonNetwork.room.customProperties["rtps"];
		    string[] ss1=str1.Split('-');
		    foreach(string s in ss1)
		    {
		            if(!s.Equals(string.Empty))
		            {
		                    rightPLID.Add(s);
		            }
		    }
				}


		    if (isJoin)
		    {
		        // With integer division, maxPlayers 3 gives teamCount_ 1. The first joiner goes
		        // left and every later one goes right; with 4 players, two go left.
		        int teamCount_ = PhotonNetwork.room.maxPlayers / 2;
		        
		        if (listPLID.Count < teamCount_)
		        {
		                listPLID.Add(playerID.ToString());
				string result=JointStrings(listPLID,'-');
				// The new string overwrites the property with no expected-value check.
				PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"ltps",result}},null,false);
		        }
		        else
		        {
		                rightPLID.Add(playerID.ToString());
				string result=JointStrings(rightPLID,'-');
				PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"rtps",result}},null,false);
		        }
		    }
		    else {
				// The break after Remove is required: changing a List while a foreach walks it
				// throws InvalidOperationException on the next step. Only the first matching id in
				// each list is removed.
				foreach(string s in listPLID)
				{
						if(s.Equals(playerID.ToString()))
						{
								listPLID.Remove(s);
								PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"ltps",JointStrings(listPLID,'-')}},null,false);
								break;
						}
				}
				foreach(string s in rightPLID)
				{
						if(s.Equals(playerID.ToString()))
						{
								rightPLID.Remove(s);
								PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"rtps",JointStrings(rightPLID,'-')}},null,false);
								break;
						}
				}

		    }
		   
		}


		/// <summary>
		/// Runs on every client. All of them reset the settle and ready flags. Clients that are not
		/// master halt their units and drop AIStatucControll, so unit AI runs only on the master.
		/// The new master re-syncs home health and rebuilds AI and stats for the teams in its own
		/// targetTypeList.
		/// </summary>
		public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
		{
				JalnoBexManager.defaultManager.isSwitchMaster = true;
		    Manager.getInstance().isSettle = false;
		    JalnoBexManager.defaultManager.UnMasterIsReadyTemp = true;

				if (!PhotonNetwork.isMasterClient) {
						
						foreach (KeyValuePair<TeamType,List<Element>> keyValue in Manager.getInstance().gameManager.soldierManager.soldierDic) {
				
								foreach (Element element in keyValue.Value) {

										if (element.controller != null) {
												// A zero move vector stops the RVO agent in place
												// before its AI component is removed.
												element.controller.Move(new Vector3(0,0,0));
										}
										// This assumes every element has a modelObject; a null one
										// throws before the loop ends.
										GameObject.Destroy (element.modelObject.GetComponent<AIStatucControll> ());
						
								}
						}
				} else {
		    Debug.Log(string.Format("OnMasterClientSwitched, new player: {0}", newMasterClient.ToString()));
		   

		    

				foreach (KeyValuePair<TeamType,List<Home>> keyValue in Manager.getInstance().gameManager.homeManager.homeDic) {
						
					foreach(Home element in keyValue.Value)
					{
							// Each Home takes its health from elementScript, so the new master
							// continues from the values its scene objects show.
							element.health=element.elementScript.health;
							
					}
				}


		    
			// soldierDic and homeDic must contain every team in this list. A missing key makes the
			// indexer throw KeyNotFoundException.
			List<TeamType> targetTypeListTemp= Manager.getInstance().playerManager.getSelfPlayer().targetTypeList;

			foreach(TeamType temp in targetTypeListTemp)
			
			{
					
				
				foreach (Element element in Manager.getInstance().gameManager.soldierManager.soldierDic[temp]) {

						// GetType().ToString() returns the full type name, so this matches only a
						// type named Tower with no namespace. Towers get AI and targets but keep
						// their current stats; all other units are rebuilt from card data.
						if(!element.GetType().ToString().Equals("Tower"))
						{
						element.enemySoldierListTarget=Manager.getInstance().gameManager.soldierManager.rightSoldierList;
						element.selfSoldierListTarget=Manager.getInstance().gameManager.soldierManager.leftSoldierList;
							element.aiStatusControll = element.modelObject.AddComponent<AIStatucControll> ();
							element.aiStatusControll.initAIMachine(element);
							
							 	// Each pass overwrites targetHome, so it ends up as the last Home
							 	// of that team. An empty list leaves the previous target.
							 	foreach(Home temp2 in Manager.getInstance().gameManager.homeManager.homeDic[temp]){
							
										element.targetHome=temp2;
										
										
								}
						


						element.enemySoldierListTarget=Manager.getInstance().gameManager.soldierManager.rightSoldierList;
						element.mmlo=Manager.getInstance();
						// The radius is half the width of the "Sprite" child's renderer bounds. A
						// model without that child throws here.
						element.radius=element.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x/2;

						element.seeker=element.modelObject.GetComponent<Seeker>();
						element.controller=element.modelObject.GetComponent<RVOController>();

						// The level comes from GetPlayerCardLevel for this card id, then the
						// current-level and generic card data are copied field by field into the
						// element.
						CardData card=GamePlayData.GetInstance().GetCardData(element.cardId,GamePlayData.GetInstance().GetPlayerCardLevel(element.cardId));

						
						element.cardName=element.cardName;



						element.healthMax=card.currentLevelData.hp;
						element.baseThreaten=card.currentLevelData.baseThreat;
						element.attackNum=card.currentLevelData.atk;
						element.extValue=card.currentLevelData.extValue;


						element.attackTimeTemp=card.genericData.atkTime;
						element.attackTime = card.genericData.atkTime;
						element.attackAround=card.genericData.atkAround;
						element.attackAngle=card.genericData.atkAngle;

						element.hatRange=card.genericData.hatRange;
						element.speed = card.genericData.moveSpeed;
						element.nomarlSpeed = card.genericData.moveSpeed;
						element.isSprint=card.genericData.isSprint;
						element.sprintSpeed=card.genericData.sprintSpeed;
						element.sprintDistance=card.genericData.sprintDistance;
						element.actionType = card.genericData.selfUnitType;
						element.attackType=card.genericData.atkType;
						element.aoeAround=card.genericData.aoeAround;
						element.priorityClass=(int)card.genericData.atkPriority;
						element.priorityValue0=card.genericData.priorityValue1;
						element.priorityValue1=card.genericData.priorityValue2;
						element.priorityValue2=card.genericData.priorityValue3;
						element.priorityValue3=card.genericData.priorityValue4;
						// The array keeps the four copied values in order: index 0 holds
						// priorityValue1 of the card data, and so on to index 3.
						element.priorityValues=new float[]{element.priorityValue0,element.priorityValue1,element.priorityValue2,element.priorityValue3};
						
						element.isInvisiable = card.genericData.isInvisible;
						if(element.isInvisiable)
						{
								// Invisibility overrides the card's atkPriority with class 3.
								element.priorityClass=3;
						}


						// The card's dieGas value goes into all three gas fields.
						element.dieSelfGas=card.genericData.dieGas;
						element.dieEnemyGas=card.genericData.dieGas;
						element.gasNum=card.genericData.dieGas;

						element.destructNum=card.currentLevelData.destructNum;
						
						element.destructAround=card.genericData.destructAround;
						
						// elementScript mirrors max health, team and shield. The shield maximum is
						// set to the element's healthMax.
						element.elementScript.healthMax=element.healthMax;
						element.health=element.elementScript.health;
						element.elementScript.teamType=element.teamType;
						element.elementScript.shieldNumMax=element.healthMax;
						element.elementScript.shieldNum=element.shieldNum;
						}else
						{
								element.aiStatusControll = element.modelObject.AddComponent<AIStatucControll> ();
								foreach(Home temp2 in Manager.getInstance().gameManager.homeManager.homeDic[temp]){

										element.targetHome=temp2;
										
							
								}
								element.aiStatusControll.initAIMachine(element);
								element.enemySoldierListTarget=Manager.getInstance().gameManager.soldierManager.rightSoldierList;
								element.selfSoldierListTarget=Manager.getInstance().gameManager.soldierManager.leftSoldierList;

								element.radius=element.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x/2;
								element.elementScript.healthMax=element.healthMax;
								element.health=element.elementScript.health;
								// Towers get Size 1 and the shared tower prefab as their model.
								element.Size = 1;
								element.elementModel = GameSceneResourScript.towerPrefab;
								element.elementScript.shieldNumMax=element.healthMax;
								element.elementScript.shieldNum=element.shieldNum;
						}
				}

					}
		    }
		}
		 
		 public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
		 {
				 
		OnRoomPlayerUpdated();
		 }
		 
		 public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
		 {
				 
		OnRoomPlayerUpdated();
		 }

		 public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
		 {
		 }

		/// <summary>
		/// Runs on every client. Unless a replay is playing, the play is recorded under the whole
		/// second of gameRunTime: 12.9 truncates to 12, and plays within the same second share one
		/// list. roadElementId is not recorded. Only the master spawns units through
		/// productSoldier; the others only play sound and show magic effects.
		/// </summary>
		[PunRPC]
		public void OnPlayerUseCard(int playerIdInRoom,int cardId,Vector3 pos,int cardLevel,int useCardActionType,int roadElementId)
		{
				if(!JalnoBexManager.defaultManager.isReplay){
						if(RePlayData.getInstance().useCardReplayDict.ContainsKey((int)Manager.getInstance ().gameRunTime))
						{
								RePlayData.getInstance().useCardReplayDict[(int)Manager.getInstance ().gameRunTime].Add(new UseCardRePlay(playerIdInRoom,cardId,pos,cardLevel,useCardActionType));
						}else
						{
								List<UseCardRePlay> list=new List<UseCardRePlay>();
								list.Add( new UseCardRePlay(playerIdInRoom,cardId,pos,cardLevel,useCardActionType));
								RePlayData.getInstance().useCardReplayDict.Add((int)Manager.getInstance ().gameRunTime,list);
						}
				}

				// The log runs on every client, including during replay.
				Debug.Log (RePlayData.getInstance().useCardReplayDict.Count + ".....RePlayData.getInstance ().useCardReplayDict.Count");
		if (PhotonNetwork.isMasterClient) {
				
						if (Manager.getInstance () != null && Manager.getInstance ().gameManager != null) {
								// A card id missing from getBuildingListInfo makes the indexer
								// throw. Function types other than Soldier and Magic do nothing.
								CardPlayData playData = Manager.getInstance ().gameManager.getBuildingListInfo () [cardId];
								switch (playData.genericData.funcType) {
								case CardFuncType.Soldier:
										
										Manager.getInstance ().productSoldier (playerIdInRoom, cardId, pos, cardLevel, useCardActionType, roadElementId);
				
								// Soldier cards play the clip named name2 + "Show"; magic cards
								// play name2 alone.
								AudioManager.defaultManager.PlayEffect(GamePlayData.GetInstance().GetCardData(cardId,1).genericData.name2+"Show");
										break;
								case CardFuncType.Magic:

										GameObject magicEffect;
										// MeteoriteFall is created at the origin and moved toward
										// pos by its MagicEffectScript. Other effects are created
										// directly at pos.
										if(GamePlayData.GetInstance().GetCardData(cardId,1).genericData.name2.Equals("MeteoriteFall"))
										{

												magicEffect = (GameObject)Instantiate (Manager.getInstance ().gameManager.getBuildingListInfo () [cardId].cardPrefab.magicEffect, new Vector3(0,0,0),Manager.getInstance ().gameManager.getBuildingListInfo () [cardId].cardPrefab.magicEffect.transform.rotation);
												MagicEffectScript m4=magicEffect.AddComponent<MagicEffectScript>();
												m4.targetPos=pos;
										}else
										{

												magicEffect = (GameObject)Instantiate (Manager.getInstance ().gameManager.getBuildingListInfo () [cardId].cardPrefab.magicEffect, pos,Manager.getInstance ().gameManager.getBuildingListInfo () [cardId].cardPrefab.magicEffect.transform.rotation);
				
										}
										
								AudioManager.defaultManager.PlayEffect(GamePlayData.GetInstance().GetCardData(cardId,1).genericData.name2);

										// With worldPositionStays false, the position given to
										// Instantiate becomes a local position under MapBG, the
										// sibling node of the map canvas.
										magicEffect.transform.SetParent (Manager.getInstance ().mapManager.mapCanvas.transform.parent.transform.FindChild ("MapBG"), false);

										Manager.getInstance ().productSoldier (playerIdInRoom, cardId, pos, cardLevel, useCardActionType, roadElementId);
										break;
								}
				
						
				}

		}else {
				if (Manager.getInstance () != null && Manager.getInstance ().gameManager != null) {
						// The same effect handling as on the master, without productSoldier, so
						// units exist only where the master creates them.
						CardPlayData playData = Manager.getInstance ().gameManager.getBuildingListInfo () [cardId];
						switch (playData.genericData.funcType) {
						case CardFuncType.Soldier:
								
								AudioManager.defaultManager.PlayEffect(GamePlayData.GetInstance().GetCardData(cardId,1).genericData.name2+"Show");
								break;
						case CardFuncType.Magic:
								
								GameObject magicEffect;
								if(GamePlayData.GetInstance().GetCardData(cardId,1).genericData.name2.Equals("MeteoriteFall"))
								{
										
										magicEffect = (GameObject)Instantiate (Manager.getInstance ().gameManager.getBuildingListInfo () [cardId].cardPrefab.magicEffect, new Vector3(0,0,0),Manager.getInstance ().gameManager.getBuildingListInfo () [cardId].cardPrefab.magicEffect.transform.rotation);
										MagicEffectScript m4=magicEffect.AddComponent<MagicEffectScript>();
										m4.targetPos=pos;
								}else
								{
										
										magicEffect = (GameObject)Instantiate (Manager.getInstance ().gameManager.getBuildingListInfo () [cardId].cardPrefab.magicEffect, pos,Manager.getInstance ().gameManager.getBuildingListInfo () [cardId].cardPrefab.magicEffect.transform.rotation);
										
										
								}
								AudioManager.defaultManager.PlayEffect(GamePlayData.GetInstance().GetCardData(cardId,1).genericData.name2);
								
								magicEffect.transform.SetParent (Manager.getInstance ().mapManager.mapCanvas.transform.parent.transform.FindChild ("MapBG"), false);


								break;
						}
						
						
				}
		}

		}
		[PunRPC]
		void OnGameWinner(int winner,bool isDraw)
		{
				Debug.Log("OnGameWinner");
				Manager.getInstance().OnReceiveJalnoBexGameWinner(winner,isDraw);
		}
		/// <summary>
		/// Sets both ready flags. OnMasterClientSwitched also sets UnMasterIsReadyTemp to true.
		/// </summary>
		[PunRPC]
		void UnMasterClientIsReaday()
		{
				
				JalnoBexManager.defaultManager.UnMasterIsReady = true;
				JalnoBexManager.defaultManager.UnMasterIsReadyTemp = true;
		}

		[PunRPC]
		void OnSoldierStatusChange(int soldierId,int status)
		{
				Manager.getInstance().onReceiveStatusChange(soldierId,status);
		}
		[PunRPC]
		void OnBeAttack(int attackerSoldierId,int beAttackerSoldierId)
		{
				Manager.getInstance().OnReceiveBeAttack(attackerSoldierId,beAttackerSoldierId);
		}
		/// <summary>
		/// Props are keyed by their Vector2 position, so the sender must send the exact key. A
		/// position not in the map is ignored.
		/// </summary>
		[PunRPC]
		void OnPropEat(Vector2 propPos,TeamType teamType)
		{
				if(Manager.getInstance().mapManager.props.ContainsKey(propPos))
				{
						Manager.getInstance().mapManager.props[propPos].eatProp(teamType);
				}
		}
		/// <summary>
		/// The rightSpawnPosition parameter hides the field of the same name. Player1 spawns from
		/// Manager.leftSpawnPosition and every other team from this parameter. Cards are played in
		/// descending attackAround order after a bubble sort: [2,5,3] becomes [5,3,2].
		/// </summary>
		[PunRPC]
		void LastAttack(Vector2 rightSpawnPosition,Dictionary<int,int> cardInfo)
		{
				


				Vector3 spawnPosition_;
				Dictionary<int,CardBase> buildingListTemp = Manager.getInstance ().playerManager.getSelfPlayer().buildingCardList;
				
				List<CardBase> buildingList = new List<CardBase>();
				foreach (KeyValuePair<int,CardBase> keyValue in buildingListTemp) {
						buildingList.Add(keyValue.Value);
				}
				
				// Each outer pass bubbles the smallest remaining attackAround to the end of the
				// list.
				for (int i = 0; i < buildingList.Count; i++) {
						for (int j = 0; j < buildingList.Count - i - 1; j++) {
								if (buildingList [j].attackAround < buildingList [j + 1].attackAround) {
										CardBase temp = buildingList [j];
										buildingList [j] = buildingList [j + 1];
										buildingList [j + 1] = temp;
								}
						}
				}
				
				foreach (CardBase playData in buildingList) {
						if(playData.funcType==CardFuncType.Soldier)
						{
								
			
								if(Manager.getInstance().playerManager.getSelfPlayer().teamType == TeamType.Player1)
								{
										spawnPosition_ = Manager.getInstance ().leftSpawnPosition;
								}else
								{
										spawnPosition_ = rightSpawnPosition;
								}
		
		
							// The compound assignment changes only the local copy, and
							// spawnPosition_ is reassigned on every pass, so offsets never add up.
							// Integer Random.Range excludes the max, so each offset is in -30..29.
							Vector2 pos_=new Vector2(spawnPosition_.x+=Random.Range(-30,30),spawnPosition_.y+=Random.Range(-30,30));

			
								
						
													
												// Each Soldier card is played at the jittered point
												// with z 2, action type 1 and road id -1. These two
												// calls repeat the same arguments.
												JalnoBexManager.defaultManager.useCard(Manager.getInstance().playerManager.getSelfPlayer().playerId,playData.cardId,new Vector3(pos_.x,pos_.y,2),playData.level,1,-1);
										JalnoBexManager.defaultManager.useCard(Manager.getInstance().playerManager.getSelfPlayer().playerId,playData.cardId,new Vector3(pos_.x,pos_.y,2),playData.level,1,-1);

		
						}
				}
		}

		 [PunRPC]
		 void showExpression(string expression,int teamType)
		 {
				 Manager.getInstance().uiManager.showExpression(expression,teamType);
		 }

		 /// <summary>
		 /// Sets the x scale of the Sprite and Sprite/blood children to -1 outright. It is not a
		 /// toggle, so repeated calls keep the element flipped. Only the first element with the id
		 /// is changed.
		 /// </summary>
		 [PunRPC]
		 void elementChangeForward(int elementId)
		 {
				 foreach (KeyValuePair<TeamType,List<Element>> keyValue in Manager.getInstance().gameManager.soldierManager.soldierDic) {
						 
						 foreach (Element element in keyValue.Value) {
								 
								 if(elementId==element.elementId)
								 {
										 element.modelObject.transform.FindChild ("Sprite").transform.localScale=new Vector3(-1,1,1);
										 element.modelObject.transform.FindChild ("Sprite/blood").transform.localScale=new Vector3(-1,1,1);
										
										 return;
								 }
						 }
				 }

		 }

		


		 /// <summary>
		 /// Yields one frame and then ends.
		 /// </summary>
		 public IEnumerator lastAttackUserCard()
		 {
				 
				 yield return 0;
		 }



		 /// <summary>
		 /// The server sends the full crystal total, so self gold is overwritten rather than
		 /// increased.
		 /// </summary>
		 private void crystalAddEvent(long currentCrystal)
		 {
				 Manager.getInstance().setGold(Manager.getInstance().playerManager.getSelfPlayer(), currentCrystal);
			

		 }

		 /// <summary>
		 /// [0] is the self player's gold and [1] is the enemy player's gold, both boxed longs.
		 /// </summary>
		 private void aicrystaladd(object[] obj)
		 {

				 Manager.getInstance().setGold(Manager.getInstance().playerManager.getSelfPlayer(),(long)obj[0]);

				 Manager.getInstance().setGold(Manager.getInstance().playerManager.getEnemyPlayer(),(long)obj[1]);



		 }




		 /// <summary>
		 /// The player id in [3] picks the self or enemy player. Each event raises currentBaseLevel
		 /// by exactly one. The self values are also cached on the manager. Without a Manager, only
		 /// that cache is updated, and the level is not raised.
		 /// </summary>
		 private void upgradeBaseSuccessEvent(object[] obj)
		 {
				 if (Manager.getInstance () != null) {

						 int playerId=(int)obj[3];
						 if(playerId==Manager.getInstance().playerManager.getSelfPlayer().playerId)
						 {
								 Player me=Manager.getInstance().playerManager.getSelfPlayer();
								 me.gold=(long)obj[0];
								 me.goldMax=(long)obj[1];
								 me.baseUpdataPrice=(long)obj[2];
								 JalnoBexManager.defaultManager.baseUpdatePrice=(long)obj[2];
								 JalnoBexManager.defaultManager.baseMaxcCystal=(long)obj[1];
								 JalnoBexManager.defaultManager.baseCurrentCystal =(long)obj[0];

								 me.currentBaseLevel++;
						 }else
						 {
								 Player other=Manager.getInstance().playerManager.getEnemyPlayer();
								 other.gold=(long)obj[0];
								 other.goldMax=(long)obj[1];
								 other.baseUpdataPrice=(long)obj[2];
								 other.currentBaseLevel++;
						 }
				 } else {
						 JalnoBexManager.defaultManager.baseUpdatePrice=(long)obj[2];
						 JalnoBexManager.defaultManager.baseMaxcCystal=(long)obj[1];
						 JalnoBexManager.defaultManager.baseCurrentCystal =(long)obj[0];
				 }

		 }
		 /// <summary>
		 /// Always updates the enemy player, raising both baseLv and currentBaseLevel by one. The
		 /// AI cache on the manager is written whether or not Manager exists.
		 /// </summary>
		 private void aiupgradeBaseSuccessEvent(object[] obj)
		 {
				 
				if (Manager.getInstance() != null) {
						Player enemy=Manager.getInstance().playerManager.getEnemyPlayer();
						enemy.gold=(long)obj[0];
						enemy.goldMax=(long)obj[1];
						enemy.baseUpdataPrice=(long)obj[2];
						enemy.baseLv++;
						
						JalnoBexManager.defaultManager.AIbaseUpdatePrice=(long)obj[2];
						JalnoBexManager.defaultManager.AIbaseMaxcCystal=(long)obj[1];
						JalnoBexManager.defaultManager.AIbaseCurrentCystal =(long)obj[0];


						enemy.currentBaseLevel++;
				} else {
						JalnoBexManager.defaultManager.AIbaseUpdatePrice=(long)obj[2];
						JalnoBexManager.defaultManager.AIbaseMaxcCystal=(long)obj[1];
						JalnoBexManager.defaultManager.AIbaseCurrentCystal =(long)obj[0];
				}

		 }

		 
		 
		 /// <summary>
		 /// Layout: [0] gold (long), [2] player id, [3] card id, [4..6] position as boxed floats,
		 /// [7] level, [8] action type, [9] road id. The card is played first, then that player's
		 /// gold is refreshed and the card's cooldown is reset to its useCD. buildingCardList must
		 /// contain the card id, or the indexer throws.
		 /// </summary>
		 private void usedCardSuccess(object[] obj)
		 {
				 JalnoBexManager.defaultManager.useCard((int)obj[2],(int)obj[3],new Vector3((float)obj[4],(float)obj[5],(float)obj[6]),(int)obj[7],(int)obj[8],(int)obj[9]);
				 if(((int)obj[2])==Manager.getInstance().playerManager.getSelfPlayer().playerId)
				 {
						 Player me=Manager.getInstance().playerManager.getSelfPlayer();
						 me.gold=(long)obj[0];
						 
						 Manager.getInstance().changeResource(me,me.gold,me.goldMax,me.gas,me.gasMax);
						 CardBase card=Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[(int)obj[3]];
						 CardPlayData data=Manager.getInstance().gameManager.getBuildingListInfo()[(int)obj[3]];
						 card.countDownCurrent=data.genericData.useCD;

				 }else
				 {
						 Player other=Manager.getInstance().playerManager.getEnemyPlayer();
						 other.gold=(long)obj[0];

						 Manager.getInstance().changeResource(other,other.gold,other.goldMax,other.gas,other.gasMax);
						 CardBase card=Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList[(int)obj[3]];
						 CardPlayData data=Manager.getInstance().gameManager.getBuildingListInfo()[(int)obj[3]];
						 card.countDownCurrent=data.genericData.useCD;
				 }
				 
		 }


		 private void cardCountDownSucess(int cardId)
		 {

		 }

		/// <summary>
		/// Guide opponents take the manager's guideName, guideAIrace and guideAIMap; ladder, level,
		/// rank, id and grdLv come from data. For an AI opponent, these are replaced by values
		/// derived from the player's own profile.
		/// </summary>
		void startGuideGame(Dictionary<byte,object> playerInfo)
		{
			JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchOpponentDuration = 0.0f;
			JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchTime = 0.0f;
			
			object temp =playerInfo[(byte)1];
			object[] data = (object[])temp;
			
			
			
			JalnoBexManager.defaultManager.enemyPlayerMatch =new PlayerMatch ();
			JalnoBexManager.defaultManager.enemyPlayerMatch.nickname=JalnoBexManager.defaultManager.guideName;
			
			JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=(int)data[7];
			
			
			JalnoBexManager.defaultManager.enemyPlayerMatch.raceType=(CardRaceType)JalnoBexManager.defaultManager.guideAIrace;
			
			JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel=(int)data [10];
			
			JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=(int)data[11];
			
			JalnoBexManager.defaultManager.enemyPlayerMatch.id=(int)data [9];
			
			JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv=(int)data [12];
			
			GamePlayData.GetInstance().SetSelectMapName(JalnoBexManager.defaultManager.guideAIMap);
			if (JalnoBexManager.defaultManager.isAI) {
				int myLadder=GamePlayData.GetInstance().GetPlayerLadder();
				int myTopRank=GamePlayData.GetInstance().GetPlayerLadderTopRank();
				JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel=GamePlayData.GetInstance().GetPlayerLevel();
				JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv=GamePlayData.GetInstance().GetPlayerGrdLv();
				
				if(myLadder==0){ //不入门  ai随机
					JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=myLadder;
					// Random.Range(-50,51) gives -50..50, with a floor of 1. A top rank of 30
					// rolled -45 gives max(1, -15) = 1.
					JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=System.Math.Max(1,myTopRank+UnityEngine.Random.Range(-50,51));
				}else if(myLadder==1){
					// There is an even chance that the AI shows ladder 0 with a rank in 121..499;
					// otherwise it mirrors the player.
					if(UnityEngine.Random.Range(0,2)==0){
						JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=0;
						JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=UnityEngine.Random.Range(121,500);
					}else{
						JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=myLadder;
						JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=myTopRank;
					}
				}else{
					// The AI's ladder is the player's ±1, clamped to 1..15. Ladder 15 rolled +1
					// stays 15, and ladder 2 rolled -1 gives 1.
					JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=System.Math.Min(15,System.Math.Max(1,myLadder+UnityEngine.Random.Range(-1,2)));
					JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=myTopRank;
				}
		}
		int aaa=(int)data [9];
		startGame();
		
		JalnoBexManager.defaultManager.jalnoBexRoomTimer.isSearch=false;
		JalnoBexManager.defaultManager.jalnoBexRoomTimer.isNoSearch=true;
		}


		 /// <summary>
		 /// Opponent data layout: [1] nickname, [7] ladder, [8] race as int, [9] opponent id, [10]
		 /// level, [11] top rank, [12] grdLv. Guide mode goes to startGuideGame and clears
		 /// isStartGuideGame so a later guide game can start again.
		 /// </summary>
		 void getRoomOtherPlayerInfo(Dictionary<byte,object> playerInfo)
		 {

				 
				 
				 if (playerInfo.Count > 0 && playerInfo[(byte)1] != null) {
				 		
				 		
				 		
				 		if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Guide) {

							startGuideGame(playerInfo);
							JalnoBexManager.defaultManager.isStartGuideGame = false;
							return;
						}
				 
						JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchOpponentDuration = 0.0f;
						JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchTime = 0.0f;
				 
						object temp =playerInfo[(byte)1];
						object[] data = (object[])temp;
				 
				 
						JalnoBexManager.defaultManager.enemyPlayerMatch =new PlayerMatch ();
						JalnoBexManager.defaultManager.enemyPlayerMatch.nickname=(string)data[1];
						
						JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=(int)data[7];

				 JalnoBexManager.defaultManager.enemyPlayerMatch.raceType=(CardRaceType)(int)(data[8]);

				 JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel=(int)data [10];

				 	JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=(int)data[11];

				 JalnoBexManager.defaultManager.enemyPlayerMatch.id=(int)data [9];
				 
				 	JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv=(int)data [12];

				if (JalnoBexManager.defaultManager.isAI) {
						int myLadder=GamePlayData.GetInstance().GetPlayerLadder();
						int myTopRank=GamePlayData.GetInstance().GetPlayerLadderTopRank();
						JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel=GamePlayData.GetInstance().GetPlayerLevel();
						JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv=GamePlayData.GetInstance().GetPlayerGrdLv();
						
					Debug.Log (JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv+"JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv "+GamePlayData.GetInstance().GetPlayerGrdLv());
						if(myLadder==0){ //不入门  ai随机
							JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=myLadder;
							JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv=GamePlayData.GetInstance().GetPlayerGrdLv();
							// At ladder 0 the AI rank is drawn from 50..499, unlike the guide
							// path, which centers it on the player's own rank.
							JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=UnityEngine.Random.Range(50,500);
						}else if(myLadder==1){
							if(UnityEngine.Random.Range(0,2)==0){
								JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=0;
								JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=UnityEngine.Random.Range(121,500);
							}else{
								JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=myLadder;
								JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=myTopRank;
							}
						}else{
							JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel=System.Math.Min(15,System.Math.Max(1,myLadder+UnityEngine.Random.Range(-1,2)));
							JalnoBexManager.defaultManager.enemyPlayerMatch.ladderTopRank=myTopRank;
						}
				}
				 int aaa=(int)data [9];
						 // startGame closes the room on the master. The non-Ladder block below
						 // reopens it and publishes the reconnect data.
						 startGame();
						 
						 JalnoBexManager.defaultManager.jalnoBexRoomTimer.isSearch=false;
						 JalnoBexManager.defaultManager.jalnoBexRoomTimer.isNoSearch=true;
				 
						if (GamePlayData.GetInstance().GetSelectGameMode () != GameMode.Ladder) {
								if (PhotonNetwork.isMasterClient) {
										// Both sides build the same id with the master's id first.
										// Master 7 against 9 gives "7_9" on both clients.
										Manager.roomId=GamePlayData.GetInstance().GetPlayerID () + "_" + aaa;
								} else {
										Manager.roomId= aaa + "_" + GamePlayData.GetInstance().GetPlayerID ();
								}

								Hashtable mExpectedCustomRoomProperties = new Hashtable () {
										{ "mt", 1 }, 
										{ "rt", JalnoBexRoomType.eJalnoBexRoomType_1v1 }, 
										{ "krpid", Manager.roomId}, 
										{ "kgmode", GamePlayData.GetInstance().GetSelectGameMode()}
								};
						
						
								// krpid is written and listed for the lobby, and maxPlayers is set
								// to 3. A client that drops can then find this room again through
								// OnConnectedToMaster's reconnect search, which filters on krpid
								// and three players.
								PhotonNetwork.room.SetCustomProperties(mExpectedCustomRoomProperties);
								string[] forRoomProperties_ = { "mt", "rt", "krpid", "kgmode"};
								PhotonNetwork.room.maxPlayers=3;
								PhotonNetwork.room.SetPropertiesListedInLobby(forRoomProperties_);
								PhotonNetwork.room.open = true;
						}
				 }
		 }
		/// <summary>
		/// Increments the Gdi counter, then fills GameSettlementData from a mode-specific array.
		/// Ladder: [0]/[2] ladder after/before, [1]/[3] exp, [4]/[7] exp full, [5]/[6] top rank
		/// before/after, [9]-[14] level data, [8] coin, [15]-[17] dd values. Other modes keep the
		/// current ladder values for both before and after.
		/// </summary>
		void getGameResultInfo(Dictionary<byte,object> gameResultInfo)
		{
			int temp = GamePlayData.GetInstance().GetGdi();
			GamePlayData.GetInstance().SetGdi(++temp);

			object tempGameInfo = gameResultInfo[(byte)1];
			

			if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Ladder) {

				object[] gameInfoList = (object[])tempGameInfo;

				GamePlayData.GetInstance().GameSettlementData.Reset();

				GamePlayData.GetInstance().GameSettlementData.ladderAfter = (int)gameInfoList[0];
				GamePlayData.GetInstance().GameSettlementData.ladderBefore = (int)gameInfoList[2];
				GamePlayData.GetInstance().GameSettlementData.ladderExpAfter = (int)gameInfoList[1];
				GamePlayData.GetInstance().GameSettlementData.ladderExpBefore = (int)gameInfoList[3];
				GamePlayData.GetInstance().GameSettlementData.ladderExpFullAfter = (int)gameInfoList[4];
				GamePlayData.GetInstance().GameSettlementData.ladderExpFullBefore = (int)gameInfoList[7];
				
				
				GamePlayData.GetInstance().GameSettlementData.ladderTopRankBefore=(int)gameInfoList[5];
				GamePlayData.GetInstance().GameSettlementData.ladderTopRankAfter=(int)gameInfoList[6];
				
				GamePlayData.GetInstance().GameSettlementData.levelAfter = (int)gameInfoList[10];
				GamePlayData.GetInstance().GameSettlementData.levelBefore = (int)gameInfoList[9];
				GamePlayData.GetInstance().GameSettlementData.levelExpAfter = (int)gameInfoList[12];
				GamePlayData.GetInstance().GameSettlementData.levelExpBefore = (int)gameInfoList[11];
				GamePlayData.GetInstance().GameSettlementData.levelExpFullAfter = (int)gameInfoList[14];
				GamePlayData.GetInstance().GameSettlementData.levelExpFullBefore = (int)gameInfoList[13];
				
				
				GamePlayData.GetInstance().GameSettlementData.coinAdd = (int)gameInfoList[8];


				Debug.Log((int)gameInfoList[15]+"(int)gameInfoList [15]");
				GamePlayData.GetInstance().GameSettlementData.dd_lv=(int)gameInfoList [15];
				GamePlayData.GetInstance().GameSettlementData.dd_ladder=(int)gameInfoList [16];
				GamePlayData.GetInstance().GameSettlementData.dd_win=(int)gameInfoList [17];
			} else if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore){
				object[] gameInfoList = (object[])tempGameInfo;

				GamePlayData.GetInstance().GameSettlementData.Reset();
				
				GamePlayData.GetInstance().GameSettlementData.ladderAfter =GamePlayData.GetInstance().GetPlayerLadder();
				GamePlayData.GetInstance().GameSettlementData.ladderBefore =(int)GamePlayData.GetInstance().GetPlayerLadder();
				GamePlayData.GetInstance().GameSettlementData.ladderExpAfter = (int)GamePlayData.GetInstance().GetPlayerLadderExp();
				GamePlayData.GetInstance().GameSettlementData.ladderExpBefore =(int)GamePlayData.GetInstance().GetPlayerLadderExp();
				GamePlayData.GetInstance().GameSettlementData.ladderExpFullAfter = (int)GamePlayData.GetInstance().GetPlayerLadderExpFull();
				GamePlayData.GetInstance().GameSettlementData.ladderExpFullBefore =(int)GamePlayData.GetInstance().GetPlayerLadderExpFull();
				
				
				GamePlayData.GetInstance().GameSettlementData.ladderTopRankBefore = GamePlayData.GetInstance().GetPlayerLadderTopRank();
				GamePlayData.GetInstance().GameSettlementData.ladderTopRankAfter = GamePlayData.GetInstance().GetPlayerLadderTopRank();
				
				GamePlayData.GetInstance().GameSettlementData.levelAfter = (int)gameInfoList[2];
				GamePlayData.GetInstance().GameSettlementData.levelBefore = (int)gameInfoList[1];
				GamePlayData.GetInstance().GameSettlementData.levelExpAfter = (int)gameInfoList[4];
				GamePlayData.GetInstance().GameSettlementData.levelExpBefore = (int)gameInfoList[3];
				GamePlayData.GetInstance().GameSettlementData.levelExpFullAfter = (int)gameInfoList[6];
				GamePlayData.GetInstance().GameSettlementData.levelExpFullBefore = (int)gameInfoList[5];
				
				
				GamePlayData.GetInstance().GameSettlementData.coinAdd = (int)gameInfoList[0];

				// [8] and [9] are JSON arrays of SupplyType ints that are counted per type:
				// "[2,2,5]" adds 2 to type 2 and 1 to type 5.
				LitJson.JsonData dic=	LitJson.JsonMapper.ToObject((string)gameInfoList[8]);
				for(int i=0;i<dic.Count;i++)
				{
						if(GamePlayData.GetInstance().GameSettlementData.normalSupplyDic.ContainsKey((SupplyType)(int)dic[i]))
						{
								GamePlayData.GetInstance().GameSettlementData.normalSupplyDic[(SupplyType)(int)dic[i]]+=1;
						}else
						{
								GamePlayData.GetInstance().GameSettlementData.normalSupplyDic.Add((SupplyType)(int)dic[i],1);
						}
				}
				LitJson.JsonData dic2=LitJson.JsonMapper.ToObject((string)gameInfoList[9]);
				Debug.Log(dic2.ToJson()+"........rsts");
				for(int i=0;i<dic2.Count;i++)
						{
								if(GamePlayData.GetInstance().GameSettlementData.exploreSupplyDic.ContainsKey((SupplyType)(int)dic2[i]))
								{
										GamePlayData.GetInstance().GameSettlementData.exploreSupplyDic[(SupplyType)(int)dic2[i]]+=1;
								}else
								{
										GamePlayData.GetInstance().GameSettlementData.exploreSupplyDic.Add((SupplyType)(int)dic2[i],1);
								}
						}

				// [7] is galaxy data. When it is empty, a win only marks explorStarID complete;
				// otherwise the string replaces the player's galaxy data.
				string str=(string)gameInfoList[7];
				if(string.IsNullOrEmpty(str))
				{
					
						if(GamePlayData.GetInstance().GameSettlementData.result==GameResult.Win)
						{
								GamePlayData.GetInstance().SetPlayerGalaxyStarComplete(JalnoBexManager.defaultManager.explorStarID);
										
								}
				}else
				{
				
						GamePlayData.GetInstance().SetPlayerGalaxyData(str);
				}
		}else
		{
								// Other modes: [0] coin, [1]-[6] level before/after, exp and exp
								// full, and [7] dd_lv.
								object[] gameInfoList = (object[])tempGameInfo;
								GamePlayData.GetInstance().GameSettlementData.Reset();
				
								GamePlayData.GetInstance().GameSettlementData.ladderAfter =GamePlayData.GetInstance().GetPlayerLadder();
								GamePlayData.GetInstance().GameSettlementData.ladderBefore =(int)GamePlayData.GetInstance().GetPlayerLadder();
								GamePlayData.GetInstance().GameSettlementData.ladderExpAfter = (int)GamePlayData.GetInstance().GetPlayerLadderExp();
								GamePlayData.GetInstance().GameSettlementData.ladderExpBefore =(int)GamePlayData.GetInstance().GetPlayerLadderExp();
								GamePlayData.GetInstance().GameSettlementData.ladderExpFullAfter = (int)GamePlayData.GetInstance().GetPlayerLadderExpFull();
								GamePlayData.GetInstance().GameSettlementData.ladderExpFullBefore =(int)GamePlayData.GetInstance().GetPlayerLadderExpFull();
								
								
								GamePlayData.GetInstance().GameSettlementData.ladderTopRankBefore = GamePlayData.GetInstance().GetPlayerLadderTopRank();
								GamePlayData.GetInstance().GameSettlementData.ladderTopRankAfter = GamePlayData.GetInstance().GetPlayerLadderTopRank();
								
								GamePlayData.GetInstance().GameSettlementData.levelAfter = (int)gameInfoList[2];
								GamePlayData.GetInstance().GameSettlementData.levelBefore = (int)gameInfoList[1];
								GamePlayData.GetInstance().GameSettlementData.levelExpAfter = (int)gameInfoList[4];
								GamePlayData.GetInstance().GameSettlementData.levelExpBefore = (int)gameInfoList[3];
								GamePlayData.GetInstance().GameSettlementData.levelExpFullAfter = (int)gameInfoList[6];
								GamePlayData.GetInstance().GameSettlementData.levelExpFullBefore = (int)gameInfoList[5];
								
								
								GamePlayData.GetInstance().GameSettlementData.coinAdd = (int)gameInfoList[0];
				GamePlayData.GetInstance().GameSettlementData.dd_lv=(int)gameInfoList [7];
			}
	

			// Listeners of event_settlement_data read the data filled above, so the event must
			// fire last.
			UIGameController.GetInstance().Clear ();

			EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_settlement_data");
		}

		/// <summary>
		/// Builds a six-card AI deck from the pool in data[0]. Each card's level is taken from the
		/// same index of data[1], so both arrays must be parallel and arrive as int[]. A pick is
		/// drawn again while Extensions.Contains finds it already in AIDekID. data[2] names the
		/// behaviour tree.
		/// </summary>
		public void setAICard(Dictionary<byte,object> aiCardInfo)
		{
			object tempData = aiCardInfo[(byte)1];
			object[] data = (object[])tempData;
			int[] AIKaPaiID=(int[])data[0];
			int[] AISpendKaPai=(int[])data[1];
			
		
			
			int[] AIDekID = new int[6];
			int[] AIDekLevel = new int[6];
			System.Random rd = new System.Random();
			for (int i = 0; i < 6; i++) {
				int order = rd.Next(0,AIKaPaiID.Length);
				while(Extensions.Contains(AIDekID,AIKaPaiID[order])){
					order = rd.Next(0,AIKaPaiID.Length);
				}
				AIDekID[i] = AIKaPaiID[order];
				AIDekLevel[i] = AISpendKaPai[order];
			}
			Debug.Log(AIDekID.Length+"aiDek.LengthaiDek.LengthaiDek.Length"+AIDekID);
			
			string behaviourTreeName=(string)data[2];
			
			
			JalnoBexManager.defaultManager.AIDek=AIDekID;
			JalnoBexManager.defaultManager.AIDekLevel=AIDekLevel;
			JalnoBexManager.defaultManager.behaviourTreeName=behaviourTreeName;
		}

		/// <summary>
		/// The raw team array is kept on the manager. Manager is told to read it only if it exists
		/// at that moment.
		/// </summary>
		public void disTeam(Dictionary<byte,object> disTeamInfo)
		{



			object data = disTeamInfo[(byte)1];
			object[] dataList = (object[])data;
			JalnoBexManager.defaultManager.teamObj = dataList;
			if (Manager.getInstance() != null) {
				Manager.getInstance().OnReceiveNdNetSetPlayerListInfo();
			}

		}

		public void gameContDown(Dictionary<byte,object> gamrCountDownInfo)
		{
			object data = gamrCountDownInfo[(byte)1];
			int time =(int)data;
			Manager.getInstance().OnReceiveJalnoBexSetCountDown(time);
			EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_gametime_countdown",time);
		}

		/// <summary>
		/// Explore mode ignores the server's type and map and uses GuideExplore with the manager's
		/// exploreAIMap.
		/// </summary>
		public void gameTypeSetup(Dictionary<byte,object> gameTypeInfo)
		{
			object data = gameTypeInfo[(byte)1];
			object[] dataList = (object[])data;
			
			GameType gameType=(GameType)(int)dataList[0];
			string mapName=(string)dataList[1];
			
			GamePlayData.GetInstance().SetSelectGameType(gameType);
			GamePlayData.GetInstance().SetSelectMapName(mapName);

			if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore) {
				GamePlayData.GetInstance().SetSelectGameType(GameType.GuideExplore);
				GamePlayData.GetInstance().SetSelectMapName(JalnoBexManager.defaultManager.exploreAIMap);
			}
		}




		 /// <summary>
		 /// Every client sets wave from [3] of the first entry. Only the master spawns: each
		 /// entry's [0], [1] and [2] create one unit for AI1 at the Player1 portal and one for AI2
		 /// at the Player2 portal. There is a 0.5 s pause after each entry, so three entries spawn
		 /// at 0, 0.5 and 1.0 s.
		 /// </summary>
		 public IEnumerator createAI(Dictionary<byte,object> aiDataInfo)
		 {

				 object tempData = aiDataInfo[(byte)1];
				 object[] data = (object[])tempData;
				 if (data.Length > 0) {
						 object[] list = (object[])data [0];
						 JalnoBexManager.defaultManager.wave = (int)list [3];
				 }
				if(PhotonNetwork.isMasterClient)
						{
				 	foreach(object item in data)
						{
				 				object[] innerData = (object[])item;
								
				 				Vector2 p1Pos= Manager.getInstance ().mapManager.protals [TeamType.Player1];
								
				 				Vector2 p2Pos= Manager.getInstance ().mapManager.protals [TeamType.Player2];
								
				 				// Portals are stored as tile positions and converted to world
				 				// positions before spawning.
				 				CreateAIHelper.CreateAI (TeamType.AI1, (int)innerData [0],(int)innerData [1],(int)innerData [2] , Manager.getInstance ().mapManager.tilePosToWorldPos(p1Pos));
				 				CreateAIHelper.CreateAI (TeamType.AI2, (int)innerData [0],(int)innerData [1],(int)innerData [2], Manager.getInstance ().mapManager.tilePosToWorldPos(p2Pos));
				 				yield return new WaitForSeconds(0.5f);
				 		}
						
				 }

		 }

	
}
