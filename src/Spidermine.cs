/*
 * A one-shot SoldierBase unit. Its first successful attack check plays the attack and marks it
 * both exploded and dead. Its cleanHarm runs a self-destruct against the soldier list of each
 * target team that has one. Once isBoom is set, later attack checks and all incoming damage are
 * ignored.
 */
using UnityEngine;

public class Spidermine : SoldierBase
{
	/// <summary>
	/// isBoom is set once by checkAttack and never cleared in this class. It blocks further attacks
	/// and damage.
	/// </summary>
	private bool isBoom;

	#region Direct_attack(Drake/tank)

	public Spidermine ()
	{
	}

		#region cleanHarm

	//清除缺陷的地方，drake
	public override void cleanHarm ()
	{
		if (target.modelObject != null) {
			foreach (TeamType teamType in targetTypeList) {
				if (Manager.getInstance ().gameManager.soldierManager.soldierDic.ContainsKey (teamType)) {
					// selfDestruct receives the whole soldier list of each team, not only the
					// target.
					SpecialSkill.selfDestruct (this, Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType]);
				}
			}
		}
	}
		#endregion

		#region check attack

	//判断是否有可以攻击的目标,是否可以攻击
	public override void checkAttack ()
	{
		if (target != null && target.modelObject != null && !isBoom && canAttack) {
			if (actionType != CardUnitType.Air) {
				RaycastHit hit;
				Vector3 dir = target.modelObject.transform.position - modelObject.transform.position;
				float distance = Mathf.Abs (Vector3.Distance (target.modelObject.transform.position, modelObject.transform.position));
				// The ray only hits obstacle_layer colliders, and its length is the distance
				// truncated to an int.
				if (Physics.Raycast (modelObject.transform.position, dir, out hit, (int)distance, 1 << LayerMask.NameToLayer ("obstacle_layer"))) {
					//判断地表障碍物类型hump_obstacle\hole_obstacle
					GameObject _obj = hit.collider.gameObject;
					// A hump obstacle between this unit and a ground target cancels the explosion
					// and clears the target.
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
				attackTimeTemp = 0;
			}
			// Both flags are set even when spriteAnimator is null, so the mine is spent after one
			// successful check whatever happens to the animation.
			isBoom = true;
			isDie = true;
		}
	}
		#endregion

	public override void beAttack (Element element, float attackNum)
	{
		if (!isBoom) {
			// spriteAnimator is used here before the null check that follows.
			spriteAnimator.SetBool ("beattack", true);
			spriteAnimator.SetBool ("aidl", false);
			health -= attackNum;
			elementScript.health = health;
			// currentStatus becomes 2 only if the attack animation is not already playing, so a
			// hit does not override an attack in progress.
			if (spriteAnimator != null && !spriteAnimator.GetBool ("attack")) {
				if (spriteAnimator != null) {
					spriteAnimator.SetBool ("beattack", true);
					spriteAnimator.SetBool ("aidl", false);
				}
				currentStatus = 2;
			}

			// For example, health 10 hit for 12 drops to -2. That is at or below 0, so the
			// target's targetNum is lowered and the soldier is destroyed.
			if (health <= 0) {
				if (currentTarget != null) {
					currentTarget.targetNum--;
				}
				destorySoldier ();
			}
		}
	}
		#endregion
}
