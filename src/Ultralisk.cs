/*
 * A SoldierBase unit that deals damage through longRangAttack. checkAttack confirms ground line of
 * sight and then starts the attack animation, sound and timer. cleanHarm applies longRangAttack
 * from this unit at its target against the soldier list of each target team that has one. The two
 * methods share target, which checkAttack clears when a hump obstacle is in the way.
 */
using UnityEngine;

public class Ultralisk : SoldierBase
{
		#region Direct_attack(Drake/tank)

		#region ultralisk

	public Ultralisk ()
	{
		bloodLength = 55;
	}

		#region cleanHarm

	//清除缺陷的地方，drake
	public override void cleanHarm ()
	{
		// Without a live target and model, cleanHarm deals no damage.
		if (target != null && target.modelObject != null) {
			foreach (TeamType teamType in targetTypeList) {
				if (Manager.getInstance ().gameManager.soldierManager.soldierDic.ContainsKey (teamType)) {
					// The call runs once per target team, each time with that team's whole soldier
					// list.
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
			// Air attackers skip the obstacle check.
			if (actionType != CardUnitType.Air) {
				RaycastHit hit;
				Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;
				float distance = Mathf.Abs (Vector3.Distance (target.modelObject.transform.position, modelObject.transform.position));
				// The ray only hits obstacle_layer colliders, and its length is truncated to an
				// int. A distance of 2.9 casts only 2 units.
				if (Physics.Raycast (modelObject.transform.position, dir, out hit, (int)distance, 1 << LayerMask.NameToLayer ("obstacle_layer"))) {
					//判断地表障碍物类型hump_obstacle\hole_obstacle
					GameObject _obj = hit.collider.gameObject;
					// Only hump obstacles block, and only against non-Air targets. Clearing target
					// also stops the next cleanHarm.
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
		#endregion
}
