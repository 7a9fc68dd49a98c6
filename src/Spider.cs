/*
 * A SoldierBase ranged unit. When it has a live target and can attack, it checks line of sight for
 * ground units, fires a bullet at the target's position, triggers the hit animation through
 * JalnoBexManager, and then starts its own attack animation, sound and timer.
 */
using UnityEngine;

public class Spider : SoldierBase
{
		#region Direct_attack(Drake/tank)

	public Spider ()
	{
		bloodLength = 35;
	}

		#region check attack

	//判断是否有可以攻击的目标,是否可以攻击
	public override void checkAttack ()
	{
		if (target != null && target.modelObject != null && canAttack) {
			if (actionType != CardUnitType.Air) {
				RaycastHit hit;
				Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;
				float distance = Mathf.Abs (Vector3.Distance (target.modelObject.transform.position, modelObject.transform.position));
				// The ray only hits obstacle_layer colliders, and its length is truncated to an
				// int. For example, a distance of 4.9 casts only 4 units, so an obstacle very
				// close to the target can be missed.
				if (Physics.Raycast (modelObject.transform.position, dir, out hit, (int)distance, 1 << LayerMask.NameToLayer ("obstacle_layer"))) {
					//判断地表障碍物类型hump_obstacle\hole_obstacle
					GameObject _obj = hit.collider.gameObject;
					// A hump obstacle blocks only targets that are not Air. The target is then
					// cleared and no bullet is fired.
					if (_obj.tag == "hump_obstacle" && target.actionType != CardUnitType.Air) {
						target = null;
						return;
					}
				}
			}
			//创建远程攻击目标
			shootBullet (target.modelObject.transform.position);
			// The bullet and the hit animation are triggered even when spriteAnimator is null.
			JalnoBexManager.defaultManager.beAttackAnima (elementId, target.elementId);
			if (spriteAnimator != null) {
				targetPos = target.modelObject.transform.localPosition;
				spriteAnimator.transform.parent.LookAt (target.modelObject.transform.position);
				spriteAnimator.transform.parent.Rotate (new Vector3 (90, 0, 180));
				spriteAnimator.SetBool ("attack", true);
				spriteAnimator.SetBool ("aidl", false);
				spriteAnimator.SetBool ("move", false);
				currentStatus = 1;
				AudioManager.defaultManager.PlayEffect (this.GetType ().ToString ());
				attackTimeTemp = 0;
			}
		}
	}
		#endregion

		#endregion
}
