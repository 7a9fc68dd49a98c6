/*
 * Soldier with a health-bar length of 25 whose checkAttack simply defers to SoldierBase.
 */
using UnityEngine;
using PathologicalGames;
/// <summary>
///甲壳虫
/// </summary>
public class Beetles:SoldierBase {
	public int thornNum=20;
	int currentThornNum;
	Vector3 thornTargetPos;
	public Beetles(){
		bloodLength = 25f;
	}


	public override void checkAttack ()
	{
		base.checkAttack ();
	}

}
