/*
 * Defines a support unit with no attack state. It targets friendly units, and its cleanHarm gives
 * a bloodthirsty buff to friendly units inside its sector. findTarget scans the player's
 * friendTypeList for the nearest unit within hatRange that is neither a Tower nor a Gurdian. If
 * there is none, it falls back to the nearest other unit, a Gurdian included, and finally to
 * itself. findTarget also stores that list in targetTypeList, which cleanHarm loops over, so
 * findTarget has to run before cleanHarm. checkAttack only plays the attack animation and sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单位:大王 Darkshadow_Gurdian
/// </summary>
public class Gurdian : SoldierBase
{
    /// <summary>
    /// This is the nearest unit in range that is neither this one nor a Tower, with Gurdians
    /// included, and it serves as the fallback target.
    /// </summary>
    Element preTarger;
    float preMinDis;
    /// <summary>
    /// This class's own field: findTarget fills it with the friendly team list, and cleanHarm reads
    /// it.
    /// </summary>
    List<TeamType> targetTypeList;
    public Gurdian()
    {
        isNoAttack = true;      //是否不需要进行攻击 (特性单位没有攻击状态)
        bloodLength = 55;    //设置单位血量
    }

    /// <summary>
    /// 寻找目标(主塔)
    /// </summary>
    public override void findTarget()
    {
        target = null;      //初始化目标
        float minDis = 0;   //目标距离
        // Both best distances start at 1280, so a unit 1280 or more away is never picked even if
        // hatRange is larger.
        float dis = 1280;
        preMinDis = 1280;   //初始化距离
        preTarger = null;
        Player playerP = Manager.getInstance().playerManager.getPlayer(playerId);
        targetTypeList = playerP.friendTypeList;
        foreach (TeamType targetType in targetTypeList)
        {
            //寻找目标士兵
            if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(targetType))
            {
                foreach (Element element in Manager.getInstance().gameManager.soldierManager.soldierDic[targetType])
                {
                    minDis = Mathf.Abs(Vector3.Distance(element.modelObject.transform.position, modelObject.transform.position));
                    // This is an exact runtime type-name match, so only the Tower class itself is
                    // left out, not types derived from it.
                    if (element != this && !element.GetType().ToString().Equals("Tower"))
                    {
                        if (minDis < hatRange && minDis < preMinDis && element != this)
                        {
                            preTarger = element;
                            preMinDis = minDis;
                        }

                        // Example with hatRange 300: a Gurdian at 50 and a soldier at 120 make the
                        // Gurdian preTarger and the soldier target.
                        if (minDis < hatRange && minDis < dis && !element.GetType().ToString().Equals("Gurdian"))
                        {
                            dis = minDis;
                            target = element;
                        }
                    }
                }
                // movePos is recomputed after each team's pass from the target found so far, 32
                // units along x from it.
                if (target != null && target.modelObject != null)
                {
                    if (Vector3.Distance(movePos, modelObject.transform.position) < 0)
                    {
                        movePos = target.modelObject.transform.position + new Vector3(32, 0, 0);
                    }
                    else
                    {
                        movePos = target.modelObject.transform.position + new Vector3(-32, 0, 0);
                    }
                }
            }
        }
        // With only a Gurdian in range, that Gurdian becomes the target. With nothing in range,
        // the unit targets itself.
        if (target == null)
        {
            // preTarger is cleared at the start of each search, so only a unit found in this
            // search can be used here.
            if (preTarger != null)
            {
                target = preTarger;
            }
            else
            {
                target = this;
            }
        }

        if (currentTarget != null)
        {
            // The old target's targetNum is decremented before it is replaced, and this method
            // does not increment it on the new target.
            currentTarget.targetNum--;      //目标身上瞄准数量-1
        }
        currentTarget = target;
        if (target != null && target.modelObject != null)
        {
            if (target == this)
            {
                // When targeting itself, it aims 100 units along +x from its own local position.
                targetPos = target.modelObject.transform.localPosition + new Vector3(100, 0, 0);     //设置目标位置
            }
            else
            {
                targetPos = target.modelObject.transform.localPosition;     //设置目标位置
            }            
        }
    }

    /// <summary>
    /// 执行伤害
    /// </summary>
    public override void cleanHarm()
    {
        //士兵伤害
        if (target != null && target.modelObject != null)
        {
            for (int i = 0; i < targetTypeList.Count; i++)
            {
                //士兵伤害
                if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(targetTypeList[i]))
                {
                    for (int j = Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]].Count - 1; j >= 0; j--)
                    {
                        // Self and Towers are excluded, so other Gurdians in the sector are
                        // buffed.
                        if (Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j] != this)
                        {
                            if (AttackAction.IsInSector(rotateJudgeTs, Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].modelObject.transform, aoeAround, attackAngle, Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].radius, radius))
                            {
                                //判断类型
                                if (!Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].GetType().ToString().Equals("Tower"))
                                {
                                    // Each hit adds another BuffComponent, so a unit caught by two
                                    // calls carries two buffs.
                                    Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].currentBuffStatus = 3;     //设置当前动作状态为buff状态                                                                                                                                                                                               
                                    BuffComponent buff = Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].modelObject.AddComponent<BuffComponent>();
                                    buff.buffName = "bloodthirsty";
                                    // extValue must hold at least three numeric strings: two buff
                                    // parameters and the duration. float.Parse throws on text that
                                    // is not a number.
                                    buff.buffParm1 = float.Parse(extValue[0]);
                                    buff.buffParm2 = float.Parse(extValue[1]);
                                    buff.duration = float.Parse(extValue[2]);
                                    buff.buffType = BuffType.Bloodthirsty;
                                    buff.magicNum = 0;
                                    buff.startBuff();
                                }                                
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 检查攻击
    /// </summary>
    public override void checkAttack()
    {
        // There is no obstacle test or facing here, and while canAttack is false nothing happens.
        if (target != null && target.modelObject != null)
        {
            if (canAttack && spriteAnimator != null)
            {
                spriteAnimator.SetBool("attack", true);
                spriteAnimator.SetBool("aidl", false);
                spriteAnimator.SetBool("move", false);
                currentStatus = 1;      //设置动作状态 攻击 = 1
                AudioManager.defaultManager.PlayEffect(GetType().ToString());       //攻击音效
                attackTimeTemp = 0;
            }
        }
        else
        {
            // With the target or its model missing, attacking is re-enabled and changeTarget is
            // raised.
            canAttack = true;
            changeTarget = true;
        }
    }
}
