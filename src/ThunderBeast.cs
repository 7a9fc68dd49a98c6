/*
 * A SoldierBase area-damage unit. cleanHarm damages every soldier of each target team that lies in
 * a sector around rotateJudgeTs and matches its attack type, and may also damage targetHome when
 * that team has a home entry and the home is in range. checkAttack performs the usual ground
 * line-of-sight check, starts the attack animation, sound and timer, and triggers the hit
 * animation through JalnoBexManager. Both methods depend on target, which checkAttack clears when
 * an obstacle blocks it.
 */
using UnityEngine;

public class ThunderBeast : SoldierBase
{
		#region skill ThunderBeast

	/// <summary>
	/// Initializes a new instance of the <see cref="ThunderBeast"/> class.
	/// </summary>
	public ThunderBeast ()
	{
		bloodLength = 35;
	}
	//清除缺陷的地方，drake
	public override void cleanHarm ()
	{

		// All area damage is skipped while there is no live target, even though the sector test
		// does not use the target.
		if (target != null && target.modelObject != null) {
			foreach (TeamType teamType in targetTypeList) {
				if (Manager.getInstance ().gameManager.soldierManager.soldierDic.ContainsKey (teamType)) {
					// The list is walked from its end. If beAttack removes a soldier from this
					// list, the loop still visits every remaining index.
					for (int i = Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType].Count - 1; i >= 0; i--) {
						// The sector is built from aoeAround and attackAngle, and both units'
						// radius values are passed in, so larger units can be caught at the edge.
						if (AttackAction.IsInSector (rotateJudgeTs, Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType] [i].modelObject.transform, aoeAround, attackAngle, Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType] [i].radius, radius)) {
							// A soldier is hit if its actionType equals attackType, if attackType
							// is Hyb, or if it is a Tower.
							if (Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType] [i].actionType == attackType || attackType == CardUnitType.Hyb  || Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType] [i].actionType == CardUnitType.Tower) {	
								Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType] [i].beAttack (this, attackNum);
							}
						}
					}
				}

				if (Manager.getInstance ().gameManager.homeManager.homeDic.ContainsKey (teamType)) {
					// The check uses targetHome for every team that has a home entry, not that
					// team's own home.
					if (AttackAction.IsInSector (rotateJudgeTs, targetHome.modelObject.transform, aoeAround, attackAngle, targetHome.radius, radius)) {
						// The distance between centres, minus half this unit's sprite width, must
						// be within attackAround plus half the home's sprite width. For example,
						// with a distance of 5 and an own width of 2, the left side is 4. With
						// attackAround 2 and a home width of 4, the right side is 4, so the home
						// is hit.
						if (Mathf.Abs (Vector3.Distance (modelObject.transform.position, targetHome.modelObject.transform.position) - modelObject.transform.FindChild ("Sprite").gameObject.GetComponent<Renderer> ().bounds.size.x / 2) <= attackAround + targetHome.modelObject.transform.FindChild ("Sprite").gameObject.GetComponent<Renderer> ().bounds.size.x / 2) {
							targetHome.beAttack (this, attackNum);
						}
					}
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
					// no attack starts.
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
			// The hit animation is triggered even when spriteAnimator is null.
			JalnoBexManager.defaultManager.beAttackAnima (elementId, target.elementId);
		}
	}
		#endregion
}
