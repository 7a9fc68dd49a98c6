/*
 * Ends a hit-reaction animation by returning the Animator on this object to idle; unlike
 * AnimEventScript.beattackFinish it leaves every Element untouched.
 */
using UnityEngine;
using PathologicalGames;

public class BeAttackEventScript : MonoBehaviour
{
    public Element element;
    private Animator animator;

    private Animator beattackAnimator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }


    void destory()
    {


    }

  
    //受击
    public void beattackFinish()
    {
        animator.SetBool("aidl", true);
        animator.SetBool("beattack", false);
    }
}
