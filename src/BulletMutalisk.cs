/*
 * Visual projectile that moves its parent toward pos at speed × 200 per second while shoot is set
 * and hides it within 10 units; Start caches its Animator.
 */
using UnityEngine;

public class BulletMutalisk : MonoBehaviour 
{
	
	[HideInInspector]
	public Vector3 pos;
	public	bool shoot;
	public float speed;

	Animator   anim;
	void Start ()
	{
		anim = GetComponent<Animator> ();

	}

	void Update ()
	{
		if (Mathf.Abs (Vector3.Distance (transform.parent.position, pos)) < 10) {
			gameObject.transform.parent.gameObject.SetActive (false);
		}
		if (shoot) {			
			transform.parent.position  += ((pos - transform.parent.position).normalized)*Time.deltaTime*speed*200;

		}
	}
}
