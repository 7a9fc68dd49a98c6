/*
 * Caches the Animator at Start. When attackFinish is called, it puts that Animator back to idle
 * and clears the attack and move flags.
 */
using UnityEngine;
using Pathfinding;

public class ShadowScript : MonoBehaviour
{
	private Animator animator;

	// Use this for initialization
	void Start ()
	{
		animator = this.GetComponent<Animator> ();
	}
	
	public void attackFinish () {
		// If no Animator was found, attackFinish does nothing.
		if (animator != null) {
			animator.SetBool("aidl", true);
			animator.SetBool("attack", false);
			animator.SetBool("move", false);	
		}
	}
}
