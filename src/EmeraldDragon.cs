/*
 * Defines a soldier that starts its attack in checkAttack and deals the damage later in cleanHarm
 * as an area hit over a sector. checkAttack drops a target hidden behind a hump obstacle, turns
 * the sprite toward a valid target and switches the animators to attack. cleanHarm then hits each
 * unit of every team in targetTypeList that lies in the sector around rotateJudgeTs, plus
 * targetHome if it is also within reach. Both methods act only while target and its modelObject
 * are set.
 */
using UnityEngine;

/// <summary>
/// 单位:死亡射线(EmeraldDragon)
/// </summary>
public class EmeraldDragon : SoldierBase
{
    public EmeraldDragon()
    {
        bloodLength = 60;    //设置单位血量
    }

    /// <summary>
    /// 执行伤害
    /// </summary>
    public override void cleanHarm()
    {
        if (target != null && target.modelObject != null)
        {
            for (int i = 0; i < targetTypeList.Count; i++)
            {
                //士兵伤害
                if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(targetTypeList[i]))
                {
                    // Walking each list backward keeps the indices still to be visited valid if a
                    // unit is removed from the list while it is being hit.
                    for (int j = Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]].Count - 1; j >= 0; j--)
                    {
                        if (AttackAction.IsInSector(rotateJudgeTs, Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].modelObject.transform, aoeAround, attackAngle, Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].radius, radius))
                        {
                            //判断类型
                            if (Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].actionType == attackType || attackType == CardUnitType.Hyb || Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].actionType == CardUnitType.Tower)
                            {
                                Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].beAttack(this, attackNum);
                            }
                        }
                    }
                }
                //基地伤害
                if (Manager.getInstance().gameManager.homeManager.homeDic.ContainsKey(targetTypeList[i]))
                {
                    // The team key only gates this check. The home that is tested and hit is
                    // always targetHome, whichever team the loop is on.
                    if (AttackAction.IsInSector(rotateJudgeTs, targetHome.modelObject.transform, aoeAround, attackAngle, targetHome.radius, radius))
                    {
                        // This is an edge-to-edge reach test that uses half of each Sprite child's
                        // renderer width. With centres 100 apart, an own width of 40 and a home
                        // width of 60, 100 - 20 = 80 must be at most attackAround + 30, so an
                        // attackAround of 50 hits.
                        if (Mathf.Abs(Vector3.Distance(modelObject.transform.position, targetHome.modelObject.transform.position) - modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2) <= attackAround + targetHome.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2)
                        {
                            targetHome.beAttack(this, attackNum);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 检查攻击 并发送协议
    /// </summary>
    public override void checkAttack()
    {
        if (target != null && target.modelObject != null && canAttack)
        {            
            // The obstacle test and the facing sit inside this check, so without a sprite animator
            // they are skipped and only the shadow and the hit-animation report below run.
            if (spriteAnimator != null)
            {    
                if (actionType != CardUnitType.Air)
                {
                    //隔障碍目标
                    RaycastHit rayInfo;
                    Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;//得到目标方向
                    float distance = Mathf.Abs(Vector3.Distance(target.modelObject.transform.position, modelObject.transform.position));     //计算距离
                    // The mask limits the ray to the obstacle layer. The int cast rounds the ray
                    // length down, so 57.9 casts 57, and Physics.Raycast reports only the nearest
                    // hit.
                    if (Physics.Raycast(modelObject.transform.position, dir, out rayInfo, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                    {
                        GameObject hitGameObj = rayInfo.collider.gameObject;
                        // Only a hump obstacle blocks, and only for a target on the ground.
                        // Clearing target and returning cancels this attack.
                        if (hitGameObj.tag == "hump_obstacle" && target.actionType != CardUnitType.Air)
                        {
                            target = null;
                            return;
                        }
                    }
                }

                targetPos = target.modelObject.transform.localPosition;     //设置目标位置
                Vector3 tempTarget = target.modelObject.transform.position;
                // LookAt points the parent at the target, and the fixed 90/0/180 rotation then
                // turns it into the sprite's facing. Every turn in these units uses this same
                // pair.
                spriteAnimator.transform.parent.LookAt(tempTarget);
                spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
                spriteAnimator.SetBool("attack", true);
                spriteAnimator.SetBool("aidl", false);
                spriteAnimator.SetBool("move", false);
                currentStatus = 1;      //设置动作状态 攻击 = 1
                AudioManager.defaultManager.PlayEffect(GetType().ToString());       //攻击音效
                attackTimeTemp = 0;
            }

            if (shadowAnimator != null)
            {
                shadowAnimator.SetBool("attack", true);
                shadowAnimator.SetBool("aidl", false);
                shadowAnimator.SetBool("move", false);
            }
            // This runs whenever the attack branch is taken, even when spriteAnimator is null.
            JalnoBexManager.defaultManager.beAttackAnima(elementId, target.elementId);
        }
    }
}
