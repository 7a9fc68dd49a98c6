/*
 * Boomerang projectile: it flies toward pos, turns round within 20 units, returns to
 * selfSoldierPos and goes back to the Bullet pool on arrival. The trigger handler lets the master
 * client damage each matching enemy on both legs, so a target can be hit going out and coming
 * back. It is destroyed if it strays beyond attackAroung + 150 from the thrower.
 */
using UnityEngine;
using PathologicalGames;
public class BulletGlaiveThrower : Bullet 
{
	[HideInInspector]
	public Vector3 pos;
	public	Vector3 selfSoldierPos;
	public	bool shoot;
	public	bool back;
	public float speed;



	public float attackAroung;
	Vector3 currentPos2;
	bool isTemp;
	void Start ()
	{	
	}
	void OnTriggerEnter(Collider other)
	{

		if (PhotonNetwork.isMasterClient) {
			if (other.gameObject.GetComponent<ElementScript> () != null) {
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
		currentPos2 = this.transform.position;

		// Reaching pos switches to the return leg and turns the sprite 180 degrees.
		if (Mathf.Abs (Vector3.Distance (transform.parent.position, pos)) < 20) {
			shoot = false;
			back = true;
			transform.Rotate (0,0,180);
		}
		// back is checked before shoot, so only the return movement applies after the turn.
		if (back) {			
			transform.parent.position  += ((selfSoldierPos - transform.parent.position).normalized)*Time.deltaTime*speed*200;
		}
		if (shoot) {			
			transform.parent.position  += ((pos - transform.parent.position).normalized)*Time.deltaTime*speed*200;
		}
		// The flags are reset to the outbound state before despawning, so a reused pooled glaive
		// starts in shoot mode.
		if (back && Mathf.Abs (Vector3.Distance (transform.parent.position, selfSoldierPos)) < 20) {
			back = false;
			shoot = true;
			PoolManager.Pools ["Bullet"].Despawn (gameObject.transform.parent);

		}
		if (Mathf.Abs (Vector3.Distance (currentPos2, selfSoldierPos)) > attackAroung+150) {
			Destroy (gameObject.transform.parent.gameObject);
		}
	}


}
