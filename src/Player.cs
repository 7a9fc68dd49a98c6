/*
 * Holds one side's state: its resources, the teams it fights and counts as friends, and the card
 * templates it can play. The one-team constructor sets the starting resources from JalnoBexManager
 * and fills five empty build slots. It creates one card template per equipped card in
 * GamePlayData, keyed by card id, and reads the first base-upgrade entry from goldEditor. The
 * constructor that takes isAi sets only the manager, the team and the team lists. addCard builds a
 * card from the game manager's building list and sends it through spawnProduct to the spawn
 * routine for the left or right side. changeResource and setGold overwrite values and do no limit
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;


/**建造物品 可被引用 */
public class Player
{
	/**阵营 */
	public TeamType teamType;


	/**资源 */
	public long gold;  //开发者已经改成游戏里的获得的金额
	public long goldMax; //贮存上线
	public long gps;
	public long gas; //开发者已经改成游戏里汽油
	public long gasMax; //汽油
	public long baseUpdataPrice;

	

	/// <summary>
	/// createTargetTypeList fills targetTypeList and createFriendTypeList fills friendTypeList. For
	/// Player2 the target step also adds AI2, so friendTypeList ends as [AI2, Player2].
	/// </summary>
	public List<TeamType> targetTypeList = new List<TeamType>();
	public List<TeamType> friendTypeList = new List<TeamType>();
	public List<TeamType> targetTypeDefenceList = new List<TeamType>();

	/// <summary>
	/// PlayerManager sets this after construction; the robot player gets -1.
	/// </summary>
	public int playerId;

	public int accountPlayerId;

    public int currentBaseLevel = 1;

	/**可建造的物品 */
	public List<CardBase> buildList;
	/**当前能造的数量 */
	private int canBuildNum = 5;

    //生成兵的时间是1秒
	public float productTime = 1f;

	private Manager manager;
	
	/**
	 * 当可放卡片有变化时，会更新此项数据。（此段兼容旧UI代码，慢慢取消此项功能）
	 */
	public Dictionary<int, CardBase> buildingCardList = new Dictionary<int, CardBase>();

    //当前是第几等级
    public int baseLv;
    public int maxBaseLv;

    /// <summary>
    /// This constructor leaves gold, gas and the upgrade fields at zero and buildList null.
    /// buildingCardList is still an empty dictionary from its field initializer, so cards can be
    /// added to it later.
    /// </summary>
    public Player(TeamType type, bool isAi)
    {
        manager = Manager.getInstance();

        teamType = type;

        createTargetTypeList();
        createFriendTypeList();
    }
	/**构造函数，传入队伍类型 */
	public Player(TeamType teamType)
	{
		// Starting values come from JalnoBexManager; callers such as setLeftPlayers then replace
		// gold.
		initPlayerGold();

		manager = Manager.getInstance();
		
		
		this.teamType = teamType;
		
		
		
		
		
		// Five null slots, one per build position; removeBuild writes null into a slot, so its
		// index must be 0 to 4.
		buildList = new List<CardBase>(canBuildNum);
		for(int i = 0;i < canBuildNum;i++)
		{
			buildList.Add(null);
		}
		
		buildingCardList = new Dictionary<int, CardBase>();
		
		// The cards equipped for the currently selected race decide which templates this player
		// gets.
		List<int> playerCardIDList = GamePlayData.GetInstance().GetPlayerCardEquipIDList(GamePlayData.GetInstance().GetSelectCardRaceType());

		foreach (var item in playerCardIDList)
		{
			// Each card is read at the level the player owns it at, and currentLevelData supplies
			// the level-dependent fields below.
			CardData cardData = GamePlayData.GetInstance().GetCardData(item, GamePlayData.GetInstance().GetPlayerCardLevel(item));

			CardBase cardBase;
			switch (cardData.genericData.funcType)
			{
				case CardFuncType.Soldier :
					cardBase = new SoldierCard();
					break;
				case CardFuncType.Magic :
					cardBase = new MagicCard();
				break;
				default :
					cardBase = new CardBase();
				break;
			}
			cardBase.soldierBaseName = cardData.genericData.soldierBaseName;
			cardBase.name2 = cardData.genericData.name2;
			cardBase.funcType = cardData.genericData.funcType;
			cardBase.attackAround = cardData.genericData.atkAround;
			cardBase.crystalPrice = cardData.genericData.crystalPrice;
			cardBase.soldierNum = cardData.genericData.prodNum;
			cardBase.cardId = cardData.genericData.id;
			cardBase.countDown = cardData.genericData.useCD;
            cardBase.level = cardData.currentLevelData.level;
			cardBase.countDownCurrent = 0;
			cardBase.gasPrice = cardData.genericData.gasPrice;
			if(cardBase.funcType == CardFuncType.Magic)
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
			// All three extValue entries must parse as floats or construction throws.
			cardBase.buffParm1 = float.Parse(cardData.currentLevelData.extValue[0]);
			cardBase.buffParm2 = float.Parse(cardData.currentLevelData.extValue[1]);
			cardBase.buffParm3 = float.Parse(cardData.currentLevelData.extValue[2]);
			cardBase.magicNum = cardData.currentLevelData.magicNum;
			cardBase.gasPrice = cardData.genericData.gasPrice;
		
			// Dictionary.Add throws if the equip list holds the same card id twice.
			buildingCardList.Add(cardData.genericData.id, cardBase);
		}
		
        // Entry 0 of the upgrade table is the first base level, and its cost replaces the
        // baseUpdataPrice set by initPlayerGold.
        maxBaseLv = Manager.getInstance().goldEditor.baseUpdataCostsNum;
        gps = Manager.getInstance().goldEditor.baseUpdataCosts[0].gps;
        baseUpdataPrice = Manager.getInstance().goldEditor.baseUpdataCosts[0].cost;


        createTargetTypeList();
		createFriendTypeList();
	}

