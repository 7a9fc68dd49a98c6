/*
 * Piercing projectile that flies toward pos. On the master client it damages each enemy
 * ElementScript collider it passes through, when the enemy's action type matches the shooter's
 * attackType, when attackType is Hyb, or when the enemy is a Tower. It is destroyed within 10
 * units of pos or beyond attackAroung from selfSoldierPos.
 */
using UnityEngine;
using PathologicalGames;
public class BulletCypyLord : Bullet {
	/// <summary>
	/// These fields share names with the Bullet fields and hide them, so code holding a Bullet
	/// reference reads the base fields.
	/// </summary>
	[HideInInspector]
	public Vector3 pos;
	public 	Vector3 selfSoldierPos;
	public  bool shoot;
	public	bool back;
	public float speed;

	Vector3 currentPos;
	public float attackAroung;
	void Start ()
	{
	}
	void OnTriggerEnter(Collider other)
	{
		
		if (PhotonNetwork.isMasterClient) {
			if (other.gameObject.GetComponent<ElementScript> () != null) {
				// Colliders on the shooter's own team are ignored.
				if (element.teamType != other.gameObject.GetComponent<ElementScript> ().teamType) {
					if (other.gameObject.GetComponent<ElementScript> ().self.actionType == element.attackType || element.attackType== CardUnitType.Hyb  ||other.gameObject.GetComponent<ElementScript> ().self.actionType== CardUnitType.Tower) {
						other.gameObject.GetComponent<ElementScript> ().self.beAttack (element, element.attackNum);
					}
				}
			}
		}
	}
	void Update ()
	{
		currentPos = this.transform.position;
		if (Mathf.Abs (Vector3.Distance (transform.parent.position, pos))< 10) {
			shoot = false;
			Destroy (gameObject.transform.parent.gameObject);
		}
		if (shoot) {			
			// This moves in full 3D, unlike Bullet, which keeps its height.
			transform.parent.position  += ((pos - transform.parent.position).normalized)*Time.deltaTime*speed*200;
		}


		if (Mathf.Abs (Vector3.Distance (currentPos, selfSoldierPos))> attackAroung) {
			Destroy (gameObject.transform.parent.gameObject);
		}
	}
}
