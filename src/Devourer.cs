/*
 * Ranged unit that, for each team in targetTypeList, calls AttackAction.singleTrajectoryAttack at
 * the target's current position. It then fires its bullet at the same point, plays the attack
 * animation and passes the attacker and target ids to JalnoBexManager.beAttackAnima. canAttack is
 * part of the first condition, and team types are passed on without a soldierDic lookup.
 */
using UnityEngine;
/// <summary>
///吞噬者
/// </summary>
public class Devourer:SoldierBase {
	public int thornNum=20;

	int currentThornNum;
	Vector3 thornTargetPos;
	public Devourer(){
	}


	public override void checkAttack ()
	{

		if (target != null && target.modelObject != null && canAttack) {
			if (actionType != CardUnitType.Air) {
				RaycastHit hit;
				Vector3 targetDir = target.modelObject.transform.position - modelObject.transform.position;
				float hitDistance = Mathf.Abs (Vector3.Distance (target.modelObject.transform.position, modelObject.transform.position));
				if (Physics.Raycast (modelObject.transform.position, targetDir, out hit, (int)hitDistance, 1 << LayerMask.NameToLayer ("obstacle_layer"))) {
					GameObject hitGo = hit.collider.gameObject;
					if (hitGo.tag == "hump_obstacle" && target.actionType != CardUnitType.Air) {
						target = null;
						return;
					}
				}
			}
			foreach (TeamType teamType in targetTypeList) {
				// Runs once per team type, before shootBullet fires at the same position.
				AttackAction.singleTrajectoryAttack (this, teamType, target.modelObject.transform.position);
			}

			shootBullet (target.modelObject.transform.position);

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

			// Called even when spriteAnimator is null.
			JalnoBexManager.defaultManager.beAttackAnima (elementId,target.elementId);
		}

	}
}
