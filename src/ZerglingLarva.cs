/*
 * A SoldierBase unit whose checkAttack just calls the base class. It sets bloodLength to 20 and
 * declares thorn fields.
 */
using UnityEngine;
using Pathfinding;

public class ZerglingLarva : SoldierBase
{
		#region Direct_attack(Drake/tank)
	private int currentThornNum = 0;
	private Vector3 thornTargetPos;
	public int thornNum = 20;

	public ZerglingLarva ()
	{
		bloodLength = 20;
	}	

		#region check attack

	//判断是否有可以攻击的目标,是否可以攻击
	public override void checkAttack ()
	{
		base.checkAttack ();

	}
		#endregion
		#endregion
}
