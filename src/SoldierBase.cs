/*
 * Implements a soldier's targeting, movement, attack start and damage handling, with targeting and
 * movement dispatched on the selected game type. The target searches score enemy homes and
 * soldiers by a priorityValues entry times the square root of distance, keep the lowest score, and
 * use raycasts against the obstacle layer to drop blocked candidates. Ground movement outside
 * Defence mode alternates between an A* request through seeker and walking the at most two
 * waypoints OnPathComplete stores, with a one-second limit per order. checkAttack starts the
 * attack animation at a visible target, cleanHarm applies the damage, and beAttack drains shield
 * before health and destroys the soldier at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using PathologicalGames;
using Pathfinding;

public class SoldierBase : Element
{
    private const int PATH_POINTS_MAX_COUNT = 1;
    private List<Vector3> vectorPath;
    [HideInInspector]
    public Vector2[] aroundEnemy;
    public SoldierBase[] aroundEnemyGo;
    private Vector3 prePos;
    /// <summary>
    /// Team types this soldier attacks; the defence search builds it once from the soldier's team,
    /// while the normal search overwrites it from the owning Player on every call.
    /// </summary>
    public List<TeamType> targetTypeList;
    public List<TeamType> friendTypeList;

    /// <summary>
    /// Creates the list that collects enemies found in range during target searches and tags the
    /// element as a soldier; both searches clear and refill that list, so it must exist before
    /// findTarget runs.
    /// </summary>
    public SoldierBase()
    {
        hatRoungSoldiers = new List<Element>();
        elementType = ElementType.Soldier;
    }


    /// <summary>
    /// Caches the Manager singleton in mmlo, which normalMove and OnPathComplete read for the map
    /// and run state, and points the enemy and own soldier lists at the right and left soldier
    /// lists, whatever this soldier's team.
    /// </summary>
    public void init()
    {
        mmlo = Manager.getInstance();

        enemySoldierListTarget = mmlo.gameManager.soldierManager.rightSoldierList;
        selfSoldierListTarget = mmlo.gameManager.soldierManager.leftSoldierList;
        
    }

    /// <summary>
    /// Only the Defence game type uses the defence search; Normal, LimitCrystal, MapRandom, Wheel
    /// and any other value all go to normalFindTarget.
    /// </summary>
    public override void findTarget()
    {

        switch (GamePlayData.GetInstance().GetSelectGameType())
        {
            case GameType.Normal:
                normalFindTarget();
                break;
            case GameType.LimitCrystal:
                normalFindTarget();
                break;
            case GameType.Defence:
                defenceFindTarget();
                break;
            case GameType.MapRandom:
                normalFindTarget();
                break;
            case GameType.Wheel:
                normalFindTarget();
                break;
            default:
                normalFindTarget();
                break;
        }

    }

    /// <summary>
    /// Defence-mode search: the enemy homes become a temporary target, then any enemy soldier
    /// inside hatRange whose weighted score beats the home's score replaces it. Lower scores win,
    /// so a smaller priorityValues entry or a shorter distance makes a candidate more attractive.
    /// </summary>
    private void defenceFindTarget()
    {
        target = null;
        hatRoungSoldiers.Clear();

        // Without a model there is no position to measure from, so the soldier is left with no
        // target and an empty list.
        if (modelObject == null) return;

        float distance = 0.0f;
        float nearlyDistance = -1.0f;
        float priorityValue = 0.0f;
        float priorityValueTemp = -1.0f;

        RaycastHit hit;


        GameManager gameManager = Manager.getInstance().gameManager;

        // Builds the target and friend lists on first use only: Player1 targets AI1 and Player2,
        // Player2 targets AI2 and Player1, and each AI side targets the player with its number. A
        // team outside these four leaves both lists empty, so nothing is found.
        if (targetTypeList == null)
        {
            targetTypeList = new List<TeamType>();
            friendTypeList = new List<TeamType>();

            Player player = Manager.getInstance().playerManager.getSelfPlayer();
            if (teamType == TeamType.Player1)
            {
                targetTypeList = new List<TeamType>();
                targetTypeList.Add(TeamType.AI1);
                targetTypeList.Add(TeamType.Player2);
                friendTypeList.Add(TeamType.Player1);

            }
            else if (teamType == TeamType.Player2)
            {
                targetTypeList = new List<TeamType>();
                targetTypeList.Add(TeamType.AI2);
                targetTypeList.Add(TeamType.Player1);
                friendTypeList.Add(TeamType.Player2);

            }
            else if (teamType == TeamType.AI1)
            {
                targetTypeList = new List<TeamType>();
                targetTypeList.Add(TeamType.Player1);
                friendTypeList.Add(TeamType.AI1);

            }
            else if (teamType == TeamType.AI2)
            {
                targetTypeList = new List<TeamType>();
                targetTypeList.Add(TeamType.Player2);
                friendTypeList.Add(TeamType.AI2);

            }

        }

        // Every home of every target team is visited in turn, so the last unblocked home visited
        // ends up as the target.
        for (int j = 0; j < targetTypeList.Count; j++)
        {
            if (gameManager.homeManager.homeDic.ContainsKey(targetTypeList[j]))
            {
                List<Home> homes = gameManager.homeManager.homeDic[targetTypeList[j]];

                for (int i = 0; i < homes.Count; i++)
                {
                    Home home = homes[i];

                    targetHome = home;

                    if (targetHome != null && targetHome.modelObject != null && modelObject != null)
                    {
                        // Measures the distance that sets the home's score; homes use
                        // priorityValues[2], the same entry a soldier of priorityClass 3 uses
                        // below.
                        nearlyDistance = Mathf.Abs(Vector3.Distance(targetHome.modelObject.transform.position, modelObject.transform.position));
                    }
                    priorityValueTemp = priorityValues[2] * Mathf.Sqrt(nearlyDistance);

                    //==============================判断遮挡===============
                    Vector3 dirs = home.modelObject.transform.position - modelObject.transform.position;
                    // The ray is cast toward the home for the truncated distance plus 30 and only
                    // tests colliders on obstacle_layer.
                    if (Physics.Raycast(modelObject.transform.position, dirs, out hit, (int)nearlyDistance + 30, 1 << LayerMask.NameToLayer("obstacle_layer")))
                    {
                        GameObject gg = hit.collider.gameObject;

                        // A hump_obstacle between soldier and home disqualifies that home; other
                        // obstacle tags on the layer do not.
                        if (gg.tag == "hump_obstacle")
                        {
                            target = null;
                            continue;
                        }
                    }

                    targetHome = home;
                    Debug.Log("target = targetHome;target = targetHome;target = targetHome;target = targetHome;target = targetHome;target = targetHome;");
                    target = targetHome;
                    isTempTarget = true;
                }

            }

        }
        // targetHome still holds the last home visited even when its ray was blocked, so the
        // baseline below uses that home's distance. Example: priorityValues[2] = 2 and a home 100
        // units away give a baseline of 2 × 10 = 20.
        if (targetHome != null && targetHome.modelObject != null && modelObject != null)
        {
            nearlyDistance = Mathf.Abs(Vector3.Distance(targetHome.modelObject.transform.position, modelObject.transform.position));
        }
        // If no home was ever measured, nearlyDistance is still -1, Mathf.Sqrt returns NaN, and
        // every priorityValue < NaN test below is false, so no soldier can become the target.
        priorityValueTemp = priorityValues[2] * Mathf.Sqrt(nearlyDistance);
        //================级别为4防御塔特殊处理
        for (int x = 0; x < targetTypeList.Count; x++)
        {
            if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(targetTypeList[x]))
            {
                List<Element> templist = Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[x]];
       

                foreach (Element tempElement in templist)
                {
                    if (tempElement.modelObject != null)
                    {

                        // A candidate qualifies if its actionType matches this soldier's
                        // attackType, if this soldier is hybrid, or if the candidate is a tower.
                        if (tempElement.actionType == attackType || attackType == CardUnitType.Hyb || tempElement.actionType == CardUnitType.Tower)
                        {

                            // priorityClass 4 units are skipped; the class also indexes
                            // priorityValues as priorityClass - 1, so classes 1 to 3 use entries 0
                            // to 2.
                            if (tempElement.priorityClass == 4) continue;

                            distance = Mathf.Abs(Vector3.Distance(tempElement.modelObject.transform.position, modelObject.transform.position));
                            if (distance < hatRange)
                            {
                                // Example: a priorityClass 1 candidate with priorityValues[0] = 1
                                // at distance 36 scores 6, beating the baseline of 20 above; it is
                                // recorded in hatRoungSoldiers whether or not it wins.
                                priorityValue = priorityValues[tempElement.priorityClass - 1] * Mathf.Sqrt(distance);
                                hatRoungSoldiers.Add(tempElement);
                                //=============计算目标权重

                                if (priorityValue < priorityValueTemp)
                                {
                                    //==============================判断遮挡===============

                                    if (actionType != CardUnitType.Air && tempElement.actionType != CardUnitType.Air)
                                    {

                                        // Ground-to-ground candidates behind a hump_obstacle are
                                        // skipped; when either side is airborne no ray is cast.
                                        Vector3 dir = tempElement.modelObject.transform.position - modelObject.transform.position;
                                        if (Physics.Raycast(modelObject.transform.position, dir, out hit, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                                        {
                                            GameObject go = hit.collider.gameObject;

                                            if (go.tag == "hump_obstacle")
                                            {
                                                continue;
                                            }
                                        }

                                    }



                                    // Lowering priorityValueTemp to the winner's score makes each
                                    // later candidate compete with the best so far rather than
                                    // with the home.
                                    priorityValueTemp = priorityValue;
                                    target = tempElement;
                                    isTempTarget = false;
                                }
                            }

                        }

                    }
                }
            }
        }

        // Turns the sprite's parent toward the target; the fixed 90, 0, 180 rotation follows every
        // LookAt and LookRotation in this class to orient the sprite.
        if (target != null && target.modelObject != null)
        {
            targetPos = target.modelObject.transform.localPosition;
            spriteAnimator.transform.parent.LookAt(target.modelObject.transform.position);

            spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
            // Only a soldier target clears changeTarget; a home stays a temporary target and
            // changeTarget keeps its previous value.
            if (!isTempTarget)
            {
                changeTarget = false;
            }
        }
    }

	private int initCount = 2;
    /// <summary>
    /// Normal-mode search: enemy homes set the baseline, a nearer unblocked tower may replace them,
    /// then enemy soldiers inside attackAround are scored. If that leaves only a temporary target,
    /// a fourth pass over soldiers inside hatRange runs with its own obstacle rules.
    /// </summary>
    private void normalFindTarget()
    {
        target = null;

        float distance = 0.0f;
        float nearlyDistance = -1.0f;
        float priorityValue = 0.0f;
        float priorityValueTemp = 0.0f;

        RaycastHit hit;

        Player player = Manager.getInstance().playerManager.getPlayer(playerId);
        // The lists are taken from this soldier's Player on each call, replacing anything a
        // defence search built.
        targetTypeList = player.targetTypeList;
        friendTypeList = player.friendTypeList;
        hatRoungSoldiers.Clear();

       

        // Unlike the defence search there is no obstacle check: the last home of the last target
        // team becomes the temporary target and sets nearlyDistance.
        for (int j = 0; j < targetTypeList.Count; j++)
        {
            if (Manager.getInstance().gameManager.homeManager.homeDic.ContainsKey(targetTypeList[j]))
            {
                List<Home> homes = Manager.getInstance().gameManager.homeManager.homeDic[targetTypeList[j]];

                foreach (Home home in homes)
                {
                    targetHome = home;

                    if (targetHome != null && targetHome.modelObject != null && modelObject != null)
                    {
                        nearlyDistance = Mathf.Abs(Vector3.Distance(targetHome.modelObject.transform.position, modelObject.transform.position));
                    }
                    priorityValueTemp = priorityValues[2] * Mathf.Sqrt(nearlyDistance);
                    target = targetHome;
                    isTempTarget = true;
                }

            }

        }
        //===========防御塔寻找
        if (Manager.getInstance().gameManager.towerManager != null)
        {
            // Towers are searched only when a tower manager exists.
            for (int j = 0; j < targetTypeList.Count; j++)
            {
                if (Manager.getInstance().gameManager.towerManager.towersDic.ContainsKey(targetTypeList[j]))
                {
                    List<Tower> towers = Manager.getInstance().gameManager.towerManager.towersDic[targetTypeList[j]];

                    for (int i = 0; i < towers.Count; i++)
                    {
                        if (towers[i] != null && towers[i].modelObject != null)
                        {
                            distance = Mathf.Abs(Vector3.Distance(towers[i].modelObject.transform.position, modelObject.transform.position));
                            // A tower must be nearer than the nearest candidate so far, starting
                            // from the home distance; each accepted tower lowers nearlyDistance,
                            // so the nearest unblocked tower wins. With nearlyDistance still -1 no
                            // tower can pass.
                            if (distance < nearlyDistance)
                            {
                                //==============================判断遮挡===============
                                Vector3 dir = towers[i].modelObject.transform.position - modelObject.transform.position;
                                if (Physics.Raycast(modelObject.transform.position, dir, out hit, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                                {
                                    GameObject go = hit.collider.gameObject;

                                    if (go.tag == "hump_obstacle")
                                    {
                                        continue;
                                    }
                                }


                                nearlyDistance = distance;
                                target = towers[i];

                                if (target != null && target.modelObject != null)
                                {
									Transform spriteT = modelObject.transform.FindChild("Sprite");
                                    Transform spriteT1 = target.modelObject.transform.FindChild("Sprite");
                                    // A tower is in reach when the centre distance minus this
                                    // sprite's half width is at most attackAround plus the tower
                                    // sprite's half width. Example: centres 20 apart, half widths
                                    // 2 and 3, attackAround 16: 20 - 2 = 18 ≤ 19, so the tower
                                    // becomes a firm target.
                                    if (Mathf.Abs(Vector3.Distance(modelObject.transform.position, target.modelObject.transform.position) - spriteT.gameObject.GetComponent<Renderer>().bounds.size.x / 2) <= attackAround + spriteT1.gameObject.GetComponent<Renderer>().bounds.size.x / 2)
                                    {
                                        isTempTarget = false;
                                    }
                                    else
                                    {
                                        isTempTarget = true;
                                    }
                                }

                            }

                        }

                    }
                }
            }
        }
        // The soldier baseline is rebuilt from the home distance, so a chosen tower does not lower
        // the score soldiers must beat.
        if (targetHome != null && targetHome.modelObject != null && modelObject != null)
        {
            nearlyDistance = Mathf.Abs(Vector3.Distance(targetHome.modelObject.transform.position, modelObject.transform.position));
        }
        priorityValueTemp = priorityValues[2] * Mathf.Sqrt(nearlyDistance);

        //================级别为4防御塔特殊处理
        for (int x = 0; x < targetTypeList.Count; x++)
        {

            if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(targetTypeList[x]))
            {
                List<Element> templist = Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[x]];

                foreach (Element tempElement in templist)
                {
                    if (tempElement.modelObject != null)
                    {

                        if (tempElement.actionType == attackType || attackType == CardUnitType.Hyb || tempElement.actionType == CardUnitType.Tower)
                        {
                            //查看主动攻击范围内最近的敌人
                            if (tempElement.priorityClass == 4) continue;

                            // This pass measures with AttackAction.calSoldierDistance against
                            // attackAround, not with the plain centre distance and hatRange used
                            // by the wider pass.
                            distance = AttackAction.calSoldierDistance(this, tempElement);
                            if (distance < attackAround)
                            {
                                priorityValue = priorityValues[tempElement.priorityClass - 1] * Mathf.Sqrt(distance);
                                hatRoungSoldiers.Add(tempElement);
                                //=============计算目标权重

                                if (priorityValue < priorityValueTemp)
                                {
                                    //==============================判断遮挡===============
                                    if (actionType != CardUnitType.Air && tempElement.actionType != CardUnitType.Air)
                                    {

                                        Vector3 dir = tempElement.modelObject.transform.position - modelObject.transform.position;
										Transform spriteT = modelObject.transform.FindChild("Sprite");
										Transform spriteT1 = target.modelObject.transform.FindChild("Sprite");


                                        // The ray length is the truncated distance plus half the
                                        // width of this soldier's sprite and half the width of the
                                        // current target's sprite.
                                        if (Physics.Raycast(modelObject.transform.position, dir, out hit, (int)distance + spriteT.gameObject.GetComponent<Renderer>().bounds.size.x / 2 + spriteT1.gameObject.GetComponent<Renderer>().bounds.size.x / 2, 1 << LayerMask.NameToLayer("obstacle_layer")))
                                        {
                                            GameObject go = hit.collider.gameObject;

                                            if (go.tag == "hump_obstacle")
                                            {
                                                continue;
                                            }

                                        }

                                    }



                                    priorityValueTemp = priorityValue;
                                    target = tempElement;
                                    isTempTarget = false;
                                }

                            }
                        }


                    }
                }
            }
        }
        // A firm target from the towers or this pass ends the search; only when the target is
        // missing, a home or an out-of-reach tower does the wider pass below run.
        if (target != null && target.modelObject != null)
        {
            targetPos = target.modelObject.transform.localPosition;
            spriteAnimator.transform.parent.LookAt(target.modelObject.transform.position);
            spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
            if (!isTempTarget)
            {
                changeTarget = false;
                return;
            }

        }





        // Wider soldier pass over hatRange. priorityValueTemp still holds the home baseline here,
        // because reaching this point means no soldier won the previous pass.
        for (int x = 0; x < targetTypeList.Count; x++)
        {
            //==================先寻找范围内的敌人

            if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(targetTypeList[x]))
            {
                List<Element> templist = Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[x]];



                foreach (Element tempElement in templist)
                {

                    if (tempElement.modelObject != null)
                    {



                        if (tempElement.actionType == attackType || attackType == CardUnitType.Hyb || tempElement.actionType == CardUnitType.Tower)
                        {
                            //查看主动攻击范围内最近的敌人
                            if (tempElement.priorityClass == 4) continue;

                            distance = Mathf.Abs(Vector3.Distance(tempElement.modelObject.transform.position, modelObject.transform.position));
                            // Every enemy inside hatRange is added to hatRoungSoldiers, whether or
                            // not it wins.
                            if (distance < hatRange)
                            {
                                priorityValue = priorityValues[tempElement.priorityClass - 1] * Mathf.Sqrt(distance);
                                hatRoungSoldiers.Add(tempElement);
                                //=============计算目标权重

                                if (priorityValue < priorityValueTemp)
                                {
                                    //==============================判断遮挡===============
                                    if (actionType != CardUnitType.Air)
                                    {

                                        Vector3 dir = tempElement.modelObject.transform.position - modelObject.transform.position;

                                        // Only this soldier being airborne skips the ray here; the
                                        // ray reaches 50 units past the candidate, and both
                                        // hump_obstacle and sag_obstacle block it.
                                        if (Physics.Raycast(modelObject.transform.position, dir, out hit, (int)(distance + 50), 1 << LayerMask.NameToLayer("obstacle_layer")))
                                        {
                                            GameObject go = hit.collider.gameObject;

                                            if (go.tag == "hump_obstacle" || go.tag == "sag_obstacle")
                                            {

                                                continue;
                                            }

                                        }

                                    }



                                    priorityValueTemp = priorityValue;
                                    target = tempElement;
                                    isTempTarget = false;
                                }

                            }



                        }
                    }

                }

            }

        }
        // Faces the final choice; a home or tower target leaves changeTarget unchanged.
        if (target != null && target.modelObject != null)
        {
            targetPos = target.modelObject.transform.localPosition;
            if (!isTempTarget)
            {
                changeTarget = false;
            }
            spriteAnimator.transform.parent.LookAt(target.modelObject.transform.position);
            spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));

        }


    }

    /// <summary>
    /// Defence mode gets the straight-line defenceMove; every other game type uses normalMove with
    /// path finding.
    /// </summary>
    public override void move()
    {
        switch (GamePlayData.GetInstance().GetSelectGameType())
        {
            case GameType.Normal:
                normalMove();
                break;
            case GameType.LimitCrystal:
                normalMove();
                break;
            case GameType.Defence:
                defenceMove();
                break;
            case GameType.MapRandom:
                normalMove();
                break;
            case GameType.Wheel:
                normalMove();
                break;
            default:
                normalMove();
                break;
        }
    }

    public Vector3 moveP;
    /// <summary>
    /// Moves straight toward the target without path finding, or along +x when there is none. The
    /// normalized local-space difference has its x and y components fed to the controller's x and z
    /// axes, scaled by speed on each call.
    /// </summary>
    private void defenceMove()
    {

        if (target != null && target.modelObject != null && modelObject != null)
        {
            moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
            controller.Move(new Vector3(moveP.x, 0, moveP.y) * speed);
        }
        else
        {
            moveP = new Vector3(1, 0, 0);
            controller.Move(new Vector3(1, 0, 0) * speed);
        }

        // The sprite is turned to the movement direction on every call, including the +x fallback.
        Quaternion oldTransformRotation = Quaternion.LookRotation(new Vector3(moveP.x, 0, moveP.y));
        spriteAnimator.transform.parent.rotation = oldTransformRotation;
        spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
        currentPos = modelObject.transform.localPosition;

    }

    /// <summary>
    /// 当前是否正在寻路
    /// </summary>
    private bool m_isSearchingPath = false;
    /// <summary>
    /// 保存当前士兵的移动路径
    /// </summary>
    private List<Vector3> m_movingPath = new List<Vector3>();
    /// <summary>
    /// 是否已经完成上一次移动的命令
    /// </summary>
    private bool m_isFinishLastMoveOrder = true;
    /// <summary>
    /// 记录上一次移动命令的的耗时
    /// </summary>
    private float m_movingTime = 0.0f;
	public bool isFullMapSpawn = false;


	private int searchCount = 0;
    /// <summary>
    /// Ground movement keeps at most one path order in flight: m_isSearchingPath guards the A*
    /// request, OnPathComplete fills m_movingPath and clears m_isFinishLastMoveOrder, and waypoints
    /// are consumed here until the list empties or one second passes. While m_isFinishLastMoveOrder
    /// is false the list holds at least one point, because OnPathComplete sets it back to true when
    /// it stores none.
    /// </summary>
    private void normalMove() {
		// During the final attack, or while the AI state's string form equals SprintStatus, path
		// finding is bypassed and the soldier heads straight for the target, making no move if it
		// has none.
		if (Manager.getInstance().isLastAttack || getAIMachinel().getCurrentState().ToString().Equals("SprintStatus")) {
			if (target != null && target.modelObject != null && modelObject != null) {
				moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
				controller.Move (new Vector3 (moveP.x, 0, moveP.y) * speed);
				Quaternion oldTransformRotation3 = Quaternion.LookRotation (new Vector3 (moveP.x, 0, moveP.y));
				spriteAnimator.transform.parent.rotation = oldTransformRotation3;
				spriteAnimator.transform.parent.Rotate (new Vector3 (90, 0, 180));
			}
		} else {
			if (mmlo.gameIsRun) {
				// Air units skip path finding and fly straight at their target.
				if(actionType == CardUnitType.Air){
					if (target != null && target.modelObject != null && modelObject != null) {
						moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
						controller.Move (new Vector3 (moveP.x, 0, moveP.y) * speed);
						Quaternion oldTransformRotation3 = Quaternion.LookRotation (new Vector3 (moveP.x, 0, moveP.y));
						spriteAnimator.transform.parent.rotation = oldTransformRotation3;
						spriteAnimator.transform.parent.Rotate (new Vector3 (90, 0, 180));
					}
				} else {
					// 控制两个逻辑
					// 1.如果上一次寻路的移动命令已经执行完了 那么可以继续进行下一次寻路
					// 2.如果上一次寻路的移动命令还没有执行完
					//    a.如果移动时间小于n秒 那么继续上一次的移动步骤
					//    b.如果移动时间大于n秒 那么丢弃这次的移动步骤 并且继续进行下一次移动
					if (!m_isFinishLastMoveOrder) {
						// At 60 frames per second about 60 frames of one order pass before the 1.0
						// second limit below is reached.
						m_movingTime += Time.deltaTime;
						// 检查第一个移动节点是否已经到达了 如果已经到达则移除第一个移动节点
						// 如果没有到达继续朝着第一个方向移动
						bool bIsNearLeastMoveCellKey = Vector3.Distance (m_movingPath [0], modelObject.transform.localPosition) < mmlo.mapManager.tileSize * 2;
						if (bIsNearLeastMoveCellKey) {
							if (target != null && target.modelObject != null && modelObject != null) {
								if (actionType != CardUnitType.Air) {
									if (AttackAction.calSoldierDistance (this, target) > attackAround) {
										moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
										controller.Move (new Vector3 (moveP.x, 0, moveP.y) * speed);
									}
								} else {
									if (Math.Abs (Vector3.Distance (modelObject.transform.localPosition, target.modelObject.transform.localPosition)) > attackAround) {
										moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
										controller.Move (new Vector3 (moveP.x, 0, moveP.y) * speed);
									}
								}

							}
							// The reached waypoint is removed even when the soldier stepped toward
							// the target instead; an empty list ends the order so the next call
							// requests a new path.
							m_movingPath.RemoveAt (0);
							if (m_movingPath.Count == 0) {
								m_isFinishLastMoveOrder = true;
								m_movingTime = 0.0f;
							}
						} else {
							moveP = (m_movingPath [0] - modelObject.transform.localPosition).normalized;
							controller.Move (new Vector3 (moveP.x, 0, moveP.y) * speed);
							// 战士的朝向朝着移动方向
							Quaternion oldTransformRotation = Quaternion.LookRotation (new Vector3 (moveP.x, 0, moveP.y));
							spriteAnimator.transform.parent.rotation = oldTransformRotation;
							spriteAnimator.transform.parent.Rotate (new Vector3 (90, 0, 180));
							// After one second on an order the remaining waypoints are abandoned
							// and a new search is allowed; m_movingPath is left as is because
							// OnPathComplete clears it before refilling.
							if (m_movingTime >= 1.0f) {
								m_isFinishLastMoveOrder = true;
								m_movingTime = 0.0f;
								controller.Move (new Vector3 (0, 0, 0));
								if (target != null && target.modelObject != null && modelObject != null) {
									if (AttackAction.calSoldierDistance (this, target) > attackAround) {
										moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
										controller.Move (new Vector3 (moveP.x, 0, moveP.y) * speed);
									}
								}
							}
						}
					} else {
						// 如果上一次移动已经完成 则进行下一次的寻路
						// 如果在寻路的时候正在搜索 那么不发起新的寻路
						if (target != null && target.modelObject != null && !m_isSearchingPath) {
							// The flag is raised before StartPath so no second request starts
							// while one is pending; OnPathComplete lowers it. The soldier also
							// steps toward the target this frame when beyond attackAround, and
							// both ends are converted with getMapPos before reaching the seeker.
							m_isSearchingPath = true;
							if (target != null && target.modelObject != null && modelObject != null) {
								if (AttackAction.calSoldierDistance (this, target) > attackAround)
								{ 
									moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
									controller.Move (new Vector3 (moveP.x, 0, moveP.y) * speed);
								}
							}
							//系统的寻路发起寻路请求
							seeker.StartPath (
								mmlo.mapManager.getMapPos (modelObject.transform.localPosition),
								mmlo.mapManager.getMapPos (target.modelObject.transform.localPosition),
								this.OnPathComplete);
						}
					}
				}
			} 
			else {
				// While the game is not running the controller gets a zero move.
				controller.Move (new Vector3 (0, 0, 0));
			}
		}
        // currentPos is refreshed on every call, whichever branch ran.
        currentPos = modelObject.transform.localPosition;
    }

    /// <summary>
    /// 路径搜索完毕的回调接口（利用A*中设置的回调任务）
    /// </summary>
    /// <param name="p"></param>
    public void OnPathComplete(Pathfinding.Path p)
    {
        // 首先清空所有的防御搜索路径
        m_movingPath.Clear();
        // bIsInit turns true at the first node more than two tiles from the soldier; nodes before
        // it are skipped and later nodes are kept.
        bool bIsInit = false;
        for (int i = 0; i < p.path.Count; i++)
        {
            int nodeKey = p.path[i].NodeIndex;
            Vector2 point = mmlo.mapManager.indexToTileSize(nodeKey);
            // Converts a node index to a local position at the centre of its tile. Example:
            // tileSize 10, mapSize (200, 100) and an index giving point (3, 5) yield x = -100 + 50
            // + 5 = -45 and y = -100 + 30 + 5 = -65, with z fixed at -2.
            Vector3 pos = new Vector3(-mmlo.mapManager.mapSize.x / 2 + point.y * mmlo.mapManager.tileSize + mmlo.mapManager.tileSize / 2, -mmlo.mapManager.mapSize.y + point.x * mmlo.mapManager.tileSize + mmlo.mapManager.tileSize / 2, -2);
            if (bIsInit)
            {
                m_movingPath.Add(pos);
            }
            else
            {
                if (Vector3.Distance(pos, modelObject.transform.localPosition) > mmlo.mapManager.tileSize * 2)
                {
                    bIsInit = true;
                    m_movingPath.Add(pos);
                }
            }

            // At most two waypoints are stored, so each order covers a short stretch before a
            // fresh search.
            if (m_movingPath.Count == 2)
            {
                break;
            }
        }
        m_isSearchingPath = false;
        // 表明寻路已经完成了 可以开始移动
        m_isFinishLastMoveOrder = false;
        // If every node lay within two tiles of the soldier nothing was stored, so the order is
        // finished at once and normalMove will request another path.
        if (m_movingPath.Count == 0)
        {
            m_isFinishLastMoveOrder = true;
        }
    }
    /// <summary>
    /// Applies this soldier's attackNum to the current target through its beAttack; a missing
    /// target or model means no damage.
    /// </summary>
    public override void cleanHarm()
    {
        if (target != null && target.modelObject != null)
        {
            target.beAttack(this, attackNum);
        }

    }

    /// <summary>
    /// When an attack is allowed, a ground attacker first checks line of sight, and a hump_obstacle
    /// in front of a ground target drops the target and ends the call. Otherwise the sprite faces
    /// the target, the animators switch to the attack state and attackTimeTemp restarts from zero.
    /// </summary>
    public override void checkAttack()
    {
        if (target != null && target.modelObject != null)
        {
            if (canAttack)
            {
                RaycastHit hit;

                if (actionType != CardUnitType.Air)
                {


                    Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;
                    var distance = Mathf.Abs(Vector3.Distance(target.modelObject.transform.position, modelObject.transform.position));
                    if (Physics.Raycast(modelObject.transform.position, dir, out hit, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                    {
                        GameObject go = hit.collider.gameObject;

                        // An air target stays targetable behind a hump_obstacle, as does any
                        // target of an air attacker, for which no ray is cast.
                        if (go.tag == "hump_obstacle" && target.actionType != CardUnitType.Air)
                        {
                            target = null;
                            return;
                        }
                    }

                }

                if (spriteAnimator != null)
                {
                    targetPos = target.modelObject.transform.localPosition;
                    Vector3 targetSelfPosOld = target.modelObject.transform.position;
                    spriteAnimator.transform.parent.LookAt(targetSelfPosOld);
                    spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));

                    spriteAnimator.SetBool("aidl", false);
                    spriteAnimator.SetBool("move", false);
                    spriteAnimator.SetBool("attack", true);
                    currentStatus = 1;

                    // The effect is chosen by the runtime type name of this soldier, so each
                    // subclass passes its own name.
                    AudioManager.defaultManager.PlayEffect(base.GetType().ToString());
                    

                    attackTimeTemp = 0.0f;
                }
                if (shadowAnimator != null)
                {
                    shadowAnimator.SetBool("aidl", false);
                    shadowAnimator.SetBool("move", false);
                    shadowAnimator.SetBool("attack", true);

                }


            }

        }
        else
        {
            // With no live target, both flags are set so the next cycle may attack and pick a new
            // target.
            canAttack = true;
            changeTarget = true;
        }

    }
    /// <summary>
    /// The shield absorbs damage first and only the excess reaches health. Example: shield 30 and
    /// attackNum 50 take 20 from health and leave the shield at -20, clamped to 0; shield 30 and
    /// attackNum 10 leave health unchanged and the shield at 20.
    /// </summary>
    public override void beAttack(Element element, float attackNum)
    {
		if (shieldNum > 0) {
			if (attackNum > shieldNum) {
				health -= attackNum - shieldNum;
			}
			shieldNum = shieldNum - attackNum;
			if (shieldNum < 0) {
				shieldNum = 0;
			}

		} else {
			health -= attackNum;
		}
		// Copies the new values to elementScript so changeBlood redraws the bar from them.
		elementScript.shieldNum = shieldNum;
        elementScript.health = health;
        //根据剩余生命力改变血条  
        elementScript.changeBlood();
        // Health of exactly zero also counts as death; currentTarget's targetNum is lowered by one
        // before destorySoldier runs.
        if (health <= 0)
        {
            if (currentTarget != null)
            {
                currentTarget.targetNum--;
            }
            destorySoldier();

        }

    }
}
