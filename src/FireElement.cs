/*
 * Defines a soldier that, once it may attack, drops a target hidden behind a hump obstacle, faces
 * the target and starts one of two attack animations picked at random. One pick drives both the
 * sprite and the shadow animators, so both show the same attack.
 */
using System;
using UnityEngine;


/// <summary>
/// 单位:追火元素
/// </summary>
public class FireElement : SoldierBase
{   
    public FireElement()
    {
        bloodLength = 35;    //设置单位血量
    }

    /// <summary>
    /// 检查攻击 并发送协议
    /// </summary>
    public override void checkAttack()
    {
        if (target != null && target.modelObject != null && canAttack && canAttack)
        {
            //隔障碍目标
            if (actionType != CardUnitType.Air)
            {
                RaycastHit rayInfo;
                Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;//得到目标方向
                float distance = Mathf.Abs(Vector3.Distance(target.modelObject.transform.position, modelObject.transform.position));     //计算距离
                // The ray is cast only against the obstacle layer, and the int cast shortens it to
                // whole units, so 12.6 casts 12.
                if (Physics.Raycast(modelObject.transform.position, dir, out rayInfo, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                {
                    GameObject hitGameObj = rayInfo.collider.gameObject;
                    // A hump blocks only a ground target. Clearing target and returning skips this
                    // attack.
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
                // The integer Range excludes its maximum, so this is 0 or 1 with equal odds: 0
                // sets "attack" and 1 sets "attack2".
                int randomNum = UnityEngine.Random.Range(0, 2);
                if (randomNum < 1)
                {
                    spriteAnimator.SetBool("attack", true);
                }
                else
                {
                    spriteAnimator.SetBool("attack2", true);
                }
                
                spriteAnimator.SetBool("aidl", false);
                spriteAnimator.SetBool("move", false);

                // The shadow is updated only inside the sprite branch, so a unit without a sprite
                // animator changes neither animator.
                if (shadowAnimator != null)
                {
                    if (randomNum < 1)
                    {
                        shadowAnimator.SetBool("attack", true);
                    }
                    else
                    {
                        shadowAnimator.SetBool("attack2", true);
                    }

                    shadowAnimator.SetBool("aidl", false);
                    shadowAnimator.SetBool("move", false);
                }
                currentStatus = 1;      //设置动作状态 攻击 = 1
                AudioManager.defaultManager.PlayEffect(GetType().ToString());       //攻击音效
                attackTimeTemp = 0;
            }
        }
    }
}
