/*
 * Defines a healer with no attack state that targets damaged friendly units, heals them in
 * checkAttack and moves toward them. findTarget picks the nearest damaged friendly unit within
 * hatRange, or else the nearest friend that is not a medic. checkAttack applies
 * SpecialSkill.recovery while the target is below full health. In Defence games move steers in a
 * straight line. In other game types it either steers straight or follows a path: a path request
 * fills m_movingPath through OnPathComplete, and normalMove steps toward that waypoint until it is
 * reached or two seconds pass, then asks again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单位:特攻急救车
/// </summary>
public class MedicVehicle : SoldierBase
{
    /// <summary>
    /// This is the nearest friendly unit in range that is not this one, a Tower or another
    /// MedicVehicle. It is the fallback target when nobody is hurt.
    /// </summary>
    Element preTarger;
    float preMinDis;
    public MedicVehicle()
    {
        isNoAttack = true;      //是否不需要进行攻击 (特性单位没有攻击状态)
        bloodLength = 30;    //设置单位血量
    }

    /// <summary>
    /// 寻找目标(主塔)
    /// </summary>
    public override void findTarget()
    {
        target = null;      //初始化目标
        float minDis = 0;   //目标距离
        float dis = 1280;
        // Starting distances of 1280 cap the search, so units 1280 or farther away never count.
        preMinDis = 1280;   //初始化距离
        preTarger = null;
        Player playerP = Manager.getInstance().playerManager.getPlayer(playerId);
        List<TeamType> targetTypeList = playerP.friendTypeList;
        foreach (TeamType targetType in targetTypeList)
        {
            //寻找目标士兵
            if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(targetType))
            {
                foreach (Element element in Manager.getInstance().gameManager.soldierManager.soldierDic[targetType])
                {
                    minDis = Mathf.Abs(Vector3.Distance(element.modelObject.transform.position, modelObject.transform.position));
                    if (element != this && !element.GetType().ToString().Equals("Tower"))
                    {
                        if (minDis < hatRange && minDis < preMinDis && element != this && !element.GetType().ToString().Equals("MedicVehicle"))
                        {
                            preTarger = element;
                            preMinDis = minDis;
                        }

                        // Example: a full-health unit at 80 and a unit at 150 with 40 of 100
                        // health make the second one the target. If every unit is at full health,
                        // the unit at 80 is used through preTarger.
                        if (minDis < hatRange && minDis < dis && element.health < element.healthMax)
                        {
                            dis = minDis;
                            target = element;
                        }
                    }
                }
            }
        }
        // preTarger is cleared at the start of each search, so only a unit found in this search
        // can come back here.
        if (target == null && preTarger != null)
        {
            target = preTarger;
        }

        if (currentTarget != null)
        {
            // The previous target's targetNum is decremented, and this method does not increment
            // it on the new target.
            currentTarget.targetNum--;      //目标身上瞄准数量-1
        }
        currentTarget = target;
        if (target != null && target.modelObject != null)
        {
            targetPos = target.modelObject.transform.localPosition;     //设置目标位置
            // The sprite is turned toward the chosen target as soon as it is picked.
            spriteAnimator.transform.parent.LookAt(target.modelObject.transform.position);
            spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
        }
    }

    /// <summary>
    /// 执行伤害
    /// </summary>
    public override void cleanHarm()
    {
    }
    /// <summary>
    /// This unit heals here instead of dealing damage, since its cleanHarm is empty.
    /// </summary>
    public override void checkAttack()
    {
        if (target != null && target.modelObject != null)
        {
            // Only a damaged target is healed. At full health the call does nothing and keeps the
            // target.
            if (canAttack && target.health < target.healthMax)
            {
                SpecialSkill.recovery(this, target);
                // This is called after recovery, so it sees the new health.
                target.elementScript.changeBlood();
                // The heal above happens even without a sprite animator. Only the facing and the
                // animation need it.
                if (spriteAnimator != null)
                {
                    targetPos = target.modelObject.transform.localPosition;     //设置目标位置
                    spriteAnimator.transform.parent.LookAt(target.modelObject.transform.position);
                    spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
                    spriteAnimator.SetBool("attack", true);
                    spriteAnimator.SetBool("aidl", false);
                    spriteAnimator.SetBool("move", false);
                    currentStatus = 1;      //设置动作状态 攻击 = 1
                    AudioManager.defaultManager.PlayEffect(GetType().ToString());       //攻击音效
                    attackTimeTemp = 0;
                }
            }
        }
        else
        {
            canAttack = true;
            changeTarget = true;
        }
    }

    /// <summary>
    /// 移动
    /// </summary>
    public override void move()
    {
        // Only Defence uses defenceMove. Normal, LimitCrystal, MapRandom, Wheel and any other type
        // use normalMove.
        switch (GamePlayData.GetInstance().GetSelectGameType())
        {
            case GameType.Normal:
                normalMove();
                break;
            case GameType.LimitCrystal:
                normalMove();
                break;
            case GameType.Defence:
                defenceMove();//防守对战下，单位没有自动寻路功能，所以需要重写方法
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

    /// <summary>
    /// 对战类型为防守时，单位需要自己去路点找点
    /// </summary>
    private void defenceMove()
    {
        if (target != null && target.modelObject != null && modelObject != null)
        {
            // The local x/y direction is applied on the world x and z axes with no vertical part,
            // and each call moves speed units.
            moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
            controller.Move(new Vector3(moveP.x, 0, moveP.y) * speed);
        }
        else
        {
            // With no target, the unit keeps moving along +x by speed on each call.
            controller.Move(new Vector3(1, 0, 0) * speed);
        }
        currentPos = modelObject.transform.localPosition;
    }

    private void normalMove()
    {
        if (Manager.getInstance().isLastAttack || getAIMachinel().getCurrentState().ToString().Equals("SprintStatus"))//如果处于冲刺时 或者已消灭敌方水晶
        {
            // In this mode the unit steers straight at the target and turns the sprite to match.
            // Without a target it stands still.
            if (target != null && target.modelObject != null && modelObject != null)
            {
                moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
                controller.Move(new Vector3(moveP.x, 0, moveP.y) * speed);
                Quaternion face = Quaternion.LookRotation(new Vector3(moveP.x, 0, moveP.y));
                spriteAnimator.transform.parent.rotation = face;
                spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
            }
            else
            {
                controller.Move(new Vector3(0, 0, 0));
            }
        }
        else if (mmlo.gameIsRun)
        {
            // Air units ignore paths and steer straight at the target. Without a target they do
            // not move.
            if (actionType == CardUnitType.Air) //若为飞行单位
            {
                if (target != null && target.modelObject != null && modelObject != null)
                {
                    moveP = (target.modelObject.transform.localPosition - modelObject.transform.localPosition).normalized;
                    controller.Move(new Vector3(moveP.x, 0, moveP.y) * speed);
                    Quaternion face = Quaternion.LookRotation(new Vector3(moveP.x, 0, moveP.y));
                    spriteAnimator.transform.parent.rotation = face;
                    spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
                }
            }
            else
            {//地面单位
                if (target == null || target.modelObject != null)
                {
                    controller.Move(new Vector3(0, 0, 0));
                }
                // An unfinished order means m_movingPath holds a waypoint set by OnPathComplete.
                if (!m_isFinishLastMoveOrder)
                {
                    m_movingTime += Time.deltaTime;
                    // A waypoint counts as reached within one tile. With tileSize 40, a waypoint
                    // 30 units away is removed.
                    bool ret = Vector3.Distance(m_movingPath[0], modelObject.transform.localPosition) < mmlo.mapManager.tileSize;
                    if (ret)
                    {
                        m_movingPath.RemoveAt(0);
                        if (m_movingPath.Count == 0)
                        {
                            m_isFinishLastMoveOrder = true;
                            m_movingTime = 0;
                        }
                    }
                    else
                    {
                        moveP = (m_movingPath[0] - modelObject.transform.localPosition).normalized;
                        controller.Move(new Vector3(moveP.x, 0, moveP.y) * speed);
                        Quaternion face = Quaternion.LookRotation(new Vector3(moveP.x, 0, moveP.y));
                        spriteAnimator.transform.parent.rotation = face;
                        spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
                        // After two seconds on one order, the unit drops the waypoint, so a later
                        // call requests a new path.
                        if (m_movingTime >= 2.0f)
                        {
                            m_isFinishLastMoveOrder = true;
                            m_movingTime = 0;
                            controller.Move(new Vector3(0, 0, 0));
                        }
                    }
                }
                else if (target != null && target.modelObject != null && !m_isSearchingPath)
                {
                    // The flag is set before StartPath, so no second request starts while one is
                    // pending. OnPathComplete clears it.
                    m_isSearchingPath = true;
                    seeker.StartPath(mmlo.mapManager.getMapPos(modelObject.transform.localPosition), mmlo.mapManager.getMapPos(target.modelObject.transform.localPosition), OnPathComplete);
                }
            }
        }
        else
        {
            controller.Move(new Vector3(0, 0, 0));
        }
        currentPos = modelObject.transform.localPosition;  
    }

    /// <summary>
    /// This caps the stored waypoints at one, so each path result yields only the next point that
    /// is far enough away.
    /// </summary>
    private const int PATH_POINTS_MAX_COUNT = 1;
    private bool m_isSearchingPath = false;
    public Vector3 moveP;
    private List<Vector3> m_movingPath = new List<Vector3>();
    /// <summary>
    /// This is true when there is no waypoint to follow, which lets normalMove request a path.
    /// </summary>
    bool m_isFinishLastMoveOrder = true;
    private float m_movingTime = 0;

    public void OnPathComplete(Pathfinding.Path p)
    {
        bool isFoundTheFirstNearestPaths = false;
        m_movingPath.Clear();
        for (int i = 0; i < p.path.Count; i++)
        {
            // NodeIndex becomes a tile position. Its y gives the column along x, and its x gives
            // the row along y.
            int intX = p.path[i].NodeIndex;
            Vector2 tempVec2 = mmlo.mapManager.indexToTileSize(intX);
            // This converts the tile into a local position at the tile's centre, with z fixed at
            // -2. With mapSize (1280, 720), tileSize 40 and tile x=3, y=5, x = -640 + 200 + 20 =
            // -420 and y = -720 + 120 + 20 = -580.
            Vector3 tempV3 = new Vector3(-mmlo.mapManager.mapSize.x / 2 + tempVec2.y * mmlo.mapManager.tileSize + mmlo.mapManager.tileSize / 2, -mmlo.mapManager.mapSize.y + tempVec2.x * mmlo.mapManager.tileSize + mmlo.mapManager.tileSize / 2, -2);
            
            if (isFoundTheFirstNearestPaths)
            {
                m_movingPath.Add(tempV3);
            }
            else if (Vector3.Distance(tempV3, modelObject.transform.localPosition) > mmlo.mapManager.tileSize * 2)
            {
                // Nodes within two tiles of the unit are skipped, and the first farther node
                // starts the stored path. With tileSize 40, that node must be more than 80 units
                // away.
                isFoundTheFirstNearestPaths = true;
                m_movingPath.Add(tempV3);
            }
            // With the cap at one, the loop ends at the first stored node.
            if (m_movingPath.Count == PATH_POINTS_MAX_COUNT)
            {
                break;
            }
        }
        m_isSearchingPath = false;
        m_isFinishLastMoveOrder = false;
        // If every node lay within two tiles, the order finishes at once and the next normalMove
        // call asks for a new path.
        if (m_movingPath.Count == 0)
        {
            m_isFinishLastMoveOrder = true;
        }
    }
}
