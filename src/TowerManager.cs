/*
 * Sets up both sides' towers from the tower editor's left and right lists. Each tower's hp and
 * attack come from player-level data: the local player's level on the left, and the enemy match
 * level on the right, where guide data overrides them. Each tower is then created, given a
 * playerId, registered in the soldier dictionary under Player1 or Player2, and given an element id
 * by the Manager. Finally the two lists are stored in towersDic by team.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using SimpleJSON;

public class TowerManager
{
    //所有的塔的集合
    public List<Tower> leftTowers;
    public List<Tower> rightTowers;
    /// <summary>
    /// initTowers adds both keys with Dictionary.Add, so calling it a second time throws on the
    /// duplicate key.
    /// </summary>
    public Dictionary<TeamType, List<Tower>> towersDic = new Dictionary<TeamType, List<Tower>>();

    public TowerManager()
    {
    }

    //这里会初始化塔的  并且分配ID  创建到场景中  并且分配
    public void initTowers()
    {
        leftTowers = Manager.getInstance().towerEditor.leftTowers;
        rightTowers = Manager.getInstance().towerEditor.rightTowers;
        foreach (Tower tower in leftTowers)
        {
            //这里开始设置城楼属性
            tower.health = GamePlayData.GetInstance().getPlayerLvInfo(GamePlayData.GetInstance().GetPlayerLevel()).tower_hp;
            tower.healthMax = GamePlayData.GetInstance().getPlayerLvInfo(GamePlayData.GetInstance().GetPlayerLevel()).tower_hp;
            tower.attackNum = GamePlayData.GetInstance().getPlayerLvInfo(GamePlayData.GetInstance().GetPlayerLevel()).tower_atk;
            // create must come after the stats are set, because it sends health and attackNum in
            // the instantiation data.
            tower.create();
            
            
            tower.playerId = Manager.getInstance().playerManager.getSelfPlayer().playerId;
            // Creates the team list the first time it is needed; because towers are registered as
            // ordinary elements, tower target searches over soldierDic include them.
            if (!Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(TeamType.Player1))
			{
				Manager.getInstance().gameManager.soldierManager.soldierDic.Add(TeamType.Player1, new List<Element>());
			}
			Manager.getInstance().gameManager.soldierManager.soldierDic[TeamType.Player1].Add(tower);
            //分配ID
            Manager.getInstance().distributionElementId(tower);
        }
        foreach (Tower tower in rightTowers)
        {
            //这里开始设置城楼属性
            tower.health = GamePlayData.GetInstance().getPlayerLvInfo(JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel).tower_hp;
            tower.healthMax = GamePlayData.GetInstance().getPlayerLvInfo(JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel).tower_hp;
            tower.attackNum= GamePlayData.GetInstance().getPlayerLvInfo(JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel).tower_atk;
            // When GetGdi() is no greater than the guide count, the guide entry keyed by that
            // index replaces the level values; for example, index 2 with 3 entries uses entry 2's
            // TowerHp and TowerAtt.
            if (GamePlayData.GetInstance().GetGdi() <= GamePlayData.GetInstance().GetGuidesDict().Count)
            {
                tower.health = GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].TowerHp;
                tower.healthMax = GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].TowerHp;
                tower.attackNum = GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].TowerAtt;
            }
            tower.create();
            // An AI opponent gets playerId -1 instead of a real player's id.
            if(JalnoBexManager.defaultManager.isAI)
            {
                tower.playerId = -1;
            }
            else{
                tower.playerId = Manager.getInstance().playerManager.getEnemyPlayer().playerId;
            }
            if (!Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(TeamType.Player2))
			{
				Manager.getInstance().gameManager.soldierManager.soldierDic.Add(TeamType.Player2, new List<Element>());
			}
			Manager.getInstance().gameManager.soldierManager.soldierDic[TeamType.Player2].Add(tower);
			//分配ID
            Manager.getInstance().distributionElementId(tower);
        }
        towersDic.Add(TeamType.Player1, leftTowers);
        towersDic.Add(TeamType.Player2, rightTowers);
    }
}
