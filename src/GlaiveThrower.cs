/*
 * Defines a ranged soldier. Its checkAttack turns rotateJudgeTs and the sprite toward a target
 * that is not hidden behind a hump obstacle and starts the attack animation, and cleanHarm hits
 * along the line from this unit to the target. shootBullet spawns a bullet object and hands it the
 * aim point and the shooter's position. When the target or its model is gone, checkAttack
 * re-enables attacking and raises changeTarget.
 */
using UnityEngine;


/// <summary>
/// 单位:飞刃枪兵
/// </summary>
public class GlaiveThrower : SoldierBase
{
    private int currentThornNum = 0;    //飞出的目前数量
    private Vector3 thornTargetPos;
    public int thornNum = 20;

    public GlaiveThrower()
    {
        bloodLength = 35;    //设置单位血量
    }

    /// <summary>
    /// 执行伤害
    /// </summary>
    public override void cleanHarm()
    {
        if (target.modelObject != null)
        {
            // This hits along the segment from this unit's world position to the target's. Only
            // target.modelObject is checked, so target itself must already be set.
            AttackAction.lineAttack(this, modelObject.transform.position, target.modelObject.transform.position);
        }
    }


    /// <summary>
    /// 检查攻击 并发送协议
    /// </summary>
    public override void checkAttack()
    {
        // A missing target or model is handled.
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
                    // Only the obstacle layer is tested, over the distance rounded down to whole
                    // units.
                    if (Physics.Raycast(modelObject.transform.position, dir, out rayInfo, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                    {
                        GameObject hitGameObj = rayInfo.collider.gameObject;
                        if (hitGameObj.tag == "hump_obstacle" && target.actionType != CardUnitType.Air)
                        {
                            target = null;
                            return;
                        }
                    }
                }
                // rotateJudgeTs is aimed before the animator check, so it faces the target even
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
            // With the target or its model missing, attacking is allowed again and changeTarget is
            // raised.
            Debug.Log("canAttack");
            canAttack = true;
            changeTarget = true;
        }
    }

    /// <summary>
    /// 射子弹 特定的方法
    /// </summary>
    public override void shootBullet(Vector3 pos)
    {
        //创建模型对象
        GameObject bulletGo = Manager.getInstance().delegateInstantiate(this.bulletGo, modelObject.transform.position, modelObject.transform.rotation);
        // The local bulletGo is the spawned copy of the this.bulletGo prefab. The bullet script
        // sits on its child named Sprite.
        BulletGlaiveThrower bullet = bulletGo.transform.FindChild("Sprite").gameObject.GetComponent<BulletGlaiveThrower>();
        bullet.pos = pos;
        bullet.selfSoldierPos = modelObject.transform.position;
        // pos and selfSoldierPos are assigned before shoot is set to true.
        bullet.shoot = true;
    }
}
