/*
 * Visual projectile with no damage logic: while shoot is set it moves its parent toward pos at
 * speed × 200 per second, and it hides the parent once within 10 units.
 */
using UnityEngine;

public class BulletMechanicGrunt : MonoBehaviour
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
			transform.parent.position += ((pos - transform.parent.position).normalized) * Time.deltaTime * speed * 200;
		}
	}

	public void onAnimaDestory ()
	{

	}
}
