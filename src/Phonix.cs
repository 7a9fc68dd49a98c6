/*
 * A SoldierBase unit that damages its target along a line from its own position, and starts its
 * attack when it can. When it can attack, checkAttack turns both rotateJudgeTs and the sprite's
 * parent toward the target, switches the sprite and shadow animators to attack, and resets the
 * attack timer. When the target or its model is gone, checkAttack instead sets canAttack and
 * changeTarget so that a new target is looked for.
 */
using UnityEngine;

public class Phonix : SoldierBase
{
		#region Direct_attack(Drake/tank)
	private int currentThornNum = 0;
	private Vector3 thornTargetPos;
	public int thornNum = 20;

	public Phonix ()
	{
		bloodLength = 45;
	}

		#region cleanHarm

	//清除缺陷的地方，drake
	public override void cleanHarm ()
	{
		// Both the target and its model must exist, because the line runs between the two models'
		// world positions.
		if (target != null && target.modelObject != null) {
			AttackAction.lineAttack (this, modelObject.transform.position, target.modelObject.transform.position);
		}
	}
		#endregion
	//判断是否有可以攻击的目标,是否可以攻击
	public override void checkAttack ()
	{
		if (target != null && target.modelObject != null) {
			if (canAttack) {
				rotateJudgeTs.LookAt (target.modelObject.transform);
				if (spriteAnimator != null) {
					targetPos = target.modelObject.transform.localPosition;
					// The target's local position is kept at this unit's own depth, so only its x
					// and y follow the target.
					targetPos.z = modelObject.transform.localPosition.z;
					Vector3 lookAtV3 = target.modelObject.transform.position;
					spriteAnimator.transform.parent.LookAt (lookAtV3);
					// This fixed local rotation is applied after LookAt. Without it the parent
					// keeps the raw LookAt orientation.
					spriteAnimator.transform.parent.Rotate (new Vector3 (90, 0, 180));
					spriteAnimator.SetBool ("attack", true);
					spriteAnimator.SetBool ("aidl", false);
					spriteAnimator.SetBool ("move", false);
					currentStatus = 1;
					AudioManager.defaultManager.PlayEffect (this.GetType ().ToString ());
					// The attack timer restarts only when the sprite animator exists.
					attackTimeTemp = 0;
				}
				if (shadowAnimator != null) {
					shadowAnimator.SetBool ("attack", true);
					shadowAnimator.SetBool ("aidl", false);
					shadowAnimator.SetBool ("move", false);
				}
			}
		} else {
			// This branch runs when the target or its model is missing, and it does not check
			// canAttack.
			Debug.Log ("canAttack");
			canAttack = true;
			changeTarget = true;
		}
	}
		#endregion
}
