/*
 * Defines a ranged soldier whose checkAttack drops a target hidden behind a hump obstacle. For a
 * valid target it turns rotateJudgeTs and the sprite toward it and starts the attack animation and
 * sound. When the target or its model is gone, it re-enables attacking and raises changeTarget.
 */
using UnityEngine;


/// <summary>
/// 单位:皇家特攻队
/// </summary>
public class ImperialCommandos : SoldierBase
{
    private int currentThornNum = 0;    //飞出的目前数量
    private Vector3 thornTargetPos;
    public int thornNum = 20;

    public ImperialCommandos()
    {
        bloodLength = 25;    //设置单位血量
    }

    /// <summary>
    /// 检查攻击 并发送协议
    /// </summary>
    public override void checkAttack()
    {
        // A missing target or model is handled by asking for a new target.
        if (target != null && target.modelObject != null)
        {
            if (canAttack)
            {
                if (actionType != CardUnitType.Air)
                {
                    //隔障碍目标
                    RaycastHit rayInfo;
                    Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;//得到目标方向
                    float distance = Mathf.Abs(Vector3.Distance(target.modelObject.transform.position, modelObject.transform.position));     //计算距离
                    // The ray is cast only against the obstacle layer, over the distance rounded
                    // down to whole units, so 20.9 casts 20.
                    if (Physics.Raycast(modelObject.transform.position, dir, out rayInfo, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                    {
                        GameObject hitGameObj = rayInfo.collider.gameObject;
                        // Only a hump with a ground target blocks. Clearing target and returning
                        // leaves this call without an attack.
                        if (hitGameObj.tag == "hump_obstacle" && target.actionType != CardUnitType.Air)
                        {
                            target = null;
                            return;
                        }
                    }
                }

                // rotateJudgeTs is turned before the animator check, so it faces the target even
                // when spriteAnimator is null.
                rotateJudgeTs.LookAt(target.modelObject.transform);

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
            // Attacking is allowed again and changeTarget is raised.
            Debug.Log("canAttack");
            canAttack = true;
            changeTarget = true;
        }
    }
}
