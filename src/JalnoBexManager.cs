/*
 * Holds match and networking state in one shared instance, defaultManager, and wraps the Photon
 * calls that start, play and end a match. Matchmaking starts with connectMasterServerAdress, after
 * which connectedToMaster either joins a random 1v1 room or rejoins the room tagged with
 * Manager.roomId. AI matches are set up by filling the explore or guide fields (OnGuide fills the
 * guide ones) and then calling the matching send method, which parses the deck strings and raises
 * an event. In-game actions go out as RPCs on photonView, which must be assigned first, or as
 * EventCode events.
 */
using UnityEngine;
using System.Collections;
using GALRARIX.GAME;
using System;
using System.Collections.Generic;
using BrareRa;
/// <summary>
/// 游戏服务管理类
/// </summary>
public class JalnoBexManager
{
    public PlayerMatch selfPlayerMatch;
    public PlayerMatch enemyPlayerMatch;
    public JalnoBexRoomType currentRoomType { get; internal set; }

    public int wave=1;


    public int[] AIDek;
    public int[] AIDekLevel;
    public string behaviourTreeName;

    public object[] teamObj;
    public bool isDisTedam=false;
    public bool isReconnect = false;
    public bool isAI = false;
    public bool isReplay = false;

    // ladder

    //Freebase
    public long baseUpdatePrice;
    public long baseMaxcCystal;
    public long baseCurrentCystal;

    public long AIbaseUpdatePrice;
    public long AIbaseMaxcCystal;
    public long AIbaseCurrentCystal;
    // 互斥变量 
    public bool UnMasterIsReady = false; //true是这个房间会进入主界面
    public bool UnMasterIsReadyTemp = false;
    public bool isSwitchMaster = false;


    public bool isPromiseFight = false;
    public bool isPromiseInitiate = false;

    //exploreAI
    public string exploreAItree;
    public string exploreAIDeck;
    public string exploreAICardLv;
    public string exploreAIMap;
    public string exploreName;
    public int explorAIrace;
    public int explorStarID;
    public bool isStartExploreGame = false;


    // guideName
    public string guideAItree;
    public string guideAIDeck;
    public string guideAICardLv;
    public string guideAIMap;
    public string guideName;
    public int guideAIrace;
    public int guideStarID;
    public bool isStartGuideGame = false;


    // ladder
    public string ladderAItree;
    public string ladderAIDeck;
    public string ladderAICardLv;
    public string ladderAIMap;
    public int ladderAIrace;

    public bool isGameEndJump;

    public PhotonView photonView;


    /// <summary>
    /// 本地创建单例管理类
    /// </summary>
    private JalnoBexManager()
    {
        
    }
    /// <summary>
    /// The only instance, since the constructor is private; methods reach shared state through
    /// defaultManager, which here is the same object as this.
    /// </summary>
    public static readonly JalnoBexManager defaultManager = new JalnoBexManager();

    public JalnoBexRoomTimer jalnoBexRoomTimer;

