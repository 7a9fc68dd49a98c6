/*
 * Receives keyframe callbacks from a unit's animation and turns them into game effects. These
 * include ending an attack or hit animation by resetting animator flags and the unit's
 * currentStatus, marking construction done, destroying the unit on self-destruct, and launching
 * projectiles. Start resolves the Element from the parent object's ElementScript, so every
 * callback assumes that parent exists and has already set self. The three shoot methods share one
 * flow: check range, or skip the check on non-master clients; convert targetPos from MapBG local
 * space into world space; then spawn a pooled bullet and optional effects at rotateJudgeTs.
 */
using UnityEngine;
using PathologicalGames;

public class AnimEventScript : MonoBehaviour
{
    //处理英雄和小兵动画关键帧

    public Element element;
    private Animator animator;

    /// <summary>
    /// Read from this same GameObject in Start, so it refers to the same Animator as animator.
    /// </summary>
    private Animator beattackAnimator;


    void Start()
    {
        ElementScript elementScript = null;
        if (transform.parent != null)
        {
            elementScript = transform.parent.GetComponent<ElementScript>();
        }
        if (elementScript != null)
        {
            element = elementScript.self;
        }
        animator = GetComponent<Animator>();

        beattackAnimator = transform.gameObject.GetComponent<Animator>();
    }


    void destory() {
        

    }
    //人类攻击
    public void attackFinish()
	{
        
        // Runs when an attack animation ends: the unit goes back to idle with attack and move
        // flags cleared, and currentStatus 2 is written. The whole body is skipped when Start
        // found no Animator.
        if (beattackAnimator != null)
        {
            beattackAnimator.SetBool("aidl", true);
            beattackAnimator.SetBool("attack", false);
            // attack2 is cleared only on animators with exactly five parameters; setting a
            // parameter an animator lacks makes Unity log a warning.
            if (beattackAnimator.parameterCount == 5)
            {
             		beattackAnimator.SetBool("attack2", false);
            }
            beattackAnimator.SetBool("move", false);

            element.currentStatus = 2f;


			// Units without a bullet call cleanHarm here at the end of the swing, while bullet
			// units spawn their projectile in the shoot methods.
			if (!element.elementScript.hasBullet)
            {
			    element.cleanHarm();
            }
        }
    }
	
	//自爆
	public void destructAnima(){

        // Self-destruct keyframe: removal of the unit is handed to the Element.
        element.destorySoldier();
	}
	
	//受击
    public void beattackFinish()
    {
        // Unlike attackFinish there is no null check here, so an Animator must have been found in
        // Start.
        beattackAnimator.SetBool("aidl", true);
        beattackAnimator.SetBool("beattack", false);
        element.currentStatus = 0f;
    }

    //建造动画
    public void setUpFinish() {
        // SetUpStatus.Enter reads this value to move the unit on to AttackStatus.
        element.setUpstatus = Element.SetUpStatus.SetUpFinish;
    }

    //射出弹道
    public virtual void shootBullet() {

        // Fires only if the target is within attackAround by calSoldierDistance (edge to edge). On
        // clients that are not the Photon master the range check is bypassed and the shot always
        // plays. calSoldierDistance returns 9999 when either side or its model is missing, which
        // fails the check on the master.
        if (AttackAction.calSoldierDistance(element, element.target) <= element.attackAround || !PhotonNetwork.isMasterClient)//NETWORK
        {
            //特效效果
            Transform calStageRootTransform = Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG");
            // targetPos is in MapBG's local space; TransformPoint gives the world position used by
            // the bullet and the hit effect.
            Vector3 realPos = calStageRootTransform.TransformPoint(element.targetPos);
            //弹道射击
            if (element.elementScript.hasBullet)
            {
                // The bullet comes from the Bullet pool at the muzzle transform rotateJudgeTs; its
                // Sprite child carries both the renderer and the Bullet script.
                GameObject effectGo = PoolManager.Pools["Bullet"].Spawn(element.bulletGo.transform, element.rotateJudgeTs.position, element.rotateJudgeTs.rotation).gameObject;
                ((SpriteRenderer)effectGo.transform.FindChild("Sprite").GetComponent<SpriteRenderer>()).sortingOrder = 2;//用名字找
                Bullet bullet = effectGo.transform.FindChild("Sprite").GetComponent<Bullet>();
                bullet.element = element;
                bullet.attackAroung = element.attackAround;
                bullet.selfSoldierPos = element.modelObject.transform.position;
                bullet.pos = realPos;
                bullet.shoot = true;
            }
            //受击效果
            if (element.elementScript.isinfightingBeAttackEffect)
            {
                // The hit effect is instantiated at the target through Manager rather than taken
                // from the pool.
                GameObject beAttackEffectObj = Manager.getInstance().delegateInstantiate(element.beAttackEffect, realPos, element.rotateJudgeTs.rotation);
            }

			 // 攻击特效
			        if (element.elementScript.hasattackEffect)
			        {
            // The muzzle effect is spawned from the same pool at the shooter's position.
            GameObject effectGo = PoolManager.Pools["Bullet"].Spawn(element.attackEffect.transform, element.rotateJudgeTs.position, element.rotateJudgeTs.rotation).gameObject;
           }
        }
    }

