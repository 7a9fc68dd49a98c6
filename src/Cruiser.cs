/*
 * Soldier subclass that only sets its health-bar length to 50.
 */
using UnityEngine;
using PathologicalGames;
/// <summary>
/// cruiser
/// </summary>
public class Cruiser:SoldierBase {
	public int thornNum=20;
	int currentThornNum;
	Vector3 thornTargetPos;
	public Cruiser(){
		bloodLength = 50f;
	}



}
