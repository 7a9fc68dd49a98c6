/*
 * Pooled projectile that moves its parent toward pos each frame. On arrival it hides the parent,
 * may spawn the hit effect, and on the master client calls the owner's cleanHarm if the target is
 * still within attackAngle + 100. It then returns the parent to the Bullet pool. It is destroyed
 * outright once pos lies more than attackAroung + 200 from the firing soldier.
 */
using UnityEngine;
using PathologicalGames;
using ThinksquirrelSoftware.Utilities;
public class Bullet : MonoBehaviour
{
	[HideInInspector]
	public Vector3 pos;
	public	bool shoot;
	public float speed;
	public Element element;
	Vector3 currentPos;
	public float attackAroung;
	public  Vector3 selfSoldierPos;
	void Start ()
	{
	
	}

	void Update ()
	{

		currentPos = this.transform.position;

		// Arrival is a 15-unit box on x and z only; height is ignored.
		if (Mathf.Abs (currentPos.x - pos.x) < 15 && Mathf.Abs (currentPos.z - pos.z) < 15) {
			gameObject.transform.parent.gameObject.SetActive (false);

			if (element.elementScript.hasbeAttackEffect && element != null && element.rotateJudgeTs != null) {
				GameObject go = Manager.getInstance ().delegateInstantiate (element.beAttackEffect, pos, element.rotateJudgeTs.rotation);
				// Only the master client applies damage, so each hit is resolved once.
				if (PhotonNetwork.isMasterClient) {
					if (AttackAction.calSoldierDistance (element, element.target) < element.attackAngle + 100)
						element.cleanHarm ();
				}
			} else {
				if (PhotonNetwork.isMasterClient) {
					if (AttackAction.calSoldierDistance (element, element.target) < element.attackAngle + 100)
						element.cleanHarm ();
				}
			}
			PoolManager.Pools ["Bullet"].Despawn (gameObject.transform.parent);
		}

		if (shoot) {

			// Speed is frame-rate independent at speed × 200 units per second, and only x and z
			// are applied, so the height stays fixed.
			Vector3 dir = ((pos - transform.parent.position).normalized)*Time.deltaTime*speed*200;

			transform.parent.position  += new Vector3(dir.x,0,dir.z);

		}
			

		// This measures the destination, not the current position, against the shooter.
		if (Mathf.Abs (Vector3.Distance (pos, selfSoldierPos)) > attackAroung + 200) {
			Destroy (gameObject.transform.parent.gameObject);
		}
	}

	public void onAnimaDestory ()
	{

		if (gameObject != null) {
			Destroy (gameObject.transform.parent.gameObject);
		}
	}
}