    //射出弹道
    public  void shootBulletConvolution()
    {

       
            // Same range rule and spawn flow as shootBullet, but with a BulletGlaiveThrower and no
            // hit effect.
            if (AttackAction.calSoldierDistance(element, element.target) <= element.attackAround || !PhotonNetwork.isMasterClient)//NETWORK
            {
                //特效效果
                Transform calStageRootTransform = Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG");
                Vector3 realPos = calStageRootTransform.TransformPoint(element.targetPos);
                //弹道射击
                if (element.elementScript.hasBullet)
                {
                    GameObject effectGo = PoolManager.Pools["Bullet"].Spawn(element.bulletGo.transform, element.rotateJudgeTs.position, element.rotateJudgeTs.rotation).gameObject;
                    ((SpriteRenderer)effectGo.transform.FindChild("Sprite").GetComponent<SpriteRenderer>()).sortingOrder = 2;//用名字找
                    BulletGlaiveThrower bullet = effectGo.transform.FindChild("Sprite").GetComponent<BulletGlaiveThrower>();
                    bullet.element = element;
                    bullet.attackAroung = element.attackAround;
                    // The aim point is pushed past the target by attackAround along the
                    // shooter-to-target line: a shooter at (0,0,0), a target at (100,0,0) and
                    // attackAround 50 give pos (150,0,0).
                    bullet.pos = new Vector3(realPos.x, realPos.y, realPos.z) + element.attackAround * (realPos - element.rotateJudgeTs.transform.position).normalized;
                    bullet.selfSoldierPos = element.modelObject.transform.position;
                    bullet.shoot = true;
                }
                //攻击特效
                if (element.elementScript.hasattackEffect)
                {
                    GameObject effectGo = PoolManager.Pools["Bullet"].Spawn(element.attackEffect.transform, element.rotateJudgeTs.position, element.rotateJudgeTs.rotation).gameObject;
                }

            }
            

    }

    //射出弹道
    public void shootBulletLine()
    {
        // Same flow as shootBulletConvolution with a BulletCypyLord; the aim point is likewise
        // extended attackAround beyond the target.
        if (AttackAction.calSoldierDistance(element, element.target) <= element.attackAround || !PhotonNetwork.isMasterClient)//NETWORK
        {
            //特效效果
            Transform calStageRootTransform = Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG");
            Vector3 realPos = calStageRootTransform.TransformPoint(element.targetPos);
            //弹道射击
            if (element.elementScript.hasBullet)
            {
                GameObject effectGo  = PoolManager.Pools["Bullet"].Spawn(element.bulletGo.transform, element.rotateJudgeTs.position, element.rotateJudgeTs.rotation).gameObject;
                ((SpriteRenderer)effectGo.transform.FindChild("Sprite").GetComponent<SpriteRenderer>()).sortingOrder = 2;//用名字找
                BulletCypyLord bullet = effectGo.transform.FindChild("Sprite").GetComponent<BulletCypyLord>();
                bullet.element = element;
                bullet.attackAroung = element.attackAround;
                bullet.pos = new Vector3(realPos.x, realPos.y, realPos.z) + element.attackAround*(realPos - element.rotateJudgeTs.transform.position).normalized;
                bullet.selfSoldierPos = element.modelObject.transform.position;
                bullet.shoot = true;
            }
            //攻击特效
            if (element.elementScript.hasattackEffect)
            {
                GameObject effectGo = PoolManager.Pools["Bullet"].Spawn(element.attackEffect.transform, element.rotateJudgeTs.position, element.rotateJudgeTs.rotation).gameObject;
            }

        }
        
    }
}
