/*
 * Static helpers for unit skills. getSpecialSkill dispatches by name: "summon" calls the empty
 * summon, while "selfDestruct" and unknown names do nothing. selfDestruct damages targets inside
 * the attacker's blast sector, and recovery heals a target up to its maximum.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 特殊技能类
/// </summary>
public class SpecialSkill
{
	private static Dictionary<string,int> yh;

	/// <summary>
	/// 召唤第二波兵
	/// </summary>
	public static void summon ()
	{
	}

	/// <summary>
	/// 获得指定技能
	/// </summary>
	public static void getSpecialSkill (string skillName)
	{
		switch (skillName) {
		case "summon":
			summon ();
			break;
		case "selfDestruct":
			break;
		}
	}

	/// <summary>
	/// 自爆
	/// </summary>
	/// <param name="attacker">Attacker.</param>
	/// <param name="elements">Elements.</param>
	public static void selfDestruct (Element attacker, List<Element> elements)
	{
		for (int i = elements.Count - 1; i >= 0; i--) {
			if (AttackAction.IsInSector (attacker.modelObject.transform, elements [i].modelObject.transform, attacker.destructAround, attacker.attackAngle, elements [i].radius, attacker.radius)) {
				// A unit in the sector is hit when its actionType matches the attacker's
				// attackType, when the attacker is Hyb, or whenever it is a Tower. Each hit deals
				// destructNum.
				if (elements [i].actionType == attacker.attackType || attacker.attackType == CardUnitType.Hyb || elements [i].actionType == CardUnitType.Tower) {
					elements [i].beAttack (attacker, attacker.destructNum);
				}
			}
		}
	}

	/// <summary>
	/// 进行回复。
	/// </summary>
	/// <param name="recoveryer">Recoveryer.</param>
	/// <param name="target">Target.</param>
	public static void recovery (Element recoveryer, Element target)
	{
			// Healing is capped at healthMax. For example, health 90 plus attackNum 20 with a
			// maximum of 100 ends at 100.
			target.health += recoveryer.attackNum;
			if (target.health > target.healthMax) {
				target.health = target.healthMax;
			}

		//更新客户端血量
		target.elementScript.health = target.health;
		

		Debug.Log(recoveryer.attackNum+"attackNumattackNum");

	}
}
