/*
 * A SoldierBase ranged unit whose damage step uses longRangAttackReduceSpeed against the soldier
 * list of each target team. Its checkAttack confirms ground line of sight and then picks one of
 * two attack animations at random. The same choice is applied to both the sprite and the shadow
 * animators. It also plays the attack sound and resets the attack timer.
 */
using UnityEngine;
using Pathfinding;

public class WaterElement : SoldierBase
{
		#region Aircraft(Archon)

	public WaterElement ()
	{
		bloodLength = 35;
	}

		#region cleanHarm

	//清除缺陷的地方，drake
	public override void cleanHarm ()
	{
		if (target != null && target.modelObject != null) {
			foreach (TeamType teamType in targetTypeList) {
				if (Manager.getInstance ().gameManager.soldierManager.soldierDic.ContainsKey (teamType)) {
					// The call runs once per team in targetTypeList, each time with that team's
					// whole soldier list.
					AttackAction.longRangAttackReduceSpeed (this, target, Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType]);
				}
			}
		}
	}
		#endregion

		#region check attack

	//判断是否有可以攻击的目标,是否可以攻击
	public override void checkAttack ()
	{
		if (target != null && target.modelObject != null && canAttack && canAttack) {
			if (actionType != CardUnitType.Air) {
				RaycastHit hit;
				Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;
				float distance = Mathf.Abs (Vector3.Distance (target.modelObject.transform.position, modelObject.transform.position));
				// The ray only hits obstacle_layer colliders, and its length is truncated to an
				// int.
				if (Physics.Raycast (modelObject.transform.position, dir, out hit, (int)distance, 1 << LayerMask.NameToLayer ("obstacle_layer"))) {
					//判断地表障碍物类型hump_obstacle\hole_obstacle
					GameObject _obj = hit.collider.gameObject;
					// A hump obstacle blocks only non-Air targets. The target is then cleared and
					// no animation starts.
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
				// The integer Random.Range excludes its upper bound, so rand is 0 or 1. A value of
				// 0 selects attack and 1 selects attack2, each with about even odds.
				int rand = Random.Range (0, 2);
				if (rand < 1) {
					spriteAnimator.SetBool ("attack", true);
				} else {
					spriteAnimator.SetBool ("attack2", true);
				}
				spriteAnimator.SetBool ("aidl", false);
				spriteAnimator.SetBool ("move", false);
				currentStatus = 1;
				// The shadow reuses rand so that it plays the same attack variant as the sprite.
				// It is only updated when the sprite animator exists.
				if (shadowAnimator != null) {
					if (rand < 1) {
						shadowAnimator.SetBool ("attack", true);
					} else {
						shadowAnimator.SetBool ("attack2", true);
					}
					shadowAnimator.SetBool ("aidl", false);
					shadowAnimator.SetBool ("move", false);
				}
				AudioManager.defaultManager.PlayEffect (this.GetType ().ToString ());
				attackTimeTemp = 0;
			}
		}
	}
		#endregion
		#endregion
}
