/*
 * Creates Player objects, keeps them in playerList keyed by network player id, and splits them
 * into left and right lists. The entry for the local Photon player becomes the game manager's and
 * UI manager's selfPlayer. setLeftPlayers clears playerList, so it has to run before
 * setRightPlayers and addAIPlayer, which only add to it. addAIPlayer adds a robot on the right
 * with id -1 and builds its card templates from the deck arrays on JalnoBexManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 玩家管理
/// </summary>
public class PlayerManager {

	private Manager managerLo;
	
	/// <summary>
	/// Read once in the constructor; the halving below uses it as the number of players per side.
	/// </summary>
	private int roomMaxPlayerNum;
	
	/// <summary>
	/// Used only by changeCurrentPlayer in the code here.
	/// </summary>
	private int currentPlayerSerialNum;
	
	public Dictionary<int,Player> playerList = new Dictionary<int, Player>();

    //左阵营的玩家
    public List<Player> leftPlayer = new List<Player>();

    //右阵营的玩家
    public List<Player> rightPlayer = new List<Player>();

    public PlayerManager () {

		managerLo = Manager.getInstance();
		
		roomMaxPlayerNum = managerLo.getRoomMaxPlayerNum();
	}


	public void initPlayer () {
		
	}
	
	
	/// <summary>
	/// 添加一个玩家
	/// </summary>
	public void addPlayer()
	{
		
	}
	
	/// <summary>
	/// 删除一个玩家
	/// </summary>
	public void removePlayer()
	{
		
	}
	
	/// <summary>
	/// 改变玩家阵营
	/// </summary>
	/// <param name="player">要改变的玩家ID</param>
	/// <param name="teamType">目标阵营类型</param>
	public void changeTeam(Player player,TeamType teamType)
	{
		
	}
	
	/// <summary>
	/// 设置当前房间的玩家信息
	/// </summary>
	/// <param name="photonPlayerList">当前房间的玩家列表</param>
	public void setPlayerListInfo(PhotonPlayer[] photonPlayerList)
	{
		playerList.Clear();
		for(int index = 0 ; index < photonPlayerList.Length ; index ++)
		{
			Player initPlayer;
			// Example: with roomMaxPlayerNum 4 and four players, indices 0 and 1 become Player2
			// and indices 2 and 3 become Player1.
			if(index < roomMaxPlayerNum / 2)
			{
				initPlayer = new Player(TeamType.Player2);
			}
			else
			{
				initPlayer = new Player(TeamType.Player1);
			}
			
			initPlayer.playerId = photonPlayerList[index].ID;
			// Overwrites the goldMax that the constructor read from JalnoBexManager.
			initPlayer.goldMax = 200;
			// Two entries with the same ID make Add throw.
			playerList.Add(initPlayer.playerId,initPlayer);
		}
		// The dictionary indexer throws if the local player's ID is not in the list; getSelfPlayer
		// returns null instead.
		managerLo.gameManager.selfPlayer = getPlayer(PhotonNetwork.player.ID);
	}
	
	
	/// <summary>
	/// 获取指定玩家的玩家信息
	/// </summary>
	/// <returns>玩家信息</returns>
	/// <param name="playerId">Player identifier.</param>
	public Player getPlayer(int playerId)
	{
		return playerList[playerId];
	}
	
	/// <summary>
	/// 获取自己的玩家信息（开发模式）
	/// </summary>
	/// <returns>The self player.</returns>
	public Player getSelfPlayer()
	{
		if(playerList.ContainsKey(PhotonNetwork.player.ID))
		{
			return playerList[PhotonNetwork.player.ID];
		}
		
		return null;
	}
	
	/// <summary>
	/// 获取敌方的玩家信息（开发模式）
	/// </summary>
	/// <returns>The enemy player.</returns>
	public Player getEnemyPlayer()
	{
		// Returns the first entry that is not the local player, so with several such entries the
		// result depends on dictionary order, and a lone local player gives null.
		foreach (KeyValuePair<int, Player> kv in playerList)
		{
			if(kv.Key != PhotonNetwork.player.ID)
			{
				return kv.Value;
			}
		}
		return null;
	}
	
	/// <summary>
	/// 更改当前出兵的玩家顺序码
	/// </summary>
	public void changeCurrentPlayer()
	{
		currentPlayerSerialNum++;
		// Counts 0 up to half the room size minus one and wraps: with roomMaxPlayerNum 4 it goes
		// 0, 1, 0. With a maximum of 3 or less it stays at 0.
		if(currentPlayerSerialNum >= roomMaxPlayerNum / 2)
		{
			currentPlayerSerialNum = 0;
		}
	}
	
	/// <summary>
	/// 设置左边玩家玩家列表
	/// </summary>
	public void setLeftPlayers(int[] players)
	{
		playerList.Clear();
		leftPlayer.Clear ();
		for(int index = 0 ; index < players.Length ; index ++)
		{
			Player initPlayer = new Player(TeamType.Player1);
			initPlayer.playerId = players[index];
            // These values from goldEditor replace the starting gold and gas the Player
            // constructor set.
            initPlayer.gold = Manager.getInstance().goldEditor.initGold;
            initPlayer.gas = Manager.getInstance().goldEditor.initGas;
            leftPlayer.Add(initPlayer);
			if(PhotonNetwork.player.ID == players[index])
			{
				// leftPlayer was cleared and grows by one per loop pass, so leftPlayer[index] is
				// the player just added.
				managerLo.gameManager.selfPlayer = leftPlayer[index];
				managerLo.uiManager.selfPlayer = managerLo.gameManager.selfPlayer;

			}
			playerList.Add(initPlayer.playerId,initPlayer);
		}
	}
	
	/// <summary>
	/// 设置右边玩家的玩家列表
	/// </summary>
	public void setRightPlayers(int[] players)
	{
		rightPlayer.Clear();
        for(int index = 0 ; index < players.Length ; index ++)
        {
            Player initPlayer = new Player(TeamType.Player2);
            initPlayer.playerId = players[index];
            initPlayer.gold = Manager.getInstance().goldEditor.initGold;
            initPlayer.gas = Manager.getInstance().goldEditor.initGas;
            rightPlayer.Add(initPlayer);
            if(PhotonNetwork.player.ID == players[index])
            {
                managerLo.gameManager.selfPlayer = rightPlayer[index];
                managerLo.uiManager.selfPlayer = managerLo.gameManager.selfPlayer;
            }
            Debug.Log(initPlayer.playerId + "player.playerid");
            // rightPlayer is cleared but playerList is not, so an id already added by
            // setLeftPlayers makes Add throw.
            playerList.Add(initPlayer.playerId, initPlayer);
        }
    }
	
    /// <summary>
    /// 添加一个机器人
    /// </summary>
    public void addAIPlayer()
    {
        PlayerPrefs.SetString("AISettle", "false");
        // The isAi constructor gives the robot no starting gold or gas.
        Player initPlayer = new Player(TeamType.Player2, true);
        if(!JalnoBexManager.defaultManager.isReplay)
        {
            // In replays no AIManager is spawned, but the robot player and its cards are still set
            // up.
            GameObject.Instantiate(GameSceneResourScript.AIManager);
        }
        initPlayer.playerId = -1;
        rightPlayer.Add(initPlayer);
        PlayerPrefs.SetInt("AISettleID", initPlayer.playerId);
        // The guard stops a second call from throwing on key -1, but rightPlayer still gains
        // another entry each time.
        if(!playerList.ContainsKey(-1))
        {
            playerList.Add(-1, initPlayer);
        }
        for (int i = 0; i < JalnoBexManager.defaultManager.AIDek.Length;i++)
        {
            // AIDekLevel is read in parallel with AIDek, so it must be at least as long.
            CardData cardData = GamePlayData.GetInstance().GetCardData(JalnoBexManager.defaultManager.AIDek[i], JalnoBexManager.defaultManager.AIDekLevel[i]);
            CardBase cardBase;
            switch (cardData.genericData.funcType)
            {
                case CardFuncType.Soldier:
                    cardBase = new SoldierCard();
                    break;
                case CardFuncType.Magic:
                    cardBase = new MagicCard();
                    break;
                default:
                    cardBase = new CardBase();
                    break;
            }
            cardBase.soldierBaseName = cardData.genericData.soldierBaseName;
            cardBase.name2 = cardData.genericData.name2;
            cardBase.funcType = cardData.genericData.funcType;
            cardBase.crystalPrice = cardData.genericData.crystalPrice;

            cardBase.soldierNum = cardData.genericData.prodNum;
            cardBase.cardId = cardData.genericData.id;
            cardBase.countDown = cardData.genericData.useCD;
            cardBase.countDownCurrent = 0;
            cardBase.gasPrice = cardData.genericData.gasPrice;

            cardBase.level = cardData.currentLevelData.level;

            if (cardBase.funcType == CardFuncType.Magic)
            {
                cardBase.soldierModel = GameSceneResourScript.apocalypsePrefab;
            }
            else
            {
                cardBase.soldierModel = GameSceneResourScript.soldierModels[cardBase.name2];
            }

            cardBase.countDownCurrent = 0;

            cardBase.range = cardData.genericData.range;
            cardBase.buffDuration = cardData.currentLevelData.buffDuration;
            // Only the first extValue entry is parsed here, and buffParm2 and buffParm3 stay
            // unset.
            cardBase.buffParm1 = float.Parse(cardData.currentLevelData.extValue[0]);
            cardBase.magicNum = cardData.currentLevelData.magicNum;
            cardBase.gasPrice = cardData.genericData.gasPrice;

            Debug.Log(cardData.genericData.id + "cardData.genericData.idcardData.genericData.idcardData.genericData.idcardData.genericData.id");

            // The templates go to whichever player getEnemyPlayer finds first, which may not be
            // the robot if another non-local player is already listed; a repeated card id makes
            // Add throw.
            Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList.Add(cardData.genericData.id, cardBase);

        }
    }

}
