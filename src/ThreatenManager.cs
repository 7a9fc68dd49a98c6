/*
 * Scores how threatening each soldier is, adds each score onto the element the soldier is aimed
 * at, and picks out the most and least threatened towers or homes and the strongest soldiers on
 * each side. countSelfTotalSoldierThreaten and countEnemyTotalSoldierThreaten reset one side's
 * beThreaten values, score each of that side's soldiers through countSoldierThreaten, and return
 * the summed threaten. Building values read later are whatever scoring has added since their last
 * reset. getEnemyMaxThreatenSoldier reads selfMaxThreatenElement, so it must run after
 * countMaxAndMinThreatenElement. Results are cached in fields for the getters, and all game state
 * comes from the Manager singleton's game managers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThreatenManager
{
	private Manager manager;
	/// <summary>
	/// Holds the soldier manager's own dictionary object, so soldiers added or removed there are
	/// seen here without refreshing.
	/// </summary>
	private Dictionary<TeamType, List<Element>> soldierDic;
	private List<TeamType> selfListTeams;
	private List<TeamType> enemyListTeams;
	/// <summary>
	/// Sum from the most recent countTotalSoldierThreaten call, for whichever side it scored.
	/// </summary>
	private float totalThreaten;
	/// <summary>
	/// Set by countTowerNum and subtracted from each team's soldier count in the crowding term.
	/// </summary>
	private int towerNum;
	/// <summary>
	/// These six fields cache results between calls and stay null until the method that fills them
	/// finds a candidate.
	/// </summary>
	private Element selfMinThreatenElement;
	private Element selfMaxThreatenElement;
	private Element enemyMinThreatenElement;
	private Element enemyMaxThreatenElement;
	private Element enemyMaxThreatenSoldier;
	private Element selfMaxThreatenSoldier;

	/// <summary>
	/// Weights read only by countSoldierThreaten: the Parm1 or Parm3 values act as exponents and
	/// the Parm2 values as multipliers, except targetTowerParm3, which is the tower-term cap.
	/// </summary>
	public int targetHomeParm0 = 1;
	public int targetHomeParm1 = 3;
	public int targetHomeParm2 = 3;
	public int targetTowerParm0 = 1;
	public int targetTowerParm1 = 2;
	public int targetTowerParm2 = 2;
	public int targetTowerParm3 = 50;
	public int targetSoldierParm1 = 1;
	public int targetSoldierParm2 = 10;
	public int targetsoldierNumParm = 2;
	public float targetSoldierDistanceParm1 = 1.5f;
	public float targetSoldierDistanceParm2 = 768f;
	public int targetSoldierDistanceParm3 = 2;

	public ThreatenManager (BattlefieldData battlefieldData)
	{
		soldierDic = Manager.getInstance ().gameManager.soldierManager.soldierDic;
		selfListTeams = battlefieldData.getSelfTeamList ();
		enemyListTeams = battlefieldData.getEnemyList ();

	}


	/// <summary>
	/// 统计塔的数量.residue剩余数量
	/// </summary>
	void countTowerNum (List<TeamType> teams)
	{
		// towerNum is overwritten each pass, so it ends holding the tower count of the last team
		// in the list.
		for (int i = 0; i < teams.Count; i++) {
			TowerManager tt = Manager.getInstance ().gameManager.towerManager;
			if (null != tt) {
				Dictionary<TeamType, List<Tower>> towersDic = tt.towersDic;
				// The Dictionary indexer throws KeyNotFoundException if a team has no tower entry.
				List<Tower> tower1List = towersDic [teams [i]];
				towerNum = tower1List.Count;
			}
		}
	}

	/// <summary>
	/// 统计小兵和家的战斗力
	/// </summary>
	/// <returns>The total soldier threaten.</returns>
	float countTotalSoldierThreaten (List<TeamType> teams)
	{
		// Runs first so the crowding term in countSoldierThreaten sees this side's tower count.
		countTowerNum (teams);
		totalThreaten = 0;
		Dictionary<TeamType, List<Home>> homeDic = Manager.getInstance ().gameManager.homeManager.homeDic;
		Dictionary<TeamType, List<Tower>> towersDic = Manager.getInstance ().gameManager.towerManager.towersDic;
		for (int j = 0; j < teams.Count; j++) {
			// Homes and towers of these teams are cleared before scoring, so their beThreaten only
			// gains from scoring done after this point.
			for (int i = 0; i < homeDic [teams [j]].Count; i++) {
				homeDic [teams [j]] [i].beThreaten = 0;
			}
			for (int i = 0; i < towersDic [teams [j]].Count; i++) {
				towersDic [teams [j]] [i].beThreaten = 0;
			}
			if (soldierDic.ContainsKey (teams [j])) {
				for (int i = 0; i < soldierDic [teams [j]].Count; i++) {
					soldierDic [teams [j]] [i].beThreaten = 0;
					// A soldier with a null target is skipped by countSoldierThreaten, keeping its
					// previous threaten, which is still added to the total below.
					countSoldierThreaten (soldierDic [teams [j]] [i], teams);
					this.totalThreaten += soldierDic [teams [j]] [i].threaten;
				}
			}
		}
		return totalThreaten;
	}
	/// <summary>
	/// 统计我方的所有的小兵的战斗力
	/// </summary>
	/// <returns>The self total soldier threaten.</returns>
	public float countSelfTotalSoldierThreaten ()
	{
		float total = countTotalSoldierThreaten (selfListTeams);
		return total;
	}
	/// <summary>
	/// 查询自己战斗力剩余最小的单位
	/// </summary>
	public void countMaxAndMinThreatenElement ()
	{
		// Uses strict comparisons with towers scanned before homes, so on ties the first tower
		// found wins. Example: towers at 5 and 0 and a home at 5 give min = the 0 tower and max =
		// the first tower.
		int minThreaten = int.MaxValue;
		// Starting at -1 means an element can only become max when its beThreaten is at least 0.
		int maxThreaten = -1;
		for (int j = 0; j < selfListTeams.Count; j++) {
			List<Tower> selfList = Manager.getInstance ().gameManager.towerManager.towersDic [selfListTeams [j]];
			for (int i = 0; i < selfList.Count; i++) {
				Tower tower = selfList [i];
				if (tower.beThreaten < minThreaten) {
					// beThreaten is truncated to int for the running bounds.
					minThreaten = (int)tower.beThreaten;
					selfMinThreatenElement = tower;
				}
				if (tower.beThreaten > maxThreaten) {
					maxThreaten = (int)tower.beThreaten;
					selfMaxThreatenElement = tower;
				}
			}
		}
		for (int j = 0; j < selfListTeams.Count; j++) {
			List<Home> selfList = Manager.getInstance ().gameManager.homeManager.homeDic [selfListTeams [j]];
			for (int i = 0; i < selfList.Count; i++) {
				Home home = selfList [i];
				if (home.beThreaten < minThreaten) {
					minThreaten = (int)home.beThreaten;
					selfMinThreatenElement = home;
				}
				if (home.beThreaten > maxThreaten) {
					maxThreaten = (int)home.beThreaten;
					selfMaxThreatenElement = home;
				}
			}
		}
	}
	/// <summary>
	/// 查询敌方战斗力总和
	/// </summary>
	/// <returns>The enemy total soldier threaten.</returns>
	public float countEnemyTotalSoldierThreaten ()
	{
		// Reads the enemy min and max before scoring the enemy soldiers, since that scoring
		// clears the enemy buildings' beThreaten.
		int minThreaten = int.MaxValue;
		int maxThreaten = -1;
		for (int j = 0; j < enemyListTeams.Count; j++) {
			List<Tower> selfList = Manager.getInstance ().gameManager.towerManager.towersDic [enemyListTeams [j]];
			for (int i = 0; i < selfList.Count; i++) {
				Tower tower = selfList [i];
				if (tower.beThreaten < minThreaten) {
					minThreaten = (int)tower.beThreaten;
					enemyMinThreatenElement = tower;
				}
				if (tower.beThreaten > maxThreaten) {
					maxThreaten = (int)tower.beThreaten;
					enemyMaxThreatenElement = tower;
				}
			}
		}
		for (int j = 0; j < enemyListTeams.Count; j++) {
			List<Home> selfList = Manager.getInstance ().gameManager.homeManager.homeDic [enemyListTeams [j]];
			for (int i = 0; i < selfList.Count; i++) {
				Home home = selfList [i];
				if (home.beThreaten < minThreaten) {
					minThreaten = (int)home.beThreaten;
					enemyMinThreatenElement = home;
				}
				if (home.beThreaten > maxThreaten) {
					maxThreaten = (int)home.beThreaten;
					enemyMaxThreatenElement = home;
				}
			}
		}
		float total = countTotalSoldierThreaten (enemyListTeams);
		return total;
	}

	/// <summary>
	/// 查询敌方能够拿走我塔的最厉害的士兵
	/// </summary>
	public void getEnemyMaxThreatenSoldier ()
	{
		// Each candidate must be heading (via roadElement) to the same building as
		// selfMaxThreatenElement, matched by elementId.
		int maxThreaten = -1;
		for (int j = 0; j < enemyListTeams.Count; j++) {
			if (Manager.getInstance ().gameManager.soldierManager.soldierDic.ContainsKey (enemyListTeams [j])) {
				List<Element> selfList = Manager.getInstance ().gameManager.soldierManager.soldierDic [enemyListTeams [j]];
				// The first soldier is preset, so the result is set whenever a list is non-empty,
				// even if no roadElement matches. A later team's list overrides an earlier one
				// only while no match has been found.
				if (selfList.Count > 0 && maxThreaten == -1) {
					enemyMaxThreatenSoldier = selfList [0];
				}
				for (int i = 0; i < selfList.Count; i++) {
					Element element = selfList [i];
					if (element.threaten > maxThreaten
						&& null != element.roadElement	//如果这个element的roadElement不为null
						&& element.roadElement.elementId == selfMaxThreatenElement.elementId) {//并且element要找的tower为selfMaxThreatenElement
						maxThreaten = (int)element.threaten;
						enemyMaxThreatenSoldier = element;
					}
				}
			}
		}
	}
	/// <summary>
	/// 查询我方最厉害的战士
	/// </summary>
	public void getSelfMaxThreatenSoldier ()
	{
		// Unlike the enemy search, this indexes soldierDic directly, so every self team needs an
		// entry.
		int maxThreaten = -1;
		for (int j = 0; j < selfListTeams.Count; j++) {
			List<Element> selfList = Manager.getInstance ().gameManager.soldierManager.soldierDic [selfListTeams [j]];
			if (selfList.Count > 0) {
				selfMaxThreatenSoldier = selfList [0];
			}
			for (int i = 0; i < selfList.Count; i++) {
				Element element = selfList [i];
				if (element.threaten > maxThreaten) {
					maxThreaten = (int)element.threaten;
					selfMaxThreatenSoldier = element;
				}
			}
		}
	}

	public float getTotalSoldierThreaten ()
	{
		return totalThreaten;
	}

	/// <summary>
	/// 计算小兵的战斗力
	/// </summary>
	/// <param name="soldierBase">Soldier base.</param>
	private void countSoldierThreaten (Element soldierBase, List<TeamType> teams)
	{
		// Soldiers without a target get no new score.
		if (null != soldierBase.target) {
			Home home = soldierBase.targetHome;
			float threatenSoldierNum = 0;
			float distanceThreaten = 0;
			for (int i = 0; i < teams.Count; i++) {
				// Crowding term, summed per team: (soldiers − towerNum)² / 2 × baseThreaten / 10.
				// Example: 5 soldiers, towerNum 1, baseThreaten 10 gives 16 / 2 × 10 / 10 = 8.
				threatenSoldierNum += Mathf.Pow (( soldierDic [teams [i]].Count - towerNum), targetsoldierNumParm) / 2 * soldierBase.baseThreaten / 10f;
			}
			if (null != home) {
				// Uses only the horizontal gap to the home: (768 × 1.5 / |dx|)². Example: dx = 576
				// gives (1152 / 576)² = 4.
				distanceThreaten = Mathf.Pow (targetSoldierDistanceParm2 * targetSoldierDistanceParm1 / Mathf.Abs (soldierBase.modelObject.transform.position.x - home.modelObject.transform.position.x), targetSoldierDistanceParm3);
				// (1 / healthScale)³, so a home at healthScale 0.5 scores 8. Without a targetHome
				// this keeps its value from an earlier pass, and the Tower and Soldier cases still
				// add it.
				soldierBase.targetHomeThreaten = Mathf.Pow (targetHomeParm0 / soldierBase.targetHome.elementScript.healthScale, targetHomeParm1);
			}
			// Computed here for the Soldier case; the default case recomputes it with a cap.
			soldierBase.targetSoldierThreaten = (soldierBase.baseThreaten - soldierBase.target.baseThreaten) * targetSoldierParm1;
			//拥挤度势力
			switch (soldierBase.target.elementType) {
			case Element.ElementType.Home:
				// The home term counts three times here but only once in the Tower and Soldier
				// cases.
				soldierBase.threaten = soldierBase.targetHomeThreaten * targetHomeParm2 + threatenSoldierNum + distanceThreaten;
				// The truncated score accumulates on the target, which is what the min/max
				// building searches later read.
				soldierBase.target.beThreaten += (int)soldierBase.threaten;
				if (soldierBase.teamType == TeamType.Player1) {
					// Only Player1 soldiers record the building they are heading to.
					soldierBase.roadElement = soldierBase.target;
				}
				break;
			case Element.ElementType.Tower:
				// 2 × (1 / healthScale)², capped at 50. Example: healthScale 0.25 gives 32, and
				// 0.1 gives 200, which is capped to 50.
				soldierBase.targetTowerThreaten = Mathf.Min(Mathf.Pow (targetTowerParm0 / soldierBase.target.elementScript.healthScale, targetTowerParm1) * targetTowerParm2, targetTowerParm3);
				soldierBase.threaten = soldierBase.targetHomeThreaten + soldierBase.targetTowerThreaten + threatenSoldierNum + distanceThreaten;//1/某值代表对方威胁
				soldierBase.target.beThreaten += (int)soldierBase.threaten;
				if (soldierBase.teamType == TeamType.Player1) {
					soldierBase.roadElement = soldierBase.target;
				}
				break;
			case Element.ElementType.Soldier:
				soldierBase.threaten = soldierBase.targetHomeThreaten + soldierBase.targetSoldierThreaten + threatenSoldierNum + distanceThreaten;
				// When attacking a soldier, the pressure is credited to the building that soldier
				// is heading for rather than to the soldier.
				if (null != soldierBase.target.roadElement) {
					soldierBase.target.roadElement.beThreaten += (int)soldierBase.threaten;
				}
				if (soldierBase.teamType == TeamType.Player1 && null != soldierBase.target
				    && null != soldierBase.target.roadElement) {
					soldierBase.roadElement = soldierBase.target.roadElement;
				}
				break;
			default:
				// Like the Soldier case, but the strength gap is capped at 10 and no home term is
				// added.
				soldierBase.targetSoldierThreaten = Mathf.Min((soldierBase.baseThreaten - soldierBase.target.baseThreaten) * targetSoldierParm1, 10f);
				soldierBase.threaten = soldierBase.targetSoldierThreaten + threatenSoldierNum + distanceThreaten;
				if (null != soldierBase.target.roadElement) {
					soldierBase.target.roadElement.beThreaten += (int)soldierBase.threaten;
				}
				if (soldierBase.teamType == TeamType.Player1 && null != soldierBase.target
				    && null != soldierBase.target.roadElement) {
					soldierBase.roadElement = soldierBase.target.roadElement;
				}
				break;
			}
		}
	}

	/// <summary>
	/// 计算我方的小兵的战斗力
	/// </summary>
	/// <param name="soldierBase">Soldier base.</param>
	private void countSelfSoldierThreaten (Element soldierBase)
	{
		// Scores one soldier with the self team list feeding the crowding term.
		countSoldierThreaten (soldierBase, selfListTeams);
	}

	/// <summary>
	/// 计算敌方的小兵的战斗力
	/// </summary>
	/// <param name="soldierBase">Soldier base.</param>
	private void countEnemySoldierThreaten (Element soldierBase)
	{
		// Same as above with the enemy team list.
		countSoldierThreaten (soldierBase, enemyListTeams);
	}

	/// <summary>
	/// 根据找最合适的兵
	/// </summary>
	/// <param name="cardId">Card identifier.</param>
	public Element getAttackSoldier (int cardId)
	{
		// Returns the soldier chosen by the last getEnemyMaxThreatenSoldier call.
		return enemyMaxThreatenSoldier;
	}

	/// <summary>
	/// This getter and those below return cached values and do not recompute them.
	/// </summary>
	public Element getSelfMinThreatenElement ()
	{
		return selfMinThreatenElement;
	}

	public Element getSlefMaxThreatenSoldier ()
	{
		return selfMaxThreatenSoldier;
	}

	public Element getSelfMaxThreatenElement ()
	{
		return selfMaxThreatenElement;
	}

	public Element getEnemyMinThreatenElement ()
	{
		return enemyMinThreatenElement;
	}

	public Element getEnemyMaxThreatenElement ()
	{
		return enemyMaxThreatenElement;
	}
}
