/*
 * Unit whose checkAttack only aims and animates; its cleanHarm override does nothing, so this
 * class applies no damage itself. When no valid target exists, it logs a message, sets canAttack
 * back to true and sets changeTarget.
 */
using UnityEngine;
public class CrypyLord : SoldierBase {

	public CrypyLord(){
		bloodLength = 40f;
	}

	/// <summary>
	/// Replaces any inherited cleanHarm with no action.
	/// </summary>
	public override void cleanHarm ()
	{
		
	}

	public override void checkAttack ()
	{
		if (target != null && target.modelObject != null) {
			if (canAttack) {
				if (actionType != CardUnitType.Air) {
					RaycastHit hit;
					Vector3 targetDir = target.modelObject.transform.position - modelObject.transform.position;
					float hitDistance = Mathf.Abs (Vector3.Distance (target.modelObject.transform.position, modelObject.transform.position));
					if (Physics.Raycast (modelObject.transform.position, targetDir, out hit, (int)hitDistance, 1 << LayerMask.NameToLayer ("obstacle_layer"))) {
						GameObject hitGo = hit.collider.gameObject;
						// Blocked ground shots clear target and return, so the next call takes the
						// else branch below.
						if (hitGo.tag == "hump_obstacle" && target.actionType != CardUnitType.Air) {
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
					attackTimeTemp = 0;
				}
			}
		}else{
			// This branch runs only when target or its model is missing, not when canAttack is
			// false.
			Debug.Log("canAttack");
			canAttack=true;
			changeTarget = true;
		}
	}

}
