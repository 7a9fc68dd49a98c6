/*
 * Gives the AI side one view of the battle and a way to act on it. The AI plays TeamType.Player2.
 * This class calls that side "self" and reads its player through playerManager.getEnemyPlayer().
 * TeamType.Player1 is "enemy", and its player comes from getSelfPlayer(). Health, level and threat
 * getters read the game managers directly or forward to a ThreatenManager built around this
 * instance. The card and base-upgrade methods turn a decision into a PhotonNetwork.RaiseEvent. To
 * place a unit card, the code gets a path between two elements, picks a point on it with GetPoint,
 * attaches the nearest own home or tower, and sends event 10 after a delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


public class BattlefieldData
{
	private SoldierManager soldierMgr;
	private ThreatenManager threatenManager;
	/// <summary>
	/// As built by the constructor, the self list holds only Player2 and the enemy list only
	/// Player1; every team loop in this class walks these lists.
	/// </summary>
	private List<TeamType> selfTeamList;
	private List<TeamType> enemyTeamList;


	//协议获得的数据
	public int m_aiReduceCardPrice;
	public int m_aiReduceCardCD;
	public int m_gameTime;
	public int m_cardRandom;
	public int m_cardUseNum;
	public int m_nextUseCardID = -1;
	/// <summary>
	/// Points at the most recently constructed instance, set in the constructor.
	/// </summary>
	public static BattlefieldData defaultIst;


	public BattlefieldData ()
	{
		// The ThreatenManager is created last, after the team lists and the static instance are
		// set, so it receives a fully set up object.
		GameManager gameMgr = Manager.getInstance ().gameManager;
		soldierMgr = gameMgr.soldierManager;
		selfTeamList = new List<TeamType> ();
		selfTeamList.Add (TeamType.Player2);
		enemyTeamList = new List<TeamType> ();
		enemyTeamList.Add (TeamType.Player1);
		defaultIst = this;
		threatenManager =new ThreatenManager(this);
	}

	~BattlefieldData ()
	{
		if (defaultIst == this) {
			defaultIst = null;
		}
	}

	/// <summary>
	/// Counts enemy units of Air type whose roadElement is the self element with the highest
	/// threat. Example: three Player1 air units, two with that roadElement, gives 2.
	/// </summary>
	public int getEnemyAirNum ()
	{
		int num = 0;
		for (int i = 0; i < this.enemyTeamList.Count; i++) {
			TeamType teamType = this.enemyTeamList [i];
			for (int j = 0; j < this.soldierMgr.soldierDic [teamType].Count; j++) {
				Element element = this.soldierMgr.soldierDic [teamType] [j];
				Element selfMaxThreatenElement = this.getSelfMaxThreatenElement ();
				if (element.actionType == CardUnitType.Air && element.roadElement != null && element.roadElement.elementId == selfMaxThreatenElement.elementId) {
					num++;
				}
			}
		}
		return num;
	}

	public int getEnemyFloorNum ()
	{
		int num = 0;
		for (int i = 0; i < this.enemyTeamList.Count; i++) {
			TeamType key = this.enemyTeamList [i];
			for (int j = 0; j < this.soldierMgr.soldierDic [key].Count; j++) {
				Element element = this.soldierMgr.soldierDic [key] [j];
				if (element.actionType == CardUnitType.Land && element.roadElement != null && element.roadElement.elementId == this.getSelfMaxThreatenElement ().elementId) {
					num++;
				}
			}
		}
		return num;
	}


	/// <summary>
	/// Reads playerManager's self player, which is the Player1 side here, and turns its zero-based
	/// baseLv into a one-based level.
	/// </summary>
	public int getEnemyHomeLevel ()
	{
		Player enemyPlayer = Manager.getInstance ().playerManager.getSelfPlayer ();
		return enemyPlayer.baseLv + 1;
	}


	//敌方防御塔
	public int getEnemyOneTowerHealth ()
	{
		List<Tower> enemyTowerList = Manager.getInstance ().gameManager.towerManager.towersDic [TeamType.Player1]; 
		// Returns 0 when the list holds no tower at index 0; the second-tower getters do the same
		// for index 1.
		if (enemyTowerList.Count > 0) {
			return (int)enemyTowerList [0].elementScript.health;
		}
		return 0;
	}

	//敌方防御塔
	public int getEnemySecondTowerHealth ()
	{
		List<Tower> enemyTowerList = Manager.getInstance ().gameManager.towerManager.towersDic [TeamType.Player1]; 
		if (1 < enemyTowerList.Count) {
			return (int)enemyTowerList [1].elementScript.health;
		}
		return 0;
	}

	/// <summary>
	/// Besides returning the enemy total, this runs the ThreatenManager's count steps in this
	/// order: self total, enemy total, max/min elements, then the enemy max-threat soldier. The
	/// element getters below read what these steps leave behind.
	/// </summary>
	public int getEnemyTotalThreaten ()
	{

		threatenManager.countSelfTotalSoldierThreaten ();
		int num = (int)threatenManager.countEnemyTotalSoldierThreaten ();


		threatenManager.countMaxAndMinThreatenElement ();
		threatenManager.getEnemyMaxThreatenSoldier ();
		return num;
	}

	public int getMagicRangeThreaten ()
	{
		return 150;
	}

	public int getSelfHomeHealth ()
	{
		// Indexes the first Player2 home without a count check, so Player2 must have at least one
		// home.
		Home home = Manager.getInstance ().gameManager.homeManager.homeDic [TeamType.Player2] [0];
		return (int)home.elementScript.health;
	}

	public int getSelfHomeLevel ()
	{
		Player player = Manager.getInstance ().playerManager.getEnemyPlayer ();
		return player.baseLv + 1;
	}

	public int getSelfOneTowerHealth ()
	{
		List<Tower> selfTowerList = Manager.getInstance ().gameManager.towerManager.towersDic [TeamType.Player2]; 
		if (selfTowerList.Count > 0) {
			return (int)selfTowerList [0].elementScript.health;
		}
		return 0;
	}

	public int getSelfSecondTowerHealth ()
	{
		List<Tower> selfTowerList = Manager.getInstance ().gameManager.towerManager.towersDic [TeamType.Player2]; 
		if (1 < selfTowerList.Count) {
			return (int)selfTowerList [1].elementScript.health;
		}
		return 0;
	}

	//总战力
	public int getSelfTotalThreaten ()
	{
		return (int)threatenManager.countSelfTotalSoldierThreaten ();
	}

	/// <summary>
	/// Gold belongs to the AI player (getEnemyPlayer) and is truncated to int.
	/// </summary>
	public int getSelfTotalResourceNum ()
	{
		return (int)Manager.getInstance ().playerManager.getEnemyPlayer ().gold;
	}




	public bool judgeCardsUseEnable (int[] cardArr)
	{
		//传入一个卡牌数组
		//返回可否同时使用
		return true;
	}

	/// <summary>
	/// Returns the live list, not a copy, so a caller that changes it changes the teams this class
	/// iterates.
	/// </summary>
	public List<TeamType> getSelfTeamList ()
	{
		return selfTeamList;
	}

	public List<TeamType> getEnemyList ()
	{
		return enemyTeamList;
	}



	/// <summary>
	/// Picks a random point on pathList at or before the last point that lies on an enemy spawn
	/// tile. If the final point is on one, that point is returned. Otherwise a binary search
	/// narrows min and max to that boundary. Example: 10 points with indices 0–3 on spawn tiles:
	/// mid 4 (no) sets max 4, mid 2 (yes) sets min 2, mid 3 (yes) sets min 3, then max-min is 1, so
	/// mid is 3 and the index is drawn from 0–3. pathList must not be empty.
	/// </summary>
	private Vector3 GetPoint(List<Vector3> pathList)
	{
		int triesTime = 20;
		MapManager mapMgr = Manager.getInstance ().mapManager;
		Dictionary<string, Vector2> spawnsDic = Manager.getInstance ().uiManager.cardLisitUI.enemySpawnsDic;

		// Tile positions are looked up as "x-y" string keys in the UI's enemy spawn dictionary.
		Func<int,bool> ObstaclePos =(int index)=>{
				Vector2 tilePos = mapMgr.worldPosToTilePos(pathList[index]);
				bool r = spawnsDic.ContainsKey(tilePos.x + "-" + tilePos.y);
				return r;
		};

		int min =0;
		int max =pathList.Count-1;

		if (ObstaclePos (max)) {
			return pathList [max];
		}

		int mid =min;


		// Runs at least 20 halvings, then keeps going while mid is not on a spawn tile; the
		// max-min<=1 check ends the loop.
		while (triesTime-- > 0 || !ObstaclePos (mid)) {
			if (max - min <= 1) {
				mid = min;
				break;
			}
			mid = (min + max) / 2;

			if (ObstaclePos(mid))//内部
					{
				min = mid;
			} else {
				max = mid;
			}
		}


		// Random.Range with int arguments excludes its upper bound, so mid+1 makes index mid
		// itself reachable.
		int rand = UnityEngine.Random.Range(0,mid+1);


		return pathList [rand];
	}



	/// <summary>
	/// Sends a magic card aimed at target. The target's world position is converted into MapBG's
	/// local space, so the payload carries map-local coordinates.
	/// </summary>
	private void useMagicCard (int cardID, int cardLevel, UseCardActionType type, Element target)
	{
		// FindChild looks only among the direct children of the map canvas's parent.
		Transform mapParent = (Manager.getInstance ().mapManager.mapCanvas.gameObject.transform.parent).transform.FindChild ("MapBG");//transform里面查找
		Vector3 targetPos = target.modelObject.transform.position;
		targetPos = mapParent.InverseTransformPoint (targetPos);
		byte evCode = (byte)10; // 事件id
		bool reliable = true;
		
		// Receivers of event 10 read this array by position: card, x, y, z, level, action type,
		// target element id, acting player id. useCard builds the same layout, so both must change
		// together.
		object[] obj = new object[]
		{
			cardID,
			targetPos.x,
			targetPos.y,
			targetPos.z,
			cardLevel,
			type,
			target.elementId,
			Manager.getInstance ().playerManager.getEnemyPlayer ().playerId//使用卡牌的玩家id
		};

		PhotonNetwork.RaiseEvent (evCode, obj, reliable, null);
	}

	/// <summary>
	/// Attaches the own home or tower nearest to pos and sends event 10 after delayTime. Distances
	/// are squared and use localPosition. A minThreaten of -1 means nothing has been picked yet. If
	/// the self teams have no home or tower, sendTarget stays null.
	/// </summary>
	private void useCard (int cardID, int cardLevel, UseCardActionType type, Vector3 pos,float delayTime)
	{
		Element sendTarget = null;
		float minThreaten = -1;

		//----home
		for (int i = 0; i < selfTeamList.Count; i++) {
			List<Home> homeList = Manager.getInstance ().gameManager.homeManager.homeDic [selfTeamList [i]];
			for (int j = 0; j < homeList.Count; j++) {
				Home home = homeList [j]; 
				float selfDistance = (home.modelObject.transform.localPosition - pos).sqrMagnitude;
				if (minThreaten == -1 || selfDistance < minThreaten) {
					minThreaten = selfDistance;
					sendTarget = home;
				}
			}
		}

		// Towers are checked after homes with a strict less-than, so a tower at exactly the same
		// distance as a home does not replace it.
		for (int i = 0; i < selfTeamList.Count; i++) {
			List<Tower> towerList = Manager.getInstance ().gameManager.towerManager.towersDic [selfTeamList [i]];
			for (int j = 0; j < towerList.Count; j++) {
				Tower tower = towerList [j]; 
				float selfDistance = (tower.modelObject.transform.localPosition - pos).sqrMagnitude;
				if (minThreaten == -1 || selfDistance < minThreaten) {
					minThreaten = selfDistance;
					sendTarget = tower;
				}
			}
		}

		byte evCode = (byte)10; // 事件id
		bool reliable = true;

		object[] obj = new object[]
			{
				cardID,
				pos.x,
				pos.y,
				pos.z,
				cardLevel,
				type,
				sendTarget.elementId,
				Manager.getInstance ().playerManager.getEnemyPlayer ().playerId//使用卡牌的玩家id
			};


		// The payload array is built now. Only the send waits for delayTime.
		GameUtility.GetInstance ().DelayTime (delayTime, ()=>{
			PhotonNetwork.RaiseEvent (evCode, obj, reliable, null);
		});
	}

	public void useCard (Element self, Element enemy, int cardID, int cardLevel, UseCardActionType type,float delayTime)
	{
		// Card 46 skips the path lookup and is placed at Player1's first home.
		if (cardID == 46) {
			Vector3 homePos = Manager.getInstance ().gameManager.homeManager.homeDic [TeamType.Player1] [0].modelObject.transform.localPosition;
			useCard (cardID, cardLevel, type, homePos, delayTime);
			return;
		}

		// GetPath answers through a callback, so the delay starts only once the path arrives.
		AiManager.defaultMgr.GetPath (self, enemy, (List<Vector3> pathList) => {
			useCard (cardID, cardLevel, type, GetPoint(pathList), delayTime);
		});
	}
	//敌方使用魔法卡
	public void useMagicCard (int cardID, int cardLevel, UseCardActionType type)
	{
		//---魔法卡发送目标选择---/
		if (cardID == 101) {
			// Card 101 refreshes the self max-threat soldier first, then targets the value read
			// back through getSelfMaxThreatenSoldier.
			threatenManager.getSelfMaxThreatenSoldier ();
			useMagicCard (cardID, cardLevel, type, getSelfMaxThreatenSoldier ());
		} else {


			Element target1 = getAttackSoldier(cardID);
			useMagicCard (cardID, cardLevel, type, target1);
		}
	}

	//判断可以使用卡片 cardID是否在卡片是否冷却 资源是否足够
	public bool checkUseCardEnable (int[] cardIDArr)
	{
		// Every card must be known to the AI player and off cooldown, and the summed prices must
		// fit in gold. Example: gold 10 with prices 4 and 7 gives 10-4=6, then 6-7=-1, so false. A
		// repeated ID is charged twice, and an empty array returns true.
		Player player = Manager.getInstance ().playerManager.getEnemyPlayer ();
		long num = player.gold;
		for (int i = 0; i < cardIDArr.Length; i++) {
			int num2 = cardIDArr [i];
			if (!player.buildingCardList.ContainsKey (num2)) {
				return false;
			}
			if (player.buildingCardList [num2].countDownCurrent > 0) {
				return false;
			}
			num -= (long)player.buildingCardList [num2].crystalPrice;
			if (num < 0L) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A price exactly equal to gold passes, because only a negative remainder fails.
	/// </summary>
	public bool checkUseCardEnable (int cardID)
	{
		Player player = Manager.getInstance ().playerManager.getEnemyPlayer ();
		long resource = player.gold;
		if (!player.buildingCardList.ContainsKey (cardID)) {
			return false;
		}
		if (player.buildingCardList [cardID].countDownCurrent > 0) {
			return false;
		}
		resource -= (long)player.buildingCardList [cardID].crystalPrice;
		if (resource < 0L) {
			return false;
		}
		return true;
	}

	public Element getAttackSoldier (int cardId)
	{
		return threatenManager.getAttackSoldier (cardId);
	}


	public Element getSelfMaxThreatenSoldier ()
	{
		return threatenManager.getSlefMaxThreatenSoldier ();
	}


	#region set1


	public Element getSelfMinThreatenElement ()
	{
		return threatenManager.getSelfMinThreatenElement ();
	}

	public Element getSelfMaxThreatenElement ()
	{
		return threatenManager.getSelfMaxThreatenElement ();
	}

	public Element getEnemyMinThreatenElement ()
	{
		return threatenManager.getEnemyMinThreatenElement ();
		
	}

	public Element getEnemyMaxThreatenElement ()
	{
		return threatenManager.getEnemyMaxThreatenElement ();
		
	}
	#endregion

	/// <summary>
	/// For Attack, e1 is Player2's first home and e2 is the enemy's top-threat element. Otherwise
	/// e1 is the self top-threat element and e2 is the attack soldier for cardId. Each lookup that
	/// yields null, or an element whose modelObject is null, is recounted once and read again, so a
	/// result can still be null after the retry.
	/// </summary>
	public void setAIFindTargetElement (out Element e1, out Element e2, UseCardActionType useCardActionType, int cardId)
	{
		//判断对应数据是否为空
		if (useCardActionType == UseCardActionType.Attack) {
			e1 = Manager.getInstance ().gameManager.homeManager.homeDic [TeamType.Player2] [0] ;
			e2 = getEnemyMaxThreatenElement ();
			if (e2 == null || e2.modelObject == null) {
				threatenManager.countEnemyTotalSoldierThreaten ();
				e2 = getEnemyMaxThreatenElement ();
			}
		
		} else {
			e1 = getSelfMaxThreatenElement ();
			if (e1 == null || e1.modelObject == null) {
				threatenManager.countMaxAndMinThreatenElement ();
				e1 = getSelfMaxThreatenElement ();
			}
			e2 = getAttackSoldier (cardId);
			if (e2 == null || e2.modelObject == null) {
				threatenManager.getEnemyMaxThreatenSoldier ();
				e2 = getAttackSoldier (cardId);
			}
		}
	}

	/// <summary>
	/// Sends event 2 with the AI player's id when gold covers AIbaseUpdatePrice, and returns
	/// whether it sent. Gold is not deducted here.
	/// </summary>
	public bool upBaseLv ()
	{
		Player player = Manager.getInstance ().playerManager.getEnemyPlayer ();
		if (player.gold >= JalnoBexManager.defaultManager.AIbaseUpdatePrice) {
			byte evCode = (byte)2; // 事件id
			bool reliable = true;
			
			object[] obj = new object[]{ 
				player.playerId
			};
			
			PhotonNetwork.RaiseEvent (evCode, obj, reliable, null);
			return true;
		}
		return false;
	}
}