    public List<byte[]> gameData = new List<byte[]>();
    /// <summary>
    /// 加入随机房间
    /// </summary>
    /// <param name="roomType">房间类型</param>
    public void JoinRandomRoom(JalnoBexRoomType roomType)
    {
       

        // The ladder value, not the player level, bounds the search in both branches.
        int playerLevel = GamePlayData.GetInstance().GetPlayerLadder();
        if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Ladder)
        {
            TypedLobby typedLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
            // Matches SQL-lobby rooms whose C0 property is below and C1 property is above the
            // ladder value; e.g. ladder 7 gives "C0 <  7 AND C1 > 7".
            string sqlLobbyFilter = "C0 <  " + playerLevel + " AND C1 > " + playerLevel + "";

            PhotonNetwork.JoinRandomRoom(null, (byte)GetMaxPlayers(roomType), MatchmakingMode.RandomMatching, typedLobby, sqlLobbyFilter, null);
        }
        else
        {
            // Other modes filter rooms on the custom properties from GenerateCustomRoomProperties:
            // map type, room type and game mode.
            PhotonNetwork.JoinRandomRoom(GenerateCustomRoomProperties(roomType), (byte)GetMaxPlayers(roomType));
        }
        currentRoomType = roomType;
        defaultManager.jalnoBexRoomTimer.isNoSearch = false;
       
    }

    /// <summary>
    /// 获取指定阵营玩家ID
    /// </summary>
    /// <param name="teamType">阵营类型</param>
    /// <returns></returns>
    public int[] GetTeamPlayerIDs(JalnoBexTeamType teamType)
    {
        // Stays empty when the room has no entry for that team.
        int[] teamPlayerIDs=new int[0];
        string teamPlayerIdsField = JalnoBexRoomPropertyKey.kLeftTeamPlayerIDs;
        if (teamType == JalnoBexTeamType.eJalnoBexTeamType_Right)
        {
            teamPlayerIdsField = JalnoBexRoomPropertyKey.kRightTeamPlayerIDs;
        }
        if (PhotonNetwork.room.customProperties.ContainsKey(teamPlayerIdsField))
        {
            // The property is a dash-joined ID list: "12-34" gives [12, 34]; an empty or
            // non-numeric part makes int.Parse throw.
            string tempStr=(string)PhotonNetwork.room.customProperties[teamPlayerIdsField];
            string[] strArray = tempStr.Split('-');
            teamPlayerIDs = new int[strArray.Length];
            for (int i = 0; i < strArray.Length; i++)
            {
                Debug.Log(strArray[i]+"sArray");
                teamPlayerIDs[i] = int.Parse(strArray[i]);
            }
          
        }
        return teamPlayerIDs;
    }

    /// <summary>
    /// 自定义游戏参数
    /// </summary>
    /// <param name="roomType"></param>
    /// <returns></returns>
    public ExitGames.Client.Photon.Hashtable GenerateCustomRoomProperties(JalnoBexRoomType roomType)
    {
        int playerLevel = GamePlayData.GetInstance().GetPlayerLadder();
        List<int> levelList = new List<int>();
        // Builds the band of levels around the ladder value: for ladder 3, i=0..5 gives 3,2,1,0
        // (negatives skipped) and i=6..10 gives 4,5,6,7,8, each upper entry kept only while
        // playerLevel+i-4 is at most 15.
        for (int i = 0; i <= 10; i++)
        {
            if (i < 6)
            {
                if (playerLevel - i >= 0)
                {
                    levelList.Add(playerLevel - i);
                }
                
            }
            else
            {    if (playerLevel+i-4  <= 15)
            {
                levelList.Add(playerLevel + i - 5);
            }
              
            }
        }
        ExitGames.Client.Photon.Hashtable customGameProperties;
        if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Ladder)
        {
            customGameProperties = new ExitGames.Client.Photon.Hashtable
            {
                {JalnoBexRoomPropertyKey.kMapType, 1},
                {JalnoBexRoomPropertyKey.kRoomType, roomType},
                {JalnoBexRoomPropertyKey.kGameMode, GamePlayData.GetInstance().GetSelectGameMode()}
            };

            // In ladder mode each level is also added as a property whose key and value are the
            // same string, e.g. "4" and "4".
            foreach (int level in levelList)
            {
                customGameProperties.Add(level + string.Empty, level + string.Empty);
            }
        }
        else
        {
            customGameProperties = new ExitGames.Client.Photon.Hashtable
            {
                {JalnoBexRoomPropertyKey.kMapType, 1},
                {JalnoBexRoomPropertyKey.kRoomType, roomType},
                {JalnoBexRoomPropertyKey.kGameMode, GamePlayData.GetInstance().GetSelectGameMode()}
            };
        }
       

        return customGameProperties;
    }

    public void sendStartExploreGameEvent()
    {

        // Prepares a local AI match: the opponent is a fresh PlayerMatch and the search timer is
        // zeroed and stopped.
        defaultManager.enemyPlayerMatch = new PlayerMatch();
        defaultManager.enemyPlayerMatch.raceType = CardRaceType.Nature;
        defaultManager.isAI = true;
        defaultManager.jalnoBexRoomTimer.startGame();
        defaultManager.jalnoBexRoomTimer.searchOpponentDuration = 0;
        defaultManager.jalnoBexRoomTimer.searchTime = 0f;
        defaultManager.jalnoBexRoomTimer.isSearch = false;
        byte eventCode = EventCode.ADDEXPLOREAI;
        bool reliable = true;
        int[] temp = new int[6];
        // The deck string is a bracketed list such as "[1,2,3,4,5,6]": the first and last
        // characters are dropped and the rest split on commas. Fewer than six entries leave zeros
        // at the end; more than six overrun the array.
        string[] aa = exploreAIDeck.Substring(1, exploreAIDeck.Length - 2).Split(',');
        for (int i = 0; i < aa.Length; i++)
        {
            temp[i] =Convert.ToInt32(aa[i]);
        }
        int[] cardLv = new int[6];
        string[] bb = exploreAICardLv.Substring(1, exploreAICardLv.Length - 2).Split(',');
        for (int i = 0; i < bb.Length; i++)
        {
            cardLv[i] = Convert.ToInt32(bb[i]);
        }
        // Receivers get the content in this order: deck IDs, behaviour tree name, card levels, map
        // name.
        object[] contents = new object[] { temp, exploreAItree, cardLv, exploreAIMap};
        PhotonNetwork.RaiseEvent(eventCode, contents, reliable, null);
        defaultManager.UnMasterIsReady = true;
        defaultManager.UnMasterIsReadyTemp = true;
    }

    public void OnGuide(int level)
    {
        // Level 2 uses AI table entry 19; any other level uses entry 18.
        int levelInt = 18;
        if (level == 2)
        {
            levelInt = 19;
        }
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        GamePlayData.GetInstance().SetSelecGameMode(GameMode.Guide);
        GamePlayData.GetInstance().SetSelectGameType(GameType.GuideExplore);
        defaultManager.guideAItree = GamePlayData.GetInstance().getAIManager()[levelInt].BehaviorTree;
        defaultManager.guideAIDeck = GamePlayData.GetInstance().getAIManager()[levelInt].Deck;
        // Guide opponents play all six cards at level 1 on the normal map.
        defaultManager.guideAICardLv = "[1,1,1,1,1,1]";
        defaultManager.guideAIMap = "normal.kfmap";
        defaultManager.guideName = "新兵训练师沃里克";
        defaultManager.guideAIrace = (int)GamePlayData.GetInstance().getAIManager()[levelInt].Race;
        // Only fills fields; sendStartGuideGameEvent reads them afterwards to raise the event that
        // starts the game.
        defaultManager.isStartExploreGame = false;

    }

    /// <summary>
    /// Same steps as sendStartExploreGameEvent, but reads the guide fields and raises ADDGuideAI.
    /// </summary>
    public void sendStartGuideGameEvent()
    {

        defaultManager.enemyPlayerMatch = new PlayerMatch();
        defaultManager.enemyPlayerMatch.raceType = CardRaceType.Nature;
        defaultManager.isAI = true;
        defaultManager.jalnoBexRoomTimer.startGame();
        defaultManager.jalnoBexRoomTimer.searchOpponentDuration = 0;
        defaultManager.jalnoBexRoomTimer.searchTime = 0;
        defaultManager.jalnoBexRoomTimer.isSearch = false;
        byte eventCode = EventCode.ADDGuideAI;
        bool reliable = true;
        int[] temp = new int[6];
        string[] aa = guideAIDeck.Substring(1, guideAIDeck.Length - 2).Split(',');
        for (int i = 0; i < aa.Length; i++)
        {
            temp[i] = Convert.ToInt32(aa[i]);
        }
        int[] cardLv = new int[6];
        string[] bb = guideAICardLv.Substring(1, guideAICardLv.Length - 2).Split(',');
        for (int i = 0; i < bb.Length; i++)
        {
            cardLv[i] = Convert.ToInt32(bb[i]);
        }
        object[] contents = new object[] { temp, guideAItree, cardLv, guideAIMap };
        PhotonNetwork.RaiseEvent(eventCode, contents, reliable, null);
        defaultManager.UnMasterIsReady = true;
        defaultManager.UnMasterIsReadyTemp = true;
    }

    public void connectedToMaster()
    {
        // A fresh connection searches for a random 1v1 room; a reconnect instead looks for the
        // room carrying Manager.roomId.
        if (!defaultManager.isReconnect)
        {
            defaultManager.JoinRandomRoom(JalnoBexRoomType.eJalnoBexRoomType_1v1);
        }
        else
        {
            ExitGames.Client.Photon.Hashtable customGameProperties;
            customGameProperties = new ExitGames.Client.Photon.Hashtable
           {
               {JalnoBexRoomPropertyKey.kMapType, 1},
               {JalnoBexRoomPropertyKey.kRoomType, JalnoBexRoomType.eJalnoBexRoomType_1v1},
               {JalnoBexRoomPropertyKey.kRoomPlayerId, Manager.roomId},
                {JalnoBexRoomPropertyKey.kGameMode, GamePlayData.GetInstance().GetSelectGameMode()}
           };
            // The reconnect flags are cleared before the join request, so a later connect goes
            // back to normal matchmaking.
            defaultManager.isReconnect = false;
            Manager.getInstance().isConnect = false;
            Manager.getInstance().checkConnectTimeTemp = 0;
            PhotonNetwork.JoinRandomRoom(customGameProperties, 3);
            
        }
    }

    /// <summary>
    /// 返回最大玩家数量
    /// </summary>
    /// <param name="roomType">房机类型</param>
    /// <returns></returns>
    public int GetMaxPlayers(JalnoBexRoomType roomType)
    {
        // An unknown room type logs an error and returns 0, which callers then pass on as the max
        // player count.
        int maxPlayers = 0;
        switch (roomType)
        {
            case JalnoBexRoomType.eJalnoBexRoomType_1v1:
                maxPlayers = 2;
                break;
            case JalnoBexRoomType.eJalnoBexRoomType_2v2:
                maxPlayers = 4;
                break;
            case JalnoBexRoomType.eJalnoBexRoomType_3v3:
                maxPlayers = 6;
                break;
            default:
                Debug.LogError("不存在该类型的房间!");
                break;
        }
        return maxPlayers;
    }

    public void useCard(int playerIdInRoom, int cardId, Vector3 pos, int cardLevel, int useCardActionType, int roadElementId)
    {
        // Sent to all clients including this one, so the local player's card also takes effect
        // through OnPlayerUseCard.
        photonView.RPC("OnPlayerUseCard", PhotonTargets.All, playerIdInRoom, cardId, pos, cardLevel, useCardActionType, roadElementId);
    }


    public void StartGame(int gdi)
    {

        byte eventCode = EventCode.STARTGAMEEvent;
        bool reliable = true;
        object[] contents = new object[] { gdi };
        PhotonNetwork.RaiseEvent(eventCode, contents, reliable, null);
    }

    ///  <summary>
    /// 设置游戏胜利者
    /// </summary>
    /// <param name="winner">胜利者ID</param>
    public void SetGameWinner(int winner, bool isDraw)
    {
        // AllViaServer routes the winner RPC through the server, so every client, this one
        // included, receives it; the winner is also stored in the room properties under
        // kGameWinner.
        photonView.RPC("OnGameWinner", PhotonTargets.AllViaServer, winner, isDraw);
        Room room = PhotonNetwork.room;
        ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable
        {
            { JalnoBexRoomPropertyKey.kGameWinner, winner }
        };
        room.SetCustomProperties(hashtable, null, false);
        if (defaultManager.isAI)
        {
            AiManager.defaultMgr.stopAI();
        }
    }

    // 通知非主机用户游戏已经获得开始数据：开始游戏，数据加载。
    public void brocastUnMasterClientIsReaday()
    {
        photonView.RPC("UnMasterClientIsReaday", PhotonTargets.Others);
    }


    public void beAttackAnima(int attackerSoldierId, int beAttackerSoldierId)
    {
        photonView.RPC("OnBeAttack", PhotonTargets.Others, attackerSoldierId, beAttackerSoldierId);
    }

    public void statusChange(int soldierId, int status)
    {
        photonView.RPC("OnSoldierStatusChange", PhotonTargets.Others, soldierId, status);
    }


    public void eatProp(Vector2 propPos, TeamType teamType)
    {
        photonView.RPC("OnPropEat", PhotonTargets.All, propPos, teamType);
    }

    /// <summary>
    /// 末日审判使用
    /// </summary>
    /// <param name="rightSpawnPosition"></param>
    public void lastAttack(Vector2 rightSpawnPosition)
    {
        byte eventCode = EventCode.ISLASTATTACK;
        bool reliable = true;
        // The payload is a one-element array left null.
        object[] contents = new object[1];
        PhotonNetwork.RaiseEvent(eventCode, contents, reliable, null);
        Dictionary<int, int> buildIngCardDic = new Dictionary<int, int>();
        // In AI games the levels come from the enemy player's building cards themselves; otherwise
        // from the local player's stored card levels in GamePlayData, keyed by the same card IDs.
        if (defaultManager.isAI)
        {
            foreach (KeyValuePair<int, CardBase> kev in Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList)
            {
                buildIngCardDic.Add(kev.Key, kev.Value.level);
            }

        }
        else {

            foreach (KeyValuePair<int, CardBase> kev in Manager.getInstance().playerManager.getSelfPlayer().buildingCardList)
            {
                buildIngCardDic.Add(kev.Key, GamePlayData.GetInstance().GetPlayerCardLevel(kev.Key));
            }
        }

        // Sent to the other clients only, after the event above.
        photonView.RPC("LastAttack", PhotonTargets.Others, rightSpawnPosition, buildIngCardDic);
        if (defaultManager.isAI)
        {
            AiManager.defaultMgr.stopAI();
        }
    }

    /// <summary>
    /// 发送表情
    /// </summary>
    /// <param name="expression"></param>
    /// <param name="teamType"></param>
    public void sendExpression(string expression, int teamType)
    {
        photonView.RPC("showExpression", PhotonTargets.All, expression, teamType);
    }

    /// <summary>
    /// 元素转换前
    /// </summary>
    /// <param name="elementId"></param>
    public void elementChangeForward(int elementId)
    {
        photonView.RPC("elementChangeForward", PhotonTargets.All, elementId);
    }

    /// <summary>
    /// 发送游戏结果
    /// </summary>
    /// <param name="winerId"></param>
    /// <param name="isDraw"></param>
    /// <param name="gameRunTime"></param>
    /// <param name="isSurrender"></param>
    /// <param name="isCheat"></param>
    /// <param name="isCompensate"></param>
    public void sendGameResult(int winerId, bool isDraw, double gameRunTime, bool isSurrender, bool isCheat, bool isCompensate)
    {
        byte eventCode = EventCode.GAMERESULT;  //输赢
        // When the local player wins with fewer than four career wins, guide data is updated over
        // HTTP before the result goes out.
        if (winerId == Manager.getInstance().playerManager.getSelfPlayer().playerId && GamePlayData.GetInstance().GetPlayerCareerWin() < 4)
        {
            BrareRa.HttpHelper.UpdateGuideData(null);
        }
        bool reliable = true;
        object[] contents;
        // Run time is capped at 180 seconds and truncated to whole seconds: 245.7 becomes 180,
        // 95.9 becomes 95.
        if ((int)gameRunTime > 180)
        {
            gameRunTime = 180;
        }

        // Surrender and cheat go out as 0 or 1 integers while isCompensate stays a bool; the
        // explore star ID is appended in every game mode.
        contents = new object[] { winerId, isDraw, (int)gameRunTime, Convert.ToInt32(isSurrender), Convert.ToInt32(isCheat), isCompensate, JalnoBexManager.defaultManager.explorStarID };

        PhotonNetwork.RaiseEvent(eventCode, contents, reliable, null);

    }

    /// <summary>
    /// 添加AI
    /// </summary>
    public void addAI()
    {
        byte eventCode = EventCode.ADDAI;

        bool reliable = true;
        object[] contents = new object[2];
        PhotonNetwork.RaiseEvent(eventCode, contents, reliable, null);
    }


    /// <summary>
    /// 创建房间
    /// </summary>
    public void createPromiseFightRoom(int promisePlayerId)
    {
        connectMasterServerAdress();
        isPromiseFight = true;
       
    }

    /// <summary>
    /// 加入房间
    /// </summary>
    public void joinPromiseFightRoom(int promisePlayerId)
    {
        connectMasterServerAdress();
        isPromiseFight = true;
    }

    /// <summary>
    /// 私聊房间需要的参数 require
    /// </summary>
    /// <param name="treeName"></param>
    /// <param name="mapName"></param>
    public void setExploreRoomParm(string treeName, string mapName)
    {
        
    }


    // 连接后台服务器
    public static void connectMasterServerAdress()
    {
        // The protocol is written to the settings and switched before connecting, each with its
        // own port: "TCP" uses 4530, while "UDP" and any other value use UDP on 5055.
        switch (GamePlayData.GetInstance().getPhoton_c())
        {
            case "TCP":
                PhotonNetwork.PhotonServerSettings.Protocol = ExitGames.Client.Photon.ConnectionProtocol.Tcp;
                PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Tcp);
                PhotonNetwork.ConnectToMaster(Utils.PHOTON_ADRESS, 4530, "LoadBalancing", "1");
                break;
            case "UDP":
                PhotonNetwork.PhotonServerSettings.Protocol = ExitGames.Client.Photon.ConnectionProtocol.Udp;
                PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Udp);
                PhotonNetwork.ConnectToMaster(Utils.PHOTON_ADRESS, 5055, "LoadBalancing", "1");
                break;
            default:
                PhotonNetwork.PhotonServerSettings.Protocol = ExitGames.Client.Photon.ConnectionProtocol.Udp;
                PhotonNetwork.SwitchToProtocol(ExitGames.Client.Photon.ConnectionProtocol.Udp);
                PhotonNetwork.ConnectToMaster(Utils.PHOTON_ADRESS, 5055, "LoadBalancing", "1");
                break;

        }

    }
}
