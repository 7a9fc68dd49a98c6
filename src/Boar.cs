/*
 * Soldier with a health-bar length of 20 that keeps the SoldierBase attack logic.
 */
using UnityEngine;
using PathologicalGames;
/// <summary>
///Boar
/// </summary>
public class Boar:SoldierBase {
	public int thornNum=20;
	int currentThornNum;
	Vector3 thornTargetPos;
	public Boar(){
		bloodLength = 20f;
	}


	public override void checkAttack ()
	{
		base.checkAttack ();
	}

}