	void initPlayerGold()
	{
		gold = JalnoBexManager.defaultManager.baseCurrentCystal;
		goldMax = JalnoBexManager.defaultManager.baseMaxcCystal;
		baseUpdataPrice = JalnoBexManager.defaultManager.baseUpdatePrice;

	}

	void createTargetTypeList()
	{
		switch(teamType)
		{
		case TeamType.Player1:
			targetTypeList.Add(TeamType.Player2);
			break;
		case TeamType.Player2:
			targetTypeList.Add(TeamType.Player1);
			friendTypeList.Add(TeamType.AI2);
			break;
		case TeamType.AI1:
			targetTypeList.Add(TeamType.Player1);
			break;
		case TeamType.AI2:
			targetTypeList.Add(TeamType.Player2);
			break;
		}
	}

	void createFriendTypeList()
	{
		switch(teamType)
		{
		case TeamType.Player1:
			friendTypeList.Add(TeamType.Player1);
			break;
		case TeamType.Player2:
			friendTypeList.Add(TeamType.Player2);
			break;
		case TeamType.AI1:
			friendTypeList.Add(TeamType.AI1);
			break;
		case TeamType.AI2:
			friendTypeList.Add(TeamType.AI2);
			break;
		}
	}
	
	/// <summary>
	/// cardLevel counts from 1, as levelDataList[cardLevel - 1] shows, and the playerId argument is
	/// passed on unchanged, separate from this player's field.
	/// </summary>
	public void addCard(int playerId, int cardId,Vector3 pos,int cardLevel,int useCardActionType,int roadElementId)
	{
		CardPlayData cardPlayData = Manager.getInstance().gameManager.getBuildingListInfo()[cardId];
		CardBase cardBase;
		switch (cardPlayData.genericData.funcType)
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
		cardBase.soldierBaseName = cardPlayData.genericData.soldierBaseName;
		cardBase.bulletGo = cardPlayData.cardPrefab.bulletGo;
		cardBase.beAttackEffect = cardPlayData.cardPrefab.beAttackEffect;
		cardBase.attackEffect = cardPlayData.cardPrefab.attackEffect;
		cardBase.name2 = cardPlayData.genericData.name2;
	
		cardBase.funcType = cardPlayData.genericData.funcType;
		cardBase.crystalPrice = cardPlayData.genericData.crystalPrice;
		cardBase.soldierNum = cardPlayData.genericData.prodNum;
	
		cardBase.cardId = cardPlayData.genericData.id;
		cardBase.countDown = cardPlayData.genericData.useCD;
		cardBase.countDownCurrent = 0;
		cardBase.gasPrice = cardPlayData.genericData.gasPrice;
		if(cardBase.funcType == CardFuncType.Magic)
		{
			cardBase.soldierModel = GameSceneResourScript.apocalypsePrefab;
		}
		else
		{
			cardBase.soldierModel = GameSceneResourScript.soldierModels[cardBase.name2];
		}
		
		
		cardBase.range = cardPlayData.genericData.range;
		cardBase.buffDuration = cardPlayData.levelDataList[cardLevel - 1].buffDuration;
		cardBase.buffParm1 = float.Parse(cardPlayData.levelDataList[cardLevel - 1].extValue[0]);
		cardBase.buffParm2 = float.Parse(cardPlayData.levelDataList[cardLevel - 1].extValue[1]);
		cardBase.buffParm3 = float.Parse(cardPlayData.levelDataList[cardLevel - 1].extValue[2]);
		cardBase.magicNum = cardPlayData.levelDataList[cardLevel - 1].magicNum;
		cardBase.teamType = teamType;
	
		spawnProduct(playerId, cardBase,pos,cardLevel,useCardActionType,roadElementId);
	
	}
	
	/**删除 */
	public void removeBuild(int index)
	{
		buildList[index] = null;
	}
	
	/**生成建造的物品 */
	public void spawnProduct(int playerId, CardBase build,Vector3 pos,int cardLevel,int useCardActionType,int roadElementId)
	{
		// Only Player1 and Player2 are routed; AI1 and AI2 players spawn nothing here.
		switch(teamType)
		{
		case TeamType.Player1:
			manager.gameManager.spawnManager.spawnProductLeft(playerId, build,pos,cardLevel,useCardActionType,roadElementId);
			break;
		case TeamType.Player2:
			manager.gameManager.spawnManager.spawnProductRight(playerId, build,pos,cardLevel,useCardActionType,roadElementId);
			break;
		}
	}
	
	/// <summary>
	/// 刷新玩家状态
	/// </summary>
	/// <param name="gold">金币</param>
	/// <param name="goldMax">最大金币数量</param>
	/// <param name="gas">石油</param>
	/// <param name="gasMax">石油资源最大值</param>
	public void changeResource(long gold,long goldMax,long gas,long gasMax)
	{
		this.gold = gold;
		this.goldMax = goldMax;
		this.gas = gas;
		this.gasMax = gasMax;
	}

	/// <summary>
	/// 设置金币
	/// </summary>
	/// <param name="gold"></param>
	public void setGold(long gold)
	{
		this.gold = gold;
	}
}
