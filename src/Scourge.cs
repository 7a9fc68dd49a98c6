/*
 * A SoldierBase unit that leaves attack checking to the base class. It sets bloodLength to 25 and
 * declares thorn fields.
 */
using UnityEngine;

public class Scourge : SoldierBase
{
		#region Direct_attack(Drake/tank)
		#region drake parameter
	private int currentThornNum = 0;
	private Vector3 thornTargetPos;
	public int thornNum = 20;
	#endregion

	public Scourge ()
	{
		bloodLength = 25;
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
