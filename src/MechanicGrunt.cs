/*
 * Defines a soldier whose checkAttack runs only when target, model and canAttack are all set. A
 * non-air attacker drops a target hidden behind a hump obstacle. Otherwise the unit faces the
 * target, starts the attack animation and sound, and reports the hit animation from its elementId
 * to the target's through JalnoBexManager.
 */
using UnityEngine;


/// <summary>
/// 单位:机械牛头怪
/// </summary>
public class MechanicGrunt : SoldierBase
{
    public MechanicGrunt()
    {
        bloodLength = 25;    //设置单位血量
    }
    /// <summary>
    /// 检查攻击 并发送协议
    /// </summary>
    public override void checkAttack()
    {
        if (target != null && target.modelObject != null && canAttack)
        {
            //隔障碍目标
            if (actionType != CardUnitType.Air)
            {
                RaycastHit rayInfo;
                Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;//得到目标方向
                float distance = Mathf.Abs(Vector3.Distance(target.modelObject.transform.position, modelObject.transform.position));     //计算距离
                // The ray is cast only against the obstacle layer, and the int cast rounds the
                // length down, so 9.8 casts 9.
                if (Physics.Raycast(modelObject.transform.position, dir, out rayInfo, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                {
                    GameObject hitGameObj = rayInfo.collider.gameObject;
                    // A hump blocks only a ground target. Returning here also skips the
                    // hit-animation report below.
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
            // This sits outside the sprite check, so the hit animation is reported even when
            // spriteAnimator is null.
            JalnoBexManager.defaultManager.beAttackAnima(elementId, target.elementId);
        }
    }
}
