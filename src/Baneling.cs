/*
 * Suicide unit: on its first valid attack it calls SpecialSkill.selfDestruct once for each
 * targeted team present in soldierDic, plays the attack animation and marks itself as both
 * exploded and dead. isBoom guards checkAttack, so it does nothing after the explosion.
 */
using UnityEngine;
public class Baneling:SoldierBase {
	bool isBoom;
	public Baneling(){
		bloodLength = 25f;
	}


	public override void checkAttack ()
	{

		// isBoom limits the explosion to one time.
		if (target != null && target.modelObject != null && !isBoom) {
			if (canAttack) {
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
				// Self-destruct runs before the animator block, so it happens even when
				// spriteAnimator is null.
				foreach (TeamType teamType in targetTypeList) {
					if (Manager.getInstance ().gameManager.soldierManager.soldierDic.ContainsKey (teamType)) {
						SpecialSkill.selfDestruct (this, Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType]);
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
					attackTimeTemp = 0;
				}
				// Both flags are set whether or not an animator exists.
				isBoom = true;
				isDie = true;
			}


		}
	}
}
