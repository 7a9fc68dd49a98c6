/*
 * Visual projectile that moves its parent toward pos while shoot is set and hides the parent once
 * it is within 10 units.
 */
using UnityEngine;

public class BulletSpider : MonoBehaviour
{
	[HideInInspector]
	public Vector3 pos;
	public	bool shoot;
	public float speed;

	void Start ()
	{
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
