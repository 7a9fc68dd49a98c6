/*
 * Keeps the game's fixed tables and the signed-in player's state in one shared instance.
 * CreateInstance builds it once and at once reads cards, card levels, player levels, treasures,
 * achievements, ladder ranks, planets, level tips, grades, currencies and AI setups from the
 * SQLite database held by GameDataBase; shop coin and diamond offers and online parameters come
 * from constants instead. Player state arrives later, as JSON strings passed to the Set…Data
 * methods and as plain values passed to the setters. Many setters then raise named events on
 * EventDispatcher's main manager so listeners can refresh. DeleteInstance drops this instance and
 * the database instance together, so the next CreateInstance reloads everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Mono.Data.Sqlite;
using System.IO;
using AssemblyCSharp;

public class GamePlayData
{
    /// <summary>
    /// The single shared instance; it stays null until CreateInstance runs and again after
    /// DeleteInstance.
    /// </summary>
    private static GamePlayData gpdIst = null;
    /// <summary>
    /// Connection taken from GameDataBase when loading starts; every Load… method that reads a
    /// table uses it.
    /// </summary>
    private DbAccess db;

    #region 类初始化与硬盘加载数据
    /// <summary>
    /// Returns null before CreateInstance has run, so callers that start early must create the
    /// instance first.
    /// </summary>
    public static GamePlayData GetInstance()
    {
        return gpdIst;
    }

    /// <summary>
    /// A second call does nothing while an instance exists, so the tables are read from the
    /// database only once per instance.
    /// </summary>
    public static void CreateInstance()
    {
        if (gpdIst != null) {
            return;
        }
        gpdIst = new GamePlayData();
        gpdIst.LoadGamePlayData();
    }

    /// <summary>
    /// Besides dropping the instance, this clears HttpHelper.isLoad and deletes the GameDataBase
    /// instance, so the next CreateInstance opens a fresh database and reloads every table.
    /// </summary>
    public static void DeleteInstance()
    {
        BrareRa.HttpHelper.isLoad = false;
        gpdIst = null;
        GameDataBase.DeleteInstance();
    }

    public GamePlayData()
    {
    }

    /// <summary>
    /// Order matters: db must be set before any loader runs. LoadShopData clears shopDataList and
    /// adds the fixed coin and diamond offers; LoadSupplyData then appends treasure offers to the
    /// same list. Running them the other way round would wipe the treasure offers.
    /// </summary>
    private void LoadGamePlayData()
    {
        db = GameDataBase.GetInstance().DB;
        LoadCardPlayData();
        LoadShopData();
        LoadSupplyData();
        LoadAchievementData();
        LoadRankData();
        LoadGameInGameData();
        LoadExploreDesData();
        LoadGuide();
        LoadGradLvDic();
        LoadOnlineParm();
        LoadCurrency();
        LoadAIManager();
    }
    #endregion

    #region 卡牌数据
    /// <summary>
    /// Currency names keyed by type number; LoadCurrency replaces this dictionary with a new one.
    /// </summary>
    Dictionary<int, string> currencyDic = new Dictionary<int, string>();
    /// <summary>
    /// Static card definitions keyed by card id, each with its per-level stats in levelDataList.
    /// </summary>
    Dictionary<int, CardPlayData> cpdDic = new Dictionary<int, CardPlayData>();
    Dictionary<SupplyType, SupplyData> supplyDataDic = new Dictionary<SupplyType, SupplyData>();
    List<ShopItemData> shopDataList = new List<ShopItemData>();
    List<ShopItemData> diamondList = new List<ShopItemData>(); //钻石相关
    Dictionary<AchievementItemType, AchievementItemData> achievementDataDic = new Dictionary<AchievementItemType, AchievementItemData>();
    Dictionary<int, string> exploreStarNameDic = new Dictionary<int, string>();
    Dictionary<int, string> exploreStarDesDic = new Dictionary<int, string>();
    Dictionary<int, Guide> guides = new Dictionary<int, Guide>();
    /// <summary>
    /// Cards the player owns, keyed by card id; filled from the server through
    /// SetPlayerCardHaveData and the card setters.
    /// </summary>
    Dictionary<int, PlayerCardData> pcdDic = new Dictionary<int, PlayerCardData>();
    /// <summary>
    /// Deck card id lists keyed by the text built in GetCardEquipIndexKey.
    /// </summary>
    Dictionary<string, List<int>> pecdDic = new Dictionary<string, List<int>>();
    /// <summary>
    /// The deck slot currently chosen for each race.
    /// </summary>
    Dictionary<CardRaceType, CardIndexType> peciDic = new Dictionary<CardRaceType, CardIndexType>();
    PlayerInfo playerInfo = new PlayerInfo();
    /// <summary>
    /// Per-level base and tower stats keyed by player_level, not by the row id.
    /// </summary>
    Dictionary<int, SettlementData.PlayerLvInfo> playerLvInfoDic = new Dictionary<int, SettlementData.PlayerLvInfo>();
    Dictionary<int, AIManager> AIManagerDic = new Dictionary<int, AIManager>();
    /// <summary>
    /// Caches whether an AI tree resource exists for each key, so Resources.Load runs once per key.
    /// </summary>
    Dictionary<string, bool> aiTreeDic = new Dictionary<string, bool>();
    bool isLogin = true;
    GameType selectGameType;
    GameMode selectGameMode = GameMode.Ladder;
    string mapName;
    SettlementData smData = new SettlementData();
    UIType uiJump = UIType.MainInterface;
    StarData starData;
    Dictionary<int, int> supplyCardNorDic = new Dictionary<int, int>();
    Dictionary<int, int> supplyCardExtDic = new Dictionary<int, int>();
    /// <summary>
    /// Reads three tables in turn: cards, then cards_upgrade, then player_lv_infos. Cards must be
    /// loaded first because each upgrade row is attached to an existing card entry.
    /// </summary>
    void LoadCardPlayData()
    {
        // Only the card dictionary is cleared; player level info is added without clearing, so a
        // repeat load would hit duplicate keys.
        cpdDic.Clear();
        SqliteDataReader reader_0 = db.ReadFullTable("cards");
        while (reader_0.Read()) {
            CardPlayData cpd;
            {
                cpd = new CardPlayData();
                cpd.levelDataList = new List<CardLevelData>();
                cpd.genericData.id = System.Convert.ToInt32(reader_0["card_num"]);
                cpd.genericData.name = System.Convert.ToString(reader_0["card_name"]);
                cpd.genericData.name2 = System.Convert.ToString(reader_0["card_name2"]);
                cpd.genericData.description = System.Convert.ToString(reader_0["card_desc"]);
                cpd.genericData.soldierBaseName = System.Convert.ToString(reader_0["card_unit_keyword"]);
                cpd.cardPrefab = new CardPrefab();
                cpd.genericData.cardQuality = (CardQuality)System.Convert.ToInt32(reader_0["card_quality_type"]);
                cpd.genericData.raceType = (CardRaceType)System.Convert.ToInt32(reader_0["race_type"]);
                cpd.genericData.funcType = (CardFuncType)System.Convert.ToInt32(reader_0["card_func_type"]);
                cpd.genericData.selfUnitType = (CardUnitType)System.Convert.ToInt32(reader_0["unit_type"]);
                cpd.genericData.atkType = (CardUnitType)System.Convert.ToInt32(reader_0["atk_type_num"]);
                cpd.genericData.crystalPrice = System.Convert.ToInt32(reader_0["use_cost_crystal"]);
                cpd.genericData.gasPrice = System.Convert.ToInt32(reader_0["use_cost_gas"]);
                cpd.genericData.dieGas = System.Convert.ToInt32(reader_0["drop_out_gas"]);
                cpd.genericData.useCD = (float)System.Convert.ToDouble(reader_0["cool_down_time"]);
                cpd.genericData.prodNum = System.Convert.ToInt32(reader_0["use_gen_soldiers"]);
                cpd.genericData.atkPriority = System.Convert.ToInt32(reader_0["group"]);
                cpd.genericData.priorityValue1 = (float)System.Convert.ToDouble(reader_0["atk_group1_priority"]);
                cpd.genericData.priorityValue2 = (float)System.Convert.ToDouble(reader_0["atk_group2_priority"]);
                cpd.genericData.priorityValue3 = (float)System.Convert.ToDouble(reader_0["atk_group3_priority"]);
                cpd.genericData.priorityValue4 = (float)System.Convert.ToDouble(reader_0["atk_group4_priority"]);
                cpd.genericData.atkTime = (float)System.Convert.ToDouble(reader_0["atk_interval"]);
                cpd.genericData.hatRange = (float)System.Convert.ToDouble(reader_0["investigative_range"]);
                cpd.genericData.atkAround = (float)System.Convert.ToDouble(reader_0["atk_range"]);
                cpd.genericData.aoeAround = (float)System.Convert.ToDouble(reader_0["aoe_range"]);
                cpd.genericData.atkAngle = (float)System.Convert.ToDouble(reader_0["aoe_angle_view"]);
                cpd.genericData.moveSpeed = (float)System.Convert.ToDouble(reader_0["move_speed"]);
                // Integer flag columns are read as true for any non-zero value and false for zero;
                // is_invisible_unit below follows the same rule.
                cpd.genericData.isSprint = System.Convert.ToInt32(reader_0["sprint_able"]) == 0 ? false : true;
                cpd.genericData.sprintSpeed = (float)System.Convert.ToDouble(reader_0["sprint_speed"]);
                cpd.genericData.sprintDistance = (float)System.Convert.ToDouble(reader_0["sprint_dist"]);
                cpd.genericData.destructAround = (float)System.Convert.ToDouble(reader_0["bomb_range"]);
                cpd.genericData.isInvisible = System.Convert.ToInt32(reader_0["is_invisible_unit"]) == 0 ? false : true;
                cpd.genericData.unLockGradeLevel = System.Convert.ToInt32(reader_0["unlock_grade_level"]);
                cpd.genericData.range = (float)System.Convert.ToDouble(reader_0["spell_range"]);
                cpd.genericData.actTeam = (TeamType)System.Convert.ToInt32(reader_0["spell_act_team_type"]);
                cpd.genericData.price = System.Convert.ToInt32(reader_0["price"]);
                cpd.genericData.currency_type_num = System.Convert.ToInt32(reader_0["currency_type_num"]);
                cpd.genericData.discount_price = System.Convert.ToInt32(reader_0["discount_price"]);
                cpd.genericData.cardDescriptionItemList = new List<CardDescriptionHelper.DescriptionType>();
                // card_sp_desc holds a JSON array of numeric strings. Each entry is cast to string
                // and then parsed, so a bare JSON number in the array would fail the cast.
                string cardDesStr = System.Convert.ToString(reader_0["card_sp_desc"]);
                JsonData spDescJsonData = JsonMapper.ToObject(cardDesStr);
                for (int i = 0; i < spDescJsonData.Count; i++) {
                    cpd.genericData.cardDescriptionItemList.Add((CardDescriptionHelper.DescriptionType)(int.Parse((string)spDescJsonData[i])));
                }
                cpd.genericData.colliderFlag = System.Convert.ToInt32(reader_0["rvo_collisions"]);
                cpd.genericData.displayFlag = System.Convert.ToInt32(reader_0["display_layer"]);
                // Dictionary.Add throws on a repeated card_num, so card numbers must be unique in
                // the table.
                cpdDic.Add(cpd.genericData.id, cpd);
            }
        }
		// Upgrade rows are appended to their card's levelDataList in the order they are read.
		// GetCardData reads level N from index N-1, so rows for each card must come in ascending
		// level order with no gaps.
		reader_0 = db.ReadFullTable("cards_upgrade");
		while (reader_0.Read()) {
			CardLevelData cld;
			{
				cld = new CardLevelData();
				cld.level = System.Convert.ToInt32(reader_0["card_level"]);
				cld.upgCard = System.Convert.ToInt32(reader_0["upg_next_cost_card"]);
				cld.upgCoin = System.Convert.ToInt32(reader_0["upg_next_cost_coin"]);
				cld.atk = System.Convert.ToInt32(reader_0["atk"]);
				cld.hp = System.Convert.ToInt32(reader_0["hp"]);
				cld.destructNum = (float)System.Convert.ToDouble(reader_0["destruct_damage"]);
				cld.buffDuration = (float)System.Convert.ToDouble(reader_0["spell_buff_duration"]);
				cld.magicNum = (float)System.Convert.ToDouble(reader_0["spell_magic_num"]);
				cld.baseThreat = (float)System.Convert.ToDouble(reader_0["threat_value"]);
				// Ten optional extra values. A null column leaves its slot null, while a present
				// value is stored as text.
				cld.extValue = new string[10];
				for (int i = 0; i < 10; i++) {
					// The null test uses column positions 7 to 16 while the value is read by the
					// names extend1 to extend10, so those names must sit at exactly those
					// positions. For example, i = 0 tests position 7 and reads extend1.
					if (!reader_0.IsDBNull(i + 7)) {
						cld.extValue[i] = System.Convert.ToString(reader_0["extend" + (i + 1)]);
					}
				}
				
				// Column position 1 holds the owning card id. An id missing from the cards table
				// throws KeyNotFoundException here.
				cpdDic [reader_0.GetInt32 (1)].levelDataList.Add(cld);
			}
		}

		reader_0 = db.ReadFullTable("player_lv_infos");
		while (reader_0.Read()) {
			SettlementData.PlayerLvInfo playerLvInfo;
			{
				playerLvInfo = new SettlementData.PlayerLvInfo();
				playerLvInfo.id = System.Convert.ToInt32(reader_0["id"]);
				playerLvInfo.player_level = System.Convert.ToInt32(reader_0["player_level"]);
				playerLvInfo.base_hp = System.Convert.ToInt32(reader_0["base_hp"]);
				playerLvInfo.tower_hp = System.Convert.ToInt32(reader_0["tower_hp"]);
				playerLvInfo.tower_atk = System.Convert.ToInt32(reader_0["tower_atk"]);
				// Keyed by player_level, so getPlayerLvInfo takes a level and not a row id.
				playerLvInfoDic.Add(playerLvInfo.player_level, playerLvInfo);
			}
		}
		reader_0.Close();
	}
	
	//================================================获取卡牌数据
	//返回所有卡牌的数据
	public Dictionary<int, CardPlayData> getAllCardData(){
		return cpdDic;
	}
	
	//根据卡牌ID返回其名称
	public string GetCardName(int cardID){
		// Indexes the dictionary directly, so an unknown id throws rather than returning null.
		CardPlayData cpd = cpdDic [cardID];
		return cpd.genericData.name;
	}
	
	//根据卡牌ID与等级，返回其对应的数据类
	public CardData GetCardData(int cardID, int level)
	{
		CardData cd = new CardData();
		CardPlayData cpd = cpdDic[cardID];
        // genericData is shared by reference with the stored card entry, so edits to it reach
        // every later lookup.
        cd.genericData = cpd.genericData;
        cd.currentLevelData = cpd.levelDataList[level-1];
        if (level == cpd.levelDataList.Count)
        {
            cd.nextLevelData = default(CardLevelData);
            cd.nextLevelData.level = -1;
        }
        else
        {
            cd.nextLevelData = cpd.levelDataList[level];
        }
        return cd;
	}
	
    //根据卡牌ID与等级，返回下一等级的数据类，已满级时等级为-1
	public CardLevelData GetCardLevelData(int cardID, int level)
    {
        CardPlayData cpd = cpdDic[cardID];
        if (level == cpd.levelDataList.Count)
        {
            return new CardLevelData { level = -1 };
        }
        return cpd.levelDataList[level];
	}
	
	//返回卡牌ID列表，可按种族与功能类型筛选
	public List<int> GetAllCardIDList(CardRaceType crt = CardRaceType.All, CardFuncType cft = CardFuncType.All)
	{
		List<int> ret = new List<int>();
		foreach (int i in cpdDic.Keys) {
			if (crt != CardRaceType.All) {
				CardPlayData cpd = cpdDic [i];
				if (cpd.genericData.raceType != crt) {
					continue;
				}
			}
			if (cft != CardFuncType.All) {
				CardPlayData cpd = cpdDic [i];
				if (cpd.genericData.funcType != cft) {
					continue;
				}
			}
			ret.Add (i);
		}
		
		return ret;
	}
	#endregion
	
	#region 战利品数据
	/// <summary>
	/// Reads the treasures table by column position: 1 type id, 2 name, 3 price currency, 4 price,
	/// 5 discount fraction, 6 discount price. Rows are first grouped in a Hashtable keyed by the
	/// type id as text. Each type then becomes a SupplyData and, when it has a known price
	/// currency, a shop offer appended to shopDataList.
	/// </summary>
	public void LoadSupplyData(){
		SqliteDataReader reader_0 = db.ReadFullTable ("treasures");
		Hashtable hashtable = new Hashtable ();
		while (reader_0.Read()) {
			Hashtable t = new Hashtable ();
			t.Add ("name", reader_0.GetString(2));
			t.Add ("type", reader_0.GetInt32(3));
			t.Add ("price",reader_0.GetInt32(4));
			t.Add ("discount_percent",reader_0.GetFloat(5));
			t.Add ("discount_price",reader_0.GetInt32(6));
			// When two rows share a type id, only the first one read is kept.
			if(!hashtable.ContainsKey(reader_0.GetInt32(1).ToString())){
				hashtable.Add(reader_0.GetInt32(1).ToString(),t);
			}
		}
		
		// Clearing here lets a repeat load rebuild the treasure table, but the shop offers
		// appended below are not removed. Only LoadShopData clears that list.
		supplyDataDic.Clear ();
		
		string output = string.Empty;
		// Hashtable enumeration order is not defined, so the order of treasure offers in the shop
		// list is not fixed by the table either.
		foreach (DictionaryEntry de in hashtable) {
			Hashtable h = (Hashtable)de.Value;
			output += string.Format ("战利品编号：{0} | 名称：{1} | 价格类型：{2} | 价格：{3}| 折扣：{4} | 折扣价格：{5}  ", de.Key, h["name"], h["type"], h ["price"], h ["discount_percent"], h ["discount_price"]) + "\n";
		}

		foreach (DictionaryEntry de in hashtable) {
			Hashtable c2H = (Hashtable)de.Value;
			SupplyData supplyData = new SupplyData ();
			// The Hashtable key is the type id as text, so it is parsed back into the SupplyType
			// value.
			supplyData.type = (SupplyType)(int.Parse ((string)de.Key));
			supplyData.name = (string)(c2H ["name"]);
			supplyData.assetNumDiscount = (float)(c2H ["discount_percent"]);
			supplyData.assetNumSale = (int)(c2H ["discount_price"]);
			supplyData.buyAsset = (AssetType)((int)c2H ["type"]);
			supplyData.assetNum = (int)c2H ["price"];
			// Quality, priority and description come from constants for the four known types. Any
			// other type id keeps the default values for these fields.
			switch (supplyData.type) {
			case SupplyType.Small:
				supplyData.quality = SupplyQuality.White;
				supplyData.recommend = false;
				supplyData.priority = 1;
				supplyData.description = "可获得少量卡牌，小几率获得新卡";
				break;
			case SupplyType.Medium:
				supplyData.quality = SupplyQuality.White;
				supplyData.recommend = false;
				supplyData.priority = 2;
				supplyData.description = "可获得大量卡牌，一定几率获得新卡";
				break;
			case SupplyType.Large:
				supplyData.quality = SupplyQuality.Purple;
				supplyData.recommend = false;
				supplyData.priority = 3;
				supplyData.description = "可获得大量紫卡橙卡，高几率获得新卡";
				break;
			case SupplyType.Super:
				supplyData.quality = SupplyQuality.Orange;
				supplyData.recommend = false;
				supplyData.priority = 4;
				supplyData.description = "可获得超多白卡，紫卡和橙卡，必然获得新卡";
				break;
			}
			supplyDataDic.Add (supplyData.type, supplyData);
			
			/////这中间应该是拼出一个物资的shopItemData
			
			if (supplyData.buyAsset != AssetType.Unknown) {
				ShopItemData itemData = new ShopItemData ();
				itemData.type = ShopItemType.Supply;
				switch (supplyData.type) {
				case SupplyType.Small:
					itemData.key = ShopItemKey.SupplySmall;
					break;
				case SupplyType.Medium:
					itemData.key = ShopItemKey.SupplyMedium;
					break;
				case SupplyType.Large:
					itemData.key = ShopItemKey.SupplyLarge;
					break;
				case SupplyType.Super:
					itemData.key = ShopItemKey.SupplySuper;
					break;
				}
				itemData.supplyType = supplyData.type;
				// Supply quality is cast straight to the shop quality enum, so the two enums must
				// share numeric values.
				itemData.quailty = (ShopItemQuality)supplyData.quality;
				
				itemData.title = supplyData.name;
				itemData.description = supplyData.description;
				
				itemData.assetNum = supplyData.assetNum;
				itemData.buyAsset = supplyData.buyAsset;
				itemData.assetNumDiscount = supplyData.assetNumDiscount;
				itemData.assetNumSale = supplyData.assetNumSale;
				
				// A treasure offer always sells a single box.
				itemData.num = 1;
				
				shopDataList.Add(itemData);
			}
		}
	}
	#endregion
	
	#region 商品数据
	//获取战利品数据
	public SupplyData GetSupplyData(SupplyType type){
		// Throws KeyNotFoundException for a type with no row in the treasures table.
		return supplyDataDic [type];
	}
	
	//返回商品列表
	public List<ShopItemData> GetShopDataList(){
		// Returns the live list, so changes made by a caller change what the shop shows.
		return shopDataList;
	}
	
	//加载商店物品数据，再次读取清空
	public void LoadShopData()
    {
        shopDataList.Clear();
        // 金币1
        ShopItemData shopItemData_0;
        {
            shopItemData_0 = new ShopItemData();
            shopItemData_0.type = ShopItemType.Coin;
            shopItemData_0.key = ShopItemKey.Coin1;
            shopItemData_0.quailty = ShopItemQuality.White;
            shopItemData_0.title = "一小堆金币";
            shopItemData_0.description = "可获得<color=#00ffbf><size=25>1000</size></color>金币";

            shopItemData_0.num = 1000;
            shopItemData_0.buyAsset = AssetType.Diamond;
            shopItemData_0.assetNum = 60f;
            shopDataList.Add(shopItemData_0);
        }
        // 金币2
        ShopItemData shopItemData_1;
        {
            shopItemData_1 = new ShopItemData();
            shopItemData_1.type = ShopItemType.Coin;
            shopItemData_1.key = ShopItemKey.Coin2;
            shopItemData_1.quailty = ShopItemQuality.Purple;
            shopItemData_1.title = "一大堆金币";
            shopItemData_1.description = "可获得<color=#00ffbf><size=25>10000</size></color>金币";

            shopItemData_1.num = 10000;
            shopItemData_1.buyAsset = AssetType.Diamond;
            shopItemData_1.assetNum = 500f;
            shopDataList.Add(shopItemData_1);
        }
        // 金币3
        ShopItemData shopItemData_2;
        {
            shopItemData_2 = new ShopItemData();
            shopItemData_2.type = ShopItemType.Coin;
            shopItemData_2.key = ShopItemKey.Coin3;
            shopItemData_2.quailty = ShopItemQuality.Orange;
            shopItemData_2.title = "一小箱金币";
            shopItemData_2.description = "可获得<color=#00ffbf><size=25>100000</size></color>金币";

            shopItemData_2.num = 100000;
            shopItemData_2.buyAsset = AssetType.Diamond;
            shopItemData_2.assetNum = 4500f;
            shopDataList.Add(shopItemData_2);
        }
        // 钻石1
        ShopItemData shopItemData_3;
        {
            shopItemData_3 = new ShopItemData();
            shopItemData_3.type = ShopItemType.Diamond;
            shopItemData_3.key = ShopItemKey.Diamond1;
            shopItemData_3.quailty = ShopItemQuality.White;
            shopItemData_3.title = "一小堆钻石";
            shopItemData_3.description = "可获得<color=#00ffbf><size=25>60</size></color>钻石";

            shopItemData_3.num = 60;
            shopItemData_3.buyAsset = AssetType.RMB;
            shopItemData_3.assetNum = 6f;
            shopDataList.Add(shopItemData_3);
        }
        // 钻石2
        ShopItemData shopItemData_4;
        {
            shopItemData_4 = new ShopItemData();
            shopItemData_4.type = ShopItemType.Diamond;
            shopItemData_4.key = ShopItemKey.Diamond2;
            shopItemData_4.quailty = ShopItemQuality.White;
            shopItemData_4.title = "一大堆钻石";
            shopItemData_4.description = "可获得<color=#00ffbf><size=25>300</size></color>钻石";

            shopItemData_4.num = 300;
            shopItemData_4.buyAsset = AssetType.RMB;
            shopItemData_4.assetNum = 30f;
            shopDataList.Add(shopItemData_4);
        }
        // 钻石3
        ShopItemData shopItemData_5;
        {
            shopItemData_5 = new ShopItemData();
            shopItemData_5.type = ShopItemType.Diamond;
            shopItemData_5.key = ShopItemKey.Diamond3;
            shopItemData_5.quailty = ShopItemQuality.Purple;
            shopItemData_5.title = "一小袋钻石";
            shopItemData_5.description = "可获得<color=#00ffbf><size=25>980</size></color>钻石";

            shopItemData_5.num = 980;
            shopItemData_5.buyAsset = AssetType.RMB;
            shopItemData_5.assetNum = 98f;
            shopDataList.Add(shopItemData_5);
        }
        // 钻石4
        ShopItemData shopItemData_6;
        {
            shopItemData_6 = new ShopItemData();
            shopItemData_6.type = ShopItemType.Diamond;
            shopItemData_6.key = ShopItemKey.Diamond4;
            shopItemData_6.quailty = ShopItemQuality.Purple;
            shopItemData_6.title = "一大袋钻石";
            shopItemData_6.description = "可获得<color=#00ffbf><size=25>1980</size></color>钻石";

            shopItemData_6.num = 1980;
            shopItemData_6.buyAsset = AssetType.RMB;
            shopItemData_6.assetNum = 198f;
            shopDataList.Add(shopItemData_6);
        }
        // 钻石5
        ShopItemData shopItemData_7;
        {
            shopItemData_7 = new ShopItemData();
            shopItemData_7.type = ShopItemType.Diamond;
            shopItemData_7.key = ShopItemKey.Diamond5;
            shopItemData_7.quailty = ShopItemQuality.Purple;
            shopItemData_7.title = "一小箱钻石";
            shopItemData_7.description = "可获得<color=#00ffbf><size=25>3280</size></color>钻石";

            shopItemData_7.num = 3280;
            shopItemData_7.buyAsset = AssetType.RMB;
            shopItemData_7.assetNum = 328f;
            shopDataList.Add(shopItemData_7);
        }
        // 钻石6
        ShopItemData shopItemData_8;
        {
            shopItemData_8 = new ShopItemData();
            shopItemData_8.type = ShopItemType.Diamond;
            shopItemData_8.key = ShopItemKey.Diamond6;
            shopItemData_8.quailty = ShopItemQuality.Orange;
            shopItemData_8.title = "一大箱钻石";
            shopItemData_8.description = "可获得<color=#00ffbf><size=25>6480</size></color>钻石";

            shopItemData_8.num = 6480;
            shopItemData_8.buyAsset = AssetType.RMB;
            shopItemData_8.assetNum = 648f;
            shopDataList.Add(shopItemData_8);
        }
        // Must follow the offers above, since it copies the diamond-type entries out of
        // shopDataList.
        SetShopDiamondList();
	}
	
	//获得钻石商品列表
    public List<ShopItemData> GetShopDiamondList()
    {
        return diamondList;
    }
	
	//从商品列表中挑出钻石商品
    private void SetShopDiamondList()
    {
        foreach (var item in shopDataList)
        {
            if (item.type == ShopItemType.Diamond)
            {
                diamondList.Add(item);
            }
        }
	}
	
    //返回第一个数量超过所需钻石的商品
    public ShopItemData GetDiamondCostShopItemData(int needCostDiamond)
    {
        foreach (var item in diamondList)
        {
            if (needCostDiamond < item.num)
            {
                return item;
            }
        }
        return new ShopItemData();
	}
	#endregion
	
	#region 成就数据
	//在数据库中读信息，再按字典方式load在GamePlayData的字典里
    private void LoadAchievementData()
    {
        SqliteDataReader reader = db.ReadFullTable("achievements");
        while (reader.Read())
        {
            AchievementItemType type = (AchievementItemType)System.Convert.ToInt32(reader["type"]);
            if (!achievementDataDic.ContainsKey(type))
            {
                AchievementItemData itemData = new AchievementItemData();
                itemData.type = type;
                achievementDataDic.Add(type, itemData);
                // The Level achievement starts its progress count at 1 rather than 0.
                if (type == AchievementItemType.Level)
                {
                    itemData.currentNum = 1;
                }
            }
            AchievementItemData idata = achievementDataDic[type];
            AchievementItemElementData item = new AchievementItemElementData();
            item.level = System.Convert.ToInt32(reader["level"]);
            item.title = System.Convert.ToString(reader["title"]);
            item.content = System.Convert.ToString(reader["description"]);
            item.completeNum = System.Convert.ToInt32(reader["target"]);
            item.rewardNum = System.Convert.ToInt32(reader["reward_diamond"]);
            idata.itemDic.Add(item.level, item);
        }
    }
	
	//获取游戏中成就的数据
    public Dictionary<AchievementItemType, AchievementItemData> GetAchievementDataDic()
    {
        return achievementDataDic;
    }
	
    //设置成就数据
    public void SetPlayerAchievementData(string key)
    {
        if (key == string.Empty)
        {
            return;
        }

        JsonData jd = JsonMapper.ToObject(key);

        foreach (var i in jd.Keys)
        {
            AchievementItemType type = (AchievementItemType)(int.Parse(i));
            int num = (int)jd[i]["n"];
            int level = (int)jd[i]["l"];
            achievementDataDic[type].currentNum = num;
            achievementDataDic[type].currentLevel = level;
        }
    }
    public void SetAchievementItemNum(AchievementItemType type, int num)
    {
        achievementDataDic[type].currentNum = num;
    }

    public void SetAchievementItemLevel(AchievementItemType type, int level)
    {
        achievementDataDic[type].currentLevel = level;
    }
	#endregion
	
	#region 天梯排名数据
	/// <summary>
	/// Season list filled by LoadRankData; the field is used in place without being created first.
	/// </summary>
	RankData rankData;

	//读取排名数据库中的信息
    private void LoadRankData()
    {
		//赛季列表，每个赛季包含排名列表
        rankData.seasonDataList = new List<RankSeasonData>();
        SqliteDataReader reader = db.ReadFullTable("legend_ranks");
        while (reader.Read())
		{
            RankSeasonData seasonData;
            {
                seasonData = new RankSeasonData();
                seasonData.num = System.Convert.ToInt32(reader["season_num"]);
                seasonData.name = System.Convert.ToString(reader["season_name"]);
                seasonData.itemDataList = new List<RankItemData>();
				//把天梯排名的json转到C#里
                string rankStr = System.Convert.ToString(reader["legend_rank"]);
                JsonData itemJD = JsonMapper.ToObject(rankStr);
                for (int i = 0; i < itemJD.Count; i++)
                {
                    RankItemData itemData;
                    {
                        itemData = new RankItemData();
                        // The triple order is id at 0, name at 1, rank at 2; the assignments here
                        // read them out of order.
                        itemData.rank = (int)itemJD[i][2];
                        itemData.id = (int)itemJD[i][0];
                        itemData.name = (string)itemJD[i][1];
                        seasonData.itemDataList.Add(itemData);
                    }
                }
                seasonData.itemDataList.Sort((RankItemData r1, RankItemData r2) =>
                {
                    return r1.rank.CompareTo(r2.rank);
                });
                rankData.seasonDataList.Add(seasonData);
            }
        }
        rankData.seasonDataList.Sort((RankSeasonData r1, RankSeasonData r2) =>
        {
            return r2.num.CompareTo(r1.num);
        });
    }
	
	//返回天梯排名的所有数据
    public RankData GetRankData()
    {
        return rankData;
    }
	#endregion
	
	#region 星球说明数据
	//读取planet_info表并放入字典中
    private void LoadExploreDesData()
    {
        SqliteDataReader reader = db.ReadFullTable("planet_info");
        while (reader.Read())
        {
            int num = System.Convert.ToInt32(reader["num"]);
            string desc = System.Convert.ToString(reader["desc"]);
            string planetName = System.Convert.ToString(reader["planet_name"]);
            exploreStarNameDic.Add(num, planetName);
            if (!string.IsNullOrEmpty(desc))
            {
                exploreStarDesDic.Add(num, desc);
            }

        }
    }
	
    //根据星球数据返回星球名字
    public string GetExploreStarName(StarData data)
    {
        return exploreStarNameDic[data.nameNum];
    }
	
    //根据星球数据返回星球的描述
    public string GetExploreStarDes(StarData data)
    {
        string des = exploreStarDesDic[data.desNum];
        des = des.Replace("{PlanetName}", GetExploreStarName(data));
        des = des.Replace("{Race}", KFConvert.ToString((CardRaceType)data.airace));
        return des;
    }
	
    /// <summary>
    /// Remembers the planet the player picked so a later screen can read it back; nothing here
    /// clears it.
    /// </summary>
    public void setCurrentStarData(StarData data)
    {
        starData = data;
    }
    public StarData getCurrentStarData()
    {
        return starData;
    }
	#endregion
	
	#region 关卡tips
	//读取Guide表
	private void LoadGuide()
	{
		SqliteDataReader reader = db.ReadFullTable("Guide");
		while(reader.Read())
		{
			int id = System.Convert.ToInt32(reader["id"]);
			int exploreTask = System.Convert.ToInt32(reader["ExploreTask"]);
			int aiid = System.Convert.ToInt32(reader["AIID"]);
			int exp = System.Convert.ToInt32(reader["Exp"]);
			float baseHP = System.Convert.ToInt32(reader["BaseHP"]);
			float towerHP = System.Convert.ToInt32(reader["TowerHP"]);
			float towerAtt = System.Convert.ToInt32(reader["TowerAtt"]);
			float gameTime = System.Convert.ToInt32(reader["GameTime"]);
			Guide guide = new Guide(id,exploreTask,aiid,exp,baseHP,towerHP,towerAtt,gameTime);
			guides.Add (id,guide);
		}
	}
	
	public Dictionary<int,Guide> GetGuidesDict(){
		return guides;
	}
	#endregion
	
	#region 玩家数据
	//返回玩家的所有卡牌，是以字典格式返回的
	public Dictionary<int, PlayerCardData> getPlayerAllCards()
    {
        return pcdDic;
    }
    public Dictionary<int, string> getCurrencyDic()
    {
        return currencyDic;
    }
	
    //清空玩家所有的卡牌数据
    public void PlayerDataClear()
    {
        pcdDic.Clear();
        pecdDic.Clear();
        peciDic.Clear();
    }
	
    //与卡牌相关
    //返回卡组的存储键
    public string GetCardEquipIndexKey(CardRaceType crt, CardIndexType cit)
    {
        return "deck_" + (int)crt + "_" + (int)cit;
    }

    //获取玩家卡牌的等级
    public int GetPlayerCardLevel(int cardID)
    {
        if (pcdDic.ContainsKey(cardID))
        {
            return pcdDic[cardID].level;
        }
        return 0;
    }

    //设置玩家卡牌的等级
    public void SetPlayerCardLevel(int cardID, int level)
    {
        if (!pcdDic.ContainsKey(cardID))
        {
            pcdDic.Add(cardID, new PlayerCardData());
        }
        pcdDic[cardID].level = level;
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<int, int>("event_card_level", cardID, level);
    }

    //获取玩家卡牌的数量
    public int GetPlayerCardNum(int cardID)
    {
        if (pcdDic.ContainsKey(cardID))
        {
            return pcdDic[cardID].num;
        }
        return 0;
    }

    //设置玩家卡牌的数量
    public void SetPlayerCardNum(int cardID, int num)
    {
        if (!pcdDic.ContainsKey(cardID))
        {
            pcdDic.Add(cardID, new PlayerCardData());
        }
        pcdDic[cardID].num = num;
    }
    /// <summary>
    /// Adds to the count; a negative num lowers it, with no lower limit applied.
    /// </summary>
    public void AddPlayerCardNum(int cardID, int num)
    {
        if (!pcdDic.ContainsKey(cardID))
        {
            pcdDic.Add(cardID, new PlayerCardData());
        }
        pcdDic[cardID].num += num;
    }

    //获取玩家卡牌ID列表
    public List<int> GetPlayerCardEquipIDList(CardRaceType crt)
    {
        CardIndexType cit = GetPlayerCardEquipIndex(crt);
        return GetPlayerCardEquipIDList(crt, cit);
    }
    /// <summary>
    /// Returns the stored list itself, so a caller that edits it edits the deck. A missing deck
    /// gives a new empty list that is not stored until SetPlayerCardEquipIDList is called.
    /// </summary>
    public List<int> GetPlayerCardEquipIDList(CardRaceType crt, CardIndexType cit)
    {
        string key = GetCardEquipIndexKey(crt, cit);
        if (pecdDic.ContainsKey(key))
        {
            return pecdDic[key];
        }
        return new List<int>();
    }

    //设置玩家卡牌的ID列表
    public void SetPlayerCardEquipIDList(CardRaceType crt, CardIndexType cit, List<int> idList)
    {
        string key = GetCardEquipIndexKey(crt, cit);
        if (!pecdDic.ContainsKey(key))
        {
            pecdDic.Add(key, new List<int>());
        }
        pecdDic[key] = idList;
    }

    //返回玩家已拥有（等级不为0）的卡牌ID列表
    public List<int> GetPlayerCardHaveIDList(CardRaceType crt = CardRaceType.All, CardFuncType cft = CardFuncType.All)
    {
        List<int> ret = new List<int>();
        foreach (int i in pcdDic.Keys) {
            if (pcdDic [i].level == 0) {
                continue;
            }
            if (crt != CardRaceType.All) {
                CardPlayData cpd = cpdDic [i];
                if (cpd.genericData.raceType != crt) {
                    continue;
                }
            }
            if (cft != CardFuncType.All) {
                CardPlayData cpd = cpdDic [i];
                if (cpd.genericData.funcType != cft) {
                    continue;
                }
            }
            ret.Add (i);
        }
        return ret;
	}
	
	//返回该种族当前使用的卡组序号
	public CardIndexType GetPlayerCardEquipIndex(CardRaceType crt)
	{
		if (!peciDic.ContainsKey(crt))
		{
			peciDic.Add(crt, CardIndexType.One);
		}
		return peciDic[crt];
	}
	
	//设置该种族当前使用的卡组序号
	public void SetPlayerCardEquipIndex(CardRaceType crt, CardIndexType cit)
    {
		if (!peciDic.ContainsKey(crt)) {
			peciDic.Add (crt, cit);
		} else {
			peciDic [crt] = cit;
		}
	}

    #endregion
    #region 设置玩家初始卡牌
    /// <summary>
    /// Sets count first, then level, because setting the level raises event_card_level and
    /// listeners then already see the new count. A beBought of -1 leaves the bought flag alone; the
    /// default 0 overwrites it.
    /// </summary>
    public void SetPlayerCardData(int cardID, int level, int num, int beBought = 0)
    {
        SetPlayerCardNum(cardID, num);
        SetPlayerCardLevel(cardID, level);
        if (beBought != -1)
        {
            SetPlayerCardBeBought(cardID, beBought);
        }
    }

	//获取已购买信息
    public int GetPlayerCardBeBought(int cardID)
    {
        if (pcdDic.ContainsKey(cardID))
        {
            return pcdDic[cardID].beBought;
        }
        return -1;
    }
	
    public void SetPlayerCardBeBought(int cardID, int beBought)
    {
        if (!pcdDic.ContainsKey(cardID))
        {
            pcdDic.Add(cardID, new PlayerCardData());
        }
        pcdDic[cardID].beBought = beBought;
    }

    /// <summary>
    /// Replaces every owned card from a JSON object keyed by card id, with values [count, level,
    /// bought]. For example {"101":[3,2,1]} gives card 101 a count of 3 at level 2, marked bought.
    /// Text without '[' is ignored and leaves existing cards in place. Each card raises its own
    /// level event.
    /// </summary>
    public void SetPlayerCardHaveData(string key)
    {
        if (key == null || !key.Contains("["))
        {
            return;
        }

        pcdDic.Clear();

        JsonData jd = JsonMapper.ToObject(key);

        foreach (var i in jd.Keys)
        {
            JsonData jdata = jd[i];
            SetPlayerCardData(int.Parse(i), (int)jdata[1], (int)jdata[0], (int)jdata[2]);
        }
    }
    #endregion
    #region 设置玩家天梯分数
    /// <summary>
    /// Replaces the per-season ladder records from a JSON object keyed by season, with values
    /// [final score, record, top rank]. Text that is null or has no '[' leaves the records
    /// unchanged.
    /// </summary>
    public void SetPlayerRankInfo(string key)
    {
        if (key == null || !key.Contains("["))
        {
            return;
        }

        playerInfo.rankInfoDic.Clear();

        JsonData jd = JsonMapper.ToObject(key);

        foreach (var i in jd.Keys)
        {
            PlayerRankInfo info = new PlayerRankInfo();
            info.season = i;
            JsonData jdata = jd[i];
            info.ladderFinal = (int)jdata[0];
            info.ladderRecord = (int)jdata[1];
            info.ladderTopRnak = (int)jdata[2];
            playerInfo.rankInfoDic.Add(info.season, info);
        }
    }
	
	//根据赛季获取玩家天梯信息
    public PlayerRankInfo GetPlayerRankInfo(string key)
    {
        if (playerInfo.rankInfoDic.ContainsKey(key))
        {
            return playerInfo.rankInfoDic[key];
        }
        return new PlayerRankInfo { season = string.Empty };
    }
    #endregion
    #region 设置玩家各种信息
    //设置玩家ID 和 昵称
    public int GetPlayerID()
    {
        return playerInfo.id;
    }
    /// <summary>
    /// Setting the id closes and reopens the socket manager, so the connection is rebuilt for the
    /// new player each time this is called.
    /// </summary>
    public void SetPlayerID(int id)
    {
        playerInfo.id = id;
        //这个函数用来保持socket的长连接
        KFSocketIOManager.getInstance().Close();
        KFSocketIOManager.getInstance().Open();
    }

    public string GetPlayerNickname()
    {
        return playerInfo.nickname;
    }
    /// <summary>
    /// Raises event_nickname_change after storing, even when the name is unchanged.
    /// </summary>
    public void SetPlayerNickname(string name)
    {
        playerInfo.nickname = name;
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_nickname_change");
    }

    //设置和获取玩家等级
    public int GetPlayerLevel()
    {
        return playerInfo.level;
    }
    /// <summary>
    /// Calls DataAnalysisHelper.LevelUpdate after storing, on every call.
    /// </summary>
    public void SetPlayerLevel(int num)
    {
        playerInfo.level = num;
        DataAnalysisHelper.LevelUpdate();
    }
    public int GetPlayerLevelExp()
    {
        return playerInfo.levelExp;
    }
    public void SetPlayerLevelExp(int num)
    {
        playerInfo.levelExp = num;
    }
    public int GetPlayerLevelExpFull()
    {
        return playerInfo.levelExpFull;
    }
    public void SetPlayerLevelExpFull(int num)
    {
        playerInfo.levelExpFull = num;
    }

    //设置和获取天梯数据
    public int GetPlayerLadder()
    {
        return playerInfo.ladder;
    }
    public void SetPlayerLadder(int num)
    {
        playerInfo.ladder = num;
    }
    public int GetPlayerLadderExp()
    {
        return playerInfo.ladderExp;
    }
    public void SetPlayerLadderExp(int num)
    {
        playerInfo.ladderExp = num;
    }
    public int GetPlayerLadderExpFull()
    {
        return playerInfo.ladderExpFull;
    }
    public void SetPlayerLadderExpFull(int num)
    {
        playerInfo.ladderExpFull = num;
    }
    public int GetPlayerLadderTopRank()
    {
        return playerInfo.ladderTopRank;
    }
    public void SetPlayerLadderTopRank(int num)
    {
        playerInfo.ladderTopRank = num;
    }
    public int GetPlayerLadderRecord()
    {
        return playerInfo.ladderRecord;
    }
    public void SetPlayerLadderRecord(int num)
    {
        playerInfo.ladderRecord = num;
    }

    //设置和获取战绩
    public int GetPlayerCareerWin()
    {
        return playerInfo.careerWin;
    }
    /// <summary>
    /// Set replaces the count and Add… adds one; none of these raise events.
    /// </summary>
    public void SetPlayerCareerWin(int num)
    {
        playerInfo.careerWin = num;
    }
    public void AddPlayerCarrerWin()
    {
        playerInfo.careerWin++;
    }
    public int GetPlayerCareerTotal()
    {
        return playerInfo.careerTotal;
    }
    public void SetPlayerCareerTotal(int num)
    {
        playerInfo.careerTotal = num;
    }
    public void AddPlayerCarrerTotal()
    {
        playerInfo.careerTotal++;
    }

	//设置金币
    public int GetPlayerCoin()
    {
        return playerInfo.coin;
    }
    /// <summary>
    /// Set always raises event_coin_change with the new total. Add and Sub return early for 0, so a
    /// zero change raises nothing.
    /// </summary>
    public void SetPlayerCoin(int num)
    {
        playerInfo.coin = num;
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<int>("event_coin_change", playerInfo.coin);
    }
    public void AddPlayerCoin(int num)
    {
        if (num == 0)
            return;
        playerInfo.coin += num;
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<int>("event_coin_change", playerInfo.coin);
    }
    /// <summary>
    /// Never goes below zero: 50 coins minus 80 gives 0, and the event reports 0.
    /// </summary>
    public void SubPlayerCoin(int num)
    {
        if (num == 0)
            return;
        playerInfo.coin = Mathf.Max(0, playerInfo.coin - num);
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<int>("event_coin_change", playerInfo.coin);
    }

	//设置钻石
    public int GetPlayerDiamond()
    {
        return playerInfo.diamond;
    }
    public void SetPlayerDiamond(int num)
    {
        playerInfo.diamond = num;
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<int>("event_diamond_change", playerInfo.diamond);
    }
    public void AddPlayerDiamond(int num)
    {
        if (num == 0)
            return;
        playerInfo.diamond += num;
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<int>("event_diamond_change", playerInfo.diamond);
    }
    /// <summary>
    /// Clamped at zero in the same way as coins, and raises event_diamond_change with the clamped
    /// total.
    /// </summary>
    public void SubPlayerDiamond(int num)
    {
        if (num == 0)
            return;
        playerInfo.diamond = Mathf.Max(0, playerInfo.diamond - num);
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<int>("event_diamond_change", playerInfo.diamond);
    }
	
	//设置玩家补给
    public int GetPlayerSupply(SupplyType type)
    {
        return playerInfo.supplyDic[type];
    }
    /// <summary>
    /// Expects a JSON object with keys "1" to "4", one per treasure type, each holding an array;
    /// the array's length becomes the box count. Each type raises event_supply_num, and a missing
    /// key fails when it is read.
    /// </summary>
    public void SetPlayerSupply(string key)
    {
        JsonData jd = JsonMapper.ToObject(key);
        for (int i = 1; i < 5; i++)
        {
            playerInfo.supplyDic[(SupplyType)i] = jd["" + i].Count;
			EventDispatcher.GetInstance().MainEventManager.TriggerEvent<SupplyType, int>("event_supply_num", (SupplyType)i, playerInfo.supplyDic[(SupplyType)i]);
        }
    }
    public void SetPlayerSupply(SupplyType type, int num)
    {
        playerInfo.supplyDic[type] = num;
		EventDispatcher.GetInstance().MainEventManager.TriggerEvent<SupplyType, int>("event_supply_num", type, playerInfo.supplyDic[type]);
    }
    /// <summary>
    /// Zero changes are ignored without an event; otherwise the new count is sent with
    /// event_supply_num.
    /// </summary>
    public void AddPlayerSupply(SupplyType type, int num = 1)
    {
        if (num == 0)
            return;
        playerInfo.supplyDic[type] += num;
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<SupplyType, int>("event_supply_num", type, playerInfo.supplyDic[type]);
    }
    public void SubPlayerSupply(SupplyType type, int num = 1)
    {
        if (num == 0)
            return;
        playerInfo.supplyDic[type] -= num;
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<SupplyType, int>("event_supply_num", type, playerInfo.supplyDic[type]);
    }
    public bool GetPlayerBindingEmail()
    {
        return playerInfo.bindingEmail;
    }
    /// <summary>
    /// The binding setters raise their events only when the flag becomes true; clearing a flag is
    /// silent.
    /// </summary>
    public void SetPlayerBindingEmail(bool enable)
    {
        playerInfo.bindingEmail = enable;
        if (enable)
        {
            EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_email_binding");
        }
    }

    public bool GetPlayerBindingPhone()
    {
        return playerInfo.bindingPhone;
    }
    public void SetPlayerBindingPhone(bool enable)
    {
        playerInfo.bindingPhone = enable;
        if (enable)
        {
            EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_phone_binding");
        }
    }
    public bool GetPlayerBindingAccount()
    {
        return playerInfo.bindingAccount;
    }
    public void SetPlayerBindingAccount(bool enable)
    {
        playerInfo.bindingAccount = enable;
        if (enable)
        {
            EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_account_binding");
        }
    }
    public void SetPlayerRootAccount(bool enable)
    {
        playerInfo.rootAccount = enable;
    }
	
    public bool GetPlayerRootAccount()
    {
        return playerInfo.rootAccount;
    }
    /// <summary>
    /// Takes a player level because the dictionary is keyed by player_level; an unknown level
    /// throws.
    /// </summary>
    public SettlementData.PlayerLvInfo getPlayerLvInfo(int playerLv)
    {
        return playerLvInfoDic[playerLv];
    }

    public void SetPlayerFriendsLimit(int num)
    {
        playerInfo.friendsLimit = num;
    }
    public int GetPlayerFriendsLimit()
    {
		return playerInfo.friendsLimit;
	}
	#endregion
	
	#region 设置玩家关卡数据
	/// <summary>
	/// Rebuilds the galaxy missions from a JSON object whose Missions object has keys "0", "1" and
	/// so on, up to its entry count. Each mission's id is its position. The AI deck and card levels
	/// are kept as raw JSON text. The reward box type comes from Treasure.type.
	/// </summary>
	public void SetPlayerGalaxyData(string key)
    {
        playerInfo.galaxyData.starDataList.Clear();

        JsonData jd = JsonMapper.ToObject(key);

        JsonData starJD = jd["Missions"];
        Debug.Log(starJD.ToJson());
        for (int i = 0; i < starJD.Count; i++)
        {
            JsonData starJDData = starJD["" + i];
            StarData starData = new StarData();
            starData.id = i;
            starData.nameNum = (int)starJDData["name_num"];
            starData.desNum = (int)starJDData["desc_num"];
            starData.difficulty = (int)starJDData["difficulty"];
            starData.complete = (bool)starJDData["complete"];
            starData.aitree = (string)starJDData["aitree"];
            starData.aideck = starJDData["aideck"].ToJson();
            starData.map = (string)starJDData["map"];
            starData.airace = (int)starJDData["airace"];
            starData.aicardlv = starJDData["aicardlv"].ToJson();
            // A map look is picked at random for each mission on every call, so reloading the same
            // data can give different map types.
            int mapTypeIndex = UnityEngine.Random.Range(0, GameSceneResourScript.mapTypeName.Length);
            starData.mapTypeIndex = mapTypeIndex;
            starData.mapType = GameSceneResourScript.mapTypeName[mapTypeIndex];
            playerInfo.galaxyData.starDataList.Add(starData);
        }
        playerInfo.galaxyData.supply = (SupplyType)(int)jd["Treasure"]["type"];
    }
	
	//用于获取关卡数据
    public GalaxyData GetPlayerGalaxyData()
    {
        return playerInfo.galaxyData;
    }
	
	//获取和设置能量数据
    public void SetPlayerEnergy(int num)
    {
		playerInfo.energy = num;
	}

    public void SetPlayerExpcd(int expcd)
    {
        playerInfo.expcd = expcd;
    }

    public int GetPlayerExpcd()
    {
        return playerInfo.expcd;
    }

    public int GetPlayerEnergy()
    {
        return playerInfo.energy;
    }
    /// <summary>
    /// Turns the server's next-energy time into local clock time by adding the server's remaining
    /// wait to the local time. Server now 1000 and next point at 1600 give local now plus 600.
    /// </summary>
    public void SetPlayerEnergyUnix(int serverUnix, int nextUnit)
    {
        playerInfo.energyUnix = GameUtility.GetLocalUnixTime() + (nextUnit - serverUnix);
    }
    public int GetPlayerEnergyUnix()
    {
        return playerInfo.energyUnix;
    }
    /// <summary>
    /// Energy is capped at 5 and one point arrives every 3600 seconds, starting from the stored
    /// local time of the next point. Stored energy 2, next point at 10000 and local time 17300:
    /// 7300 seconds have passed, so 7300/3600 = 2 more points on top of 2 + 1, capped to 5, and the
    /// wait shown is 3600 - 7300 % 3600 = 3500. Before 10000, energy stays 2 and the wait is the
    /// time left.
    /// </summary>
    public void GetPlayerEnergyInfo(out int energy, out int nextUnixSeconds)
    {
        int serverEnergy = playerInfo.energy;
        int serverUnix = playerInfo.energyUnix;
        int unit = 3600;
        // A full tank reports no wait.
        if (serverEnergy == 5)
        {
            energy = serverEnergy;
            nextUnixSeconds = 0;
        }
        else
        {
            int localUnix = GameUtility.GetLocalUnixTime();
            if (localUnix < serverUnix)
            {
                energy = serverEnergy;
                nextUnixSeconds = serverUnix - localUnix;
            }else
            {
                energy = Mathf.Min(((localUnix - serverUnix) / unit + serverEnergy + 1), 5);
                nextUnixSeconds = unit - (localUnix - serverUnix) % unit;
            }
        }
    }
    /// <summary>
    /// Marks only the first mission with a matching id; an unknown id changes nothing.
    /// </summary>
    public void SetPlayerGalaxyStarComplete(int id)
    {
        foreach (var item in playerInfo.galaxyData.starDataList)
        {
            if (item.id == id)
            {
                item.complete = true;
                return;
            }
        }
	}
	#endregion
	
	#region 设置玩家战力
	public void SetGdi(int gdi){
		playerInfo.gdi = gdi;
	}
	public int GetGdi(){
		return playerInfo.gdi;
	}
	#endregion
	
	#region 玩家新卡牌相关
	//卡牌能否升级
    public bool GetCardUpgEnable(CardData data)
    {
        if (data.nextLevelData.level == -1)
        {
            return false;
        }
        int haveCardNum = GetPlayerCardNum(data.genericData.id);
        return haveCardNum >= data.currentLevelData.upgCard;
    }

	//可升级的卡牌数量
    public int GetCardCanUpgNum()
    {
        int ret = 0;
        foreach (var item in pcdDic)
        {
            if (item.Value.level == 0)
            {
                continue;
            }
            CardData cd = GetInstance().GetCardData(item.Key, item.Value.level);
            if (cd.nextLevelData.level == -1)
            {
                continue;
            }
            if (item.Value.num >= cd.currentLevelData.upgCard)
            {
                ret++;
            }
        }
        return ret;
    }
	
    //新卡牌的数量
    public int GetCardNewNum()
    {
        int ret = 0;
        foreach (var item in UIResourceManager.GetInstance().GetAllCardGo())
        {
            if (item.Value.gameObject.GetComponent<Card>().IsNewCard())
            {
                ret++;
            }
        }
        return ret;
    }

    //宝箱数量
    public int GetHaveSupplyNum()
    {
        int ret = 0;
        for (int type = 1; type < 5; type++)
        {
            ret += GetPlayerSupply((SupplyType)type);
        }
        return ret;
    }
    #endregion
    #region 探险模式相关
    /// <summary>
    /// A completed planet never needs an update. An open one needs it when its AI tree resource or
    /// its map file is missing locally.
    /// </summary>
    public bool GetUpdateStarDataEnable(StarData data)
    {
        if (data.complete)
        {
            return false;
        }
        if (!GetIsHaveAITreeFile(data.aitree))
        {
            return true;
        }
        if (!GetIsHaveMapFile(data.map))
        {
            return true;
        }
        return false;
    }
    public bool GetIsHaveMapFile(string key)
    {
        return File.Exists(GameDataBase.MapPath() + key);
    }
    /// <summary>
    /// The first check per key calls Resources.Load and caches the answer, so a resource that
    /// appears later is not seen until a new instance is created.
    /// </summary>
    public bool GetIsHaveAITreeFile(string key)
    {
        if (!aiTreeDic.ContainsKey(key))
        {
            bool isHave = Resources.Load("AIManager/" + key) != null;
            aiTreeDic.Add(key, isHave);
        }
        return aiTreeDic[key];
    }

    #endregion
    #region 主界面相关，战斗相关
    public bool IsLogin
    {
        set
        {
            isLogin = value;
        }
        get
        {
            return isLogin;
        }
    }

    //生物种类
    public CardRaceType GetSelectCardRaceType()
    {
        return GameArchiveData.GetInstance().GetCurrentRaceType();
    }

    /// <summary>
    /// The change is ignored unless RaceReady reports the race both unlocked and selectable.
    /// Otherwise it is saved to GameArchiveData and event_race_change is raised.
    /// </summary>
    public void SetSelectCardRaceType(CardRaceType crt)
    {
        if (!RaceReady.CheckIsRaceUnlock(crt)) {
			return ;
		}
		if(!RaceReady.CheckRaceSelectEnable(crt)) {
			return ;
		}
        GameArchiveData.GetInstance().SetCurrentRaceType(crt);
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<CardRaceType>("event_race_change", crt);
    }


    public GameMode GetSelectGameMode()
    {
        return selectGameMode;
    }
    public void SetSelecGameMode(GameMode gameMode)
    {
        selectGameMode = gameMode;
    }

    public GameType GetSelectGameType()
    {
        return selectGameType;
    }
    public void SetSelectGameType(GameType type)
    {
        selectGameType = type;
    }
    public string GetSelectMapName()
    {
        return mapName;
    }
    public void SetSelectMapName(string mapName)
    {
        this.mapName = mapName;
    }

    public SettlementData GameSettlementData
    {
        get
        {
            return smData;
        }
    }

    public void SetUIJumpTo(UIType ui)
    {
        uiJump = ui;
    }
    public UIType GetUIJumpTo()
    {
        return uiJump;
    }

    //补给相关
    public Dictionary<int, int> SupplyCardNorDic
    {
        get
        {
            return supplyCardNorDic;
        }
    }
    public Dictionary<int, int> SupplyCardExtDic
    {
        get
        {
            return supplyCardExtDic;
        }
    }

	//服务器升级公告
    public List<AnnouncementData> GetAnnouncementData()
    {
        List<AnnouncementData> ret = new List<AnnouncementData>();
        string str = GameArchiveData.GetInstance().GetAnnouncement();
        if (str == string.Empty)
        {
            return ret;
        }

        JsonData jd = JsonMapper.ToObject(str);
        for (int i = 0; i < jd.Count; i++)
        {
            AnnouncementData data = new AnnouncementData();
            data.priority = (int)jd[i]["p"];
            data.content = (string)jd[i]["c"];
            data.type = (AnnouncementType)(int)jd[i]["t"];
            ret.Add(data);
        }
        return ret;
    }
    public int GetAnnouncementDistrict()
    {
        return 1;
    }
    #endregion
    #region 游戏内表格数据
    /// <summary>
    /// Each GameModeWheel row maps a point in time to an interval. The start time is taken from the
    /// first row only, with -1 marking that none has been read yet. A repeated PointInTime throws.
    /// </summary>
    private void LoadGameInGameData(){
		wheelIntervalTimeDic = new Dictionary<int, int>();
		wheelStartTime = -1;
		SqliteDataReader reader = db.ReadFullTable("GameModeWheel");
		while(reader.Read())
		{
			wheelIntervalTimeDic.Add(System.Convert.ToInt32(reader["PointInTime"]),System.Convert.ToInt32(reader["IntervalTime"]));
			if(wheelStartTime == -1)
			{
				wheelStartTime = System.Convert.ToInt32(reader["StartTime"]);
			}
		}
	}

    public Dictionary<int,int> wheelIntervalTimeDic;
    public int wheelStartTime;

    public bool leisureModeUnlockTip;
    public bool rankModeUnlockTip;
    public bool fearUnlockTip;
    public bool natureUnlockTip;
    #endregion

    private bool specialeGuide;
    #region 新手引导tips
    //新手引导用windowtips
    public bool IsNeedGuide()
    {
        return playerInfo.isAnewPlayer;
    }

    public bool SpecialGuide {
        get{return this.specialeGuide;}
        set{this.specialeGuide = value;}	
	}

    /// <summary>
    /// The player counts as new while the stored step id is below NoviceGuide.stepTipsId; reaching
    /// that value or passing it turns guidance off.
    /// </summary>
    public void SetNoviceGuideId(int id)
    {
        playerInfo.stepTipsId = id;

        if(id < NoviceGuide.stepTipsId)
        {
            playerInfo.isAnewPlayer = true;
        }
        else
        {
            playerInfo.isAnewPlayer = false;
        }
    }

    public bool get1yg()
    {
        return playerInfo.is1yg;
    }
    public bool getisb980d()
    {
        return playerInfo.isb980d;
    }
    public bool getisb1980d()
    {
        return playerInfo.isb1980d;
    }
    public bool getisb300d()
    {
        return playerInfo.isb300d;
    }
    public bool getisb3280d()
    {
        return playerInfo.isb3280d;
    }
    public bool getisb60d()
    {
        return playerInfo.isb60d;
    }
    public bool getisb6480d()
    {
        return playerInfo.isb6480d;
    }
    public string getPhoton_c()
    {
        return playerInfo.photon_c;
    }

    public void Setis1yg(bool buy)
    {
        playerInfo.is1yg = buy;
    }
    public void Setisb980d(bool buy)
    {
        playerInfo.isb980d = buy;
    }

    public void Setisb1980d(bool buy)
    {
        playerInfo.isb1980d = buy;
    }

    public void Setisb300d(bool buy)
    {
        playerInfo.isb300d = buy;
    }

    public void Setisb3280d(bool buy)
    {
        playerInfo.isb3280d = buy;
    }

    public void Setisb60d(bool buy)
    {
        playerInfo.isb60d = buy;
    }

    public void Setisb6480d(bool buy)
    {
        playerInfo.isb6480d = buy;
    }

    public void SetPhoton_c(string photon_c)
    {
        playerInfo.photon_c = photon_c;
    }

    public int GetNoviceGuideId()
    {
        return playerInfo.stepTipsId;
    }
    /// <summary>
    /// Does nothing when no NoviceGuide instance exists.
    /// </summary>
    public void ClearGuideBackAll()
    {
        if (NoviceGuide.instance != null)
            NoviceGuide.instance.ClearBackTips(-3);
    }

    public void UpdateGuideTipsPar(GameObject obj)
    {
    }

    /// <summary>
    /// Adds the card to the race's current deck unless the deck already holds 6 cards. The list
    /// returned is the stored one, so the Add changes the deck at once; the Set call stores it when
    /// the deck was new.
    /// </summary>
    public void EquipCardByAuto(CardRaceType crt, int id, CardData data)
    {
        CardIndexType cit = GetInstance().GetPlayerCardEquipIndex(crt);
        List<int> idList = GetInstance().GetPlayerCardEquipIDList(crt, cit);
        if (idList.Count >= 6) {
            return;
        }
        idList.Add(id);
        GetInstance().SetPlayerCardEquipIDList(crt, cit, idList);
        CardBag.UpdateCardMessage();
    }

    public bool SetTipsBool
    {
        get
        {
            return playerInfo.isAddTips;
        }
        set
        {
            playerInfo.isAddTips = value;
        }
    }
    #endregion
    #region 网络AI管理
    //读取AIManager表
    private void LoadAIManager()
    {
        SqliteDataReader reader = db.ReadFullTable("AImanager");
        while (reader.Read())
        {
            AIManager am;
            am = new AIManager();
            am.Num = System.Convert.ToInt32(reader["Num"]);
            am.BehaviorTree = System.Convert.ToString(reader["BehaviorTree"]);
            am.Race = (CardRaceType)System.Convert.ToInt32(reader["Race"]);
            am.Difficulty = System.Convert.ToInt32(reader["Difficulty"]);
            am.Deck = System.Convert.ToString(reader["Deck"]);
            JsonData gameMode = JsonMapper.ToObject(System.Convert.ToString(reader["GameMode"]));
            am.GameMode = new int[6];
            for (int i = 0; i < gameMode.Count; i++)
            {
                am.GameMode[i] = (int)gameMode[i];
            }
            AIManagerDic.Add(am.Num, am);
        }
    }
    public Dictionary<int, AIManager> getAIManager() { return AIManagerDic; }
    #endregion
    #region 玩家等级管理
    public bool isUpGradeLv;
    public bool IsUpGradeLV { get { return isUpGradeLv; } }
    /// <summary>
    /// Grade level rows keyed by GradeLevel, filled by LoadGradLvDic.
    /// </summary>
    public Dictionary<int, GrdLvStrut> GradLvStructDic;

    public GrdLvStrut GetGradeLvStrutByLevel(int grdLv)
    {
        return GradLvStructDic[grdLv];
    }

    /// <summary>
    /// Loads the win target for the new grade before storing it; grades 15 and above keep the
    /// previous target.
    /// </summary>
    public void SetPlayerGrdLv(int grdlv)
    {
        SetGradeLvWinTime(grdlv);
        playerInfo.grdLv = grdlv;
    }
    /// <summary>
    /// Raises the grade by one when career wins exactly equal the stored target and the grade is
    /// below 15. With a target of 20, 20 wins promote, but a check made first at 21 wins does not,
    /// because the test is equality. isUpGradeLv records whether this call promoted.
    /// </summary>
    public void CheckUpDateGrade()
    {
        if(GetPlayerCareerWin() == GetGrdLvWinTime() && GetPlayerGrdLv() < 15)
        {
            SetPlayerGrdLv(GetPlayerGrdLv() + 1);
            isUpGradeLv = true;
        }
        else
        {
            isUpGradeLv = false;
        }
    }
    public int GetPlayerGrdLv()
    {
        return playerInfo.grdLv;
    }

    public string GetGradeLvDisByLevel(int grdLv)
    {
        return GradLvStructDic[grdLv].levelDis;
    }

    public void SetGradeLvWinTime(int grdlv)
    {
        if (grdlv >= 15) return;
       playerInfo.toGradeUpNeedWintTime = GradLvStructDic[grdlv].winTimes;
    }

    public int GetGrdLvWinTime()
    {
        return playerInfo.toGradeUpNeedWintTime;
    }

    private void LoadGradLvDic()
    {
        GradLvStructDic = new Dictionary<int, GrdLvStrut>();
        SqliteDataReader reader = db.ReadFullTable("Grade");
        while (reader.Read())
        {
            GrdLvStrut gls;
            gls = new GrdLvStrut();
            gls.level = System.Convert.ToInt32(reader["GradeLevel"]);
            gls.winTimes = System.Convert.ToInt32(reader["WinTime"]);
            gls.levelDis = System.Convert.ToString(reader["GradeName"]);
            gls.unLockCost = System.Convert.ToInt32(reader["UnlockCost"]);
            GradLvStructDic.Add(gls.level, gls);
        }
    }

    /// <summary>
    /// Maps each currency type number to its name; a repeated type_num throws.
    /// </summary>
    private void LoadCurrency()
    {
        currencyDic = new Dictionary<int, string>();
        SqliteDataReader reader = db.ReadFullTable("currency");
        while (reader.Read())
        {
            Currency currency;
            currency = new Currency();
            currency.type_num = System.Convert.ToInt32(reader["type_num"]);
            currency.name = System.Convert.ToString(reader["name"]);
            currencyDic.Add(currency.type_num, currency.name);
        }
    }

    //根据等级拿出一组卡片  GradeLevel -- unLockGradeLevel查询
    public List<CardPlayData> GrdLvToCardDic;
    /// <summary>
    /// Rebuilds GrdLvToCardDic with the card definitions unlocked at exactly the given grade; an
    /// unknown grade gives an empty list.
    /// </summary>
    public void GetGradeLvToUnlockCard(int grdLv)
    {
        GrdLvToCardDic = new List<CardPlayData>();
        foreach (var item1 in cpdDic.Keys)
        {
            if(grdLv == cpdDic[item1].genericData.unLockGradeLevel)
            {
                GrdLvToCardDic.Add(cpdDic[item1]);
            }
        }
    }

    //升级开启卡片 ： 金币数量
    public int GetGradeLvUnLockCradCost(int grdLv)
    {
        if(grdLv > 15)
        {
            return -1;
        }
        else
        {
            return GradLvStructDic[grdLv].unLockCost;
        }
    }


    /// <summary>
    /// Counts UI card objects of the race that report themselves as new. The post-increment in the
    /// return gives back the count before the increment.
    /// </summary>
    public int GetNewCardNumberByRaceCardType(CardRaceType crt)
    {
        int ret = 0;
        foreach (var item in UIResourceManager.GetInstance().GetAllCardGo())
        {
            if(crt == item.Value.GetComponent<Card>().cardData.genericData.raceType && item.Value.gameObject.GetComponent<Card>().IsNewCard())
            {
                ret++;
            }
        }
        return ret++;
    }

    /// <summary>
    /// Counts a race's UI cards that are not maxed and whose owned count reaches their current
    /// upgrade cost, using the card data held by each UI object.
    /// </summary>
    public int GetCardNumberOfCanGradeUP(CardRaceType crt)
    {
        int ret = 0;
        foreach (var item in UIResourceManager.GetInstance().GetAllCardGo())
        {
            var itemCardData = item.Value.GetComponent<Card>();
            if (crt == itemCardData.cardData.genericData.raceType)
            {
                if (itemCardData.cardData.nextLevelData.level == -1)
                {
                    continue;
                }
                if(GetPlayerCardNum(item.Key) >= itemCardData.cardData.currentLevelData.upgCard)
                {
                    ret++;
                }
            }
        }
        return ret;
    }

    //是否种族未开放
    public bool CheckRaceIsLocked(CardRaceType crt)
    {
        if (crt == CardRaceType.Science)
        {
            return false;
        }
        else if (crt == CardRaceType.Fear)
        {
            return GetInstance().GetPlayerLevel() < 7 ? true : false;
        }
        else if (crt == CardRaceType.Nature)
        {
            return GetInstance().GetPlayerLevel() < 10 ? true : false;
        }
        return false;
    }

    #endregion
    #region 在线参数管理
    OnlineParm onlineParm;
    /// <summary>
    /// Filled from constants, not from the database.
    /// </summary>
    private void LoadOnlineParm()
    {
        onlineParm = new OnlineParm();
        onlineParm.showRank = false;
        onlineParm.showWinBGM = false;
        onlineParm.oneceFaild = 100;
        onlineParm.increaseFalid = 6;
    }
    public OnlineParm getOnlineParm()
    {
        return onlineParm;
    }

    private bool updateVersion = false;
    public void SetUpdateVersion(bool updateVer)
    {
        updateVersion = updateVer;
    }

    public bool GetUpdateVersion()
    {
        return updateVersion;
    }
    #endregion
}
