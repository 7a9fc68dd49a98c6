/*
 * A SoldierBase unit that overrides only checkAttack. When it has a live target and can attack, it
 * confirms line of sight for ground attackers and then turns its sprite toward the target, starts
 * the attack animation and sound, and resets the attack timer. Damage comes from the base class.
 */
using UnityEngine;

public class Thor : SoldierBase
{
		#region direct attack(tank)

	/// <summary>
	/// Initializes a new instance of the <see cref="Thor"/> class.
	/// </summary>
	public Thor ()
	{
		bloodLength = 45;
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
				// int. For example, 5.8 becomes 5.
				if (Physics.Raycast (modelObject.transform.position, dir, out hit, (int)distance, 1 << LayerMask.NameToLayer ("obstacle_layer"))) {
					//判断地表障碍物类型hump_obstacle\hole_obstacle
					GameObject _obj = hit.collider.gameObject;
					// A hump obstacle blocks only non-Air targets. The target is then cleared, so
					// a new one must be chosen.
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
				// The attack timer restarts only inside the sprite animator branch.
				attackTimeTemp = 0;
			}
		}
	}
		#endregion

		#endregion
}
