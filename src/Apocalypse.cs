/*
 * Ranged soldier that attacks in two steps: checkAttack checks the target, stops ground shots
 * through hump obstacles and puts the animator into its attack state, and cleanHarm later applies
 * damage to every team in targetTypeList through AttackAction.longRangAttack. Both steps read the
 * shared target field, so cleanHarm does nothing if the target was cleared or its model removed in
 * between.
 */
using UnityEngine;
public class Apocalypse : SoldierBase {



	public Apocalypse(){
		// Health-bar length for this unit; each subclass sets its own value in its constructor.
		bloodLength = 35f;
	}


	public override void cleanHarm ()
	{
		if (target != null && target.modelObject != null) {
			foreach (TeamType teamType in targetTypeList) {
				// A team with no entry in soldierDic is skipped, so indexing the dictionary cannot
				// throw.
				if (Manager.getInstance ().gameManager.soldierManager.soldierDic.ContainsKey (teamType)) {
					AttackAction.longRangAttack(this,target, Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType]);
				}

			}
		}
	}

	public override void checkAttack ()
	{
		if (target != null && target.modelObject != null) {
			if (canAttack) {
				if (actionType != CardUnitType.Air) {
					RaycastHit hit;
					Vector3 targetDir = target.modelObject.transform.position - modelObject.transform.position;
					// The ray length is cast to int, so the fraction is dropped; for example, a
					// distance of 99.8 becomes 99.
					float hitDistance = Mathf.Abs (Vector3.Distance (target.modelObject.transform.position, modelObject.transform.position));
					if (Physics.Raycast (modelObject.transform.position, targetDir, out hit, (int)hitDistance, 1 << LayerMask.NameToLayer ("obstacle_layer"))) {
						GameObject hitGo = hit.collider.gameObject;
						// A ground attacker aiming at a ground target behind a hump drops the
						// target and returns without attacking; an air target can still be hit
						// over the hump.
						if (hitGo.tag == "hump_obstacle" && target.actionType != CardUnitType.Air) {
							target = null;
							return;
						}
					}
				}

				if (spriteAnimator != null) {
					targetPos = target.modelObject.transform.localPosition;
					spriteAnimator.transform.parent.LookAt (target.modelObject.transform.position);
					// The extra rotation after LookAt lays the sprite flat while it faces the
					// target.
					spriteAnimator.transform.parent.Rotate (new Vector3 (90, 0, 180));
					spriteAnimator.SetBool ("aidl", false);
					spriteAnimator.SetBool ("move", false);
					spriteAnimator.SetBool ("attack", true);
					currentStatus = 1;
					AudioManager.defaultManager.PlayEffect (this.GetType ().ToString ());
					attackTimeTemp = 0;
				}
			}

		}

	}

}
