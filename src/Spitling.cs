/*
 * A SoldierBase ranged unit. checkAttack confirms ground line of sight and starts the attack
 * animation, sound and timer. cleanHarm then applies longRangAttack from this unit at its target,
 * once for each target team that has a soldier list. The two methods share target, which
 * checkAttack may clear when an obstacle blocks it.
 */
using UnityEngine;

public class Spitling : SoldierBase
{
		#region Direct_attack(Drake/tank)
	public Spitling ()
	{
		bloodLength = 30;
	}

		#region cleanHarm

	//清除缺陷的地方，drake
	public override void cleanHarm ()
	{
		// Without a live target and model, no damage is dealt.
		if (target != null && target.modelObject != null) {
			foreach (TeamType teamType in targetTypeList) {
				if (Manager.getInstance ().gameManager.soldierManager.soldierDic.ContainsKey (teamType)) {
					// The call runs once per team in targetTypeList, each time with that team's
					// whole soldier list, so two target teams mean two calls.
					AttackAction.longRangAttack (this, target, Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType]);
				}
			}
		}
	}
		#endregion

		#region check attack

	//判断是否有可以攻击的目标,是否可以攻击
	public override void checkAttack ()
	{
		if (target != null && target.modelObject != null && canAttack) {
			// Air attackers skip the obstacle check entirely.
			if (actionType != CardUnitType.Air) {
				RaycastHit hit;
				Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;
				float distance = Mathf.Abs (Vector3.Distance (target.modelObject.transform.position, modelObject.transform.position));
				// The ray only hits obstacle_layer colliders, and its length is truncated to an
				// int. A distance of 3.7 casts only 3 units.
				if (Physics.Raycast (modelObject.transform.position, dir, out hit, (int)distance, 1 << LayerMask.NameToLayer ("obstacle_layer"))) {
					//判断地表障碍物类型hump_obstacle\hole_obstacle
					GameObject _obj = hit.collider.gameObject;
					// Only hump obstacles block, and only against non-Air targets. Clearing target
					// also stops a later cleanHarm, which needs it.
					if (_obj.tag == "hump_obstacle" && target.actionType != CardUnitType.Air) {
						target = null;
						return;
					}
				}
			}
			if (spriteAnimator != null) {
				targetPos = target.modelObject.transform.localPosition;
				spriteAnimator.transform.parent.LookAt (target.modelObject.transform.position);
				spriteAnimator.transform.parent.Rotate (new Vector3 (90, 0, 180));
				spriteAnimator.SetBool ("attack", true);
				spriteAnimator.SetBool ("aidl", false);
				spriteAnimator.SetBool ("move", false);
				currentStatus = 1;
				AudioManager.defaultManager.PlayEffect (this.GetType ().ToString ());
				// The attack timer restarts only when the sprite animator exists.
				attackTimeTemp = 0;
			}
		}
	}
		#endregion
		#endregion
}
