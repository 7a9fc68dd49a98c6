/*
 * Unity component holding an Inspector-set string array; Start and Update are empty.
 */
using UnityEngine;

public class EnvironmentRoot : MonoBehaviour {

	public string[] objectList;
	void Start () {
	}
	
	void Update () {
	}
}
