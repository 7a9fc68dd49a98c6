/*
 * Defines a soldier with an area attack. checkAttack drops a target hidden behind a hump obstacle,
 * faces a valid target, starts the attack animation and reports the hit animation. cleanHarm then
 * damages each unit of every team in targetTypeList inside the sector around rotateJudgeTs, plus
 * targetHome if it is inside. The constructor sets nothing, so its values are the SoldierBase
 * defaults.
 */
using UnityEngine;

/// <summary>
/// 单位:Overlord
/// </summary>
public class Overlord : SoldierBase
{
    public Overlord()
    {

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
                    // Walking backward keeps the indices still to be visited valid if a unit is
                    // removed from the list while it is being hit.
                    for (int j = Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]].Count - 1; j >= 0; j--)
                    {
                        // Every unit in the sector is hit whatever its action type, since there is
                        // no type filter here.
                        if (AttackAction.IsInSector(rotateJudgeTs, Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].modelObject.transform, aoeAround, attackAngle, Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].radius, radius))
                        {
                            Manager.getInstance().gameManager.soldierManager.soldierDic[targetTypeList[i]][j].beAttack(this, attackNum);
                        }
                    }
                }
                //基地伤害
                if (Manager.getInstance().gameManager.homeManager.homeDic.ContainsKey(targetTypeList[i]))
                {
                    // The home needs only the sector test here, with no extra reach test. The team
                    // key gates the check, but the home that is hit is always targetHome.
                    if (AttackAction.IsInSector(rotateJudgeTs, targetHome.modelObject.transform, aoeAround, attackAngle, targetHome.radius, radius))
                    {
                        targetHome.beAttack(this, attackNum);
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
            if (actionType != CardUnitType.Air)
            {
                //隔障碍目标
                RaycastHit rayInfo;
                Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;//得到目标方向
                float distance = Mathf.Abs(Vector3.Distance(target.modelObject.transform.position, modelObject.transform.position));     //计算距离
                // The ray is cast only against the obstacle layer, over the distance rounded down
                // to whole units.
                if (Physics.Raycast(modelObject.transform.position, dir, out rayInfo, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                {
                    GameObject hitGameObj = rayInfo.collider.gameObject;
                    // Only a hump with a ground target blocks. Returning here skips the animation
                    // and the hit report.
                    if (hitGameObj.tag == "hump_obstacle" && target.actionType != CardUnitType.Air)
                    {
                        target = null;
                        return;
                    }
                }
            }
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
            // This sits outside the sprite check, so it runs whenever the attack branch is taken.
            JalnoBexManager.defaultManager.beAttackAnima(elementId, target.elementId);
        }
    }
}
