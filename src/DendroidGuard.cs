using UnityEngine;
/// <summary>
///DendroidGuard
/// </summary>
public class DendroidGuard:SoldierBase {


	/// <summary>
	/// Health bar length 30.
	/// </summary>
	public DendroidGuard(){
		bloodLength = 30f;
	}





}
