/*
 * A single shared state that times an element's attacks. Each Execute adds the frame time to the
 * element's attackTimeTemp. Once that reaches attackTime, it first clears any attack animation
 * flag that is set, sprite animator first and then the shadow animator, and returns. An attack
 * happens only on a pass where no flag needed clearing. After that, priorityClass moves on from
 * AttackingNow and the element's checkAttack is called. Enter and Exit do nothing. The one
 * instance serves every element, so all per-unit data must live on the element.
 */
using PathologicalGames;
using UnityEngine;

public class AttackStatus : AIStatus<Element> {
	
	public static AttackStatus instance = null;
	
	public static AttackStatus Instance()
	{
		// Created on first use and shared afterwards. AIMachine assigns its own element to target
		// on every entry, so target holds the most recent element to enter.
		if(instance == null)
		{
			instance = new AttackStatus();
		}
		return instance;
	}
	
	/// <summary>
	/// 进入状态
	/// </summary>
	/// <param name="element">角色</param>
	public override void Enter(Element element)
	{
		
	}
	
	/// <summary>
	/// 离开状态
	/// </summary>
	/// <param name="element">角色</param>
	public override void Exit(Element element)
	{
		
	}
	
	/// <summary>
	/// 执行该状态
	/// </summary>
	/// <param name="element">角色</param>
	public override void Execute(Element element)
	{
        // Dead elements and a stopped game do not build up attack time either.
        if (element.isDie || !Manager.getInstance().gameIsRun) return;

		
		element.attackTimeTemp += Time.deltaTime;

        // Example: attackTime 1.0 at 0.25 s per frame crosses the limit on the fourth frame. If
        // "attack" is still set, that frame only resets the animation, and checkAttack runs on the
        // fifth frame.
        if (element.attackTimeTemp >= element.attackTime )
        {
			//动画播放修改，让原地播放iDle setUp = false aidl= true

			
			if(element.spriteAnimator != null &&element.spriteAnimator.GetBool("attack"))
            {
				element.spriteAnimator.SetBool("attack",false);
				element.spriteAnimator.SetBool("aidl",true);
				element.spriteAnimator.SetBool("setUp",false);
				// Resetting currentStatus to 0 happens for the sprite animator only; the shadow
				// branch below leaves it unchanged.
				element.currentStatus = 0;
				return;

                
			}
            else if (element.spriteAnimator != null && element.spriteAnimator.parameterCount == 5)
            {
                if (element.spriteAnimator.GetBool("attack2"))
                {
                    element.spriteAnimator.SetBool("attack2", false);
                    element.spriteAnimator.SetBool("aidl", true);
                    element.spriteAnimator.SetBool("setUp", false);
                    element.currentStatus = 0;
                    return;
                }
            }

            if (element.shadowAnimator != null)
            {
                if (element.shadowAnimator != null && element.shadowAnimator.GetBool("attack"))
                {
                    element.shadowAnimator.SetBool("attack", false);
                    element.shadowAnimator.SetBool("aidl", true);
                    element.shadowAnimator.SetBool("setUp", false);
                    return;
                }
                else if (element.shadowAnimator != null && element.shadowAnimator.parameterCount == 5)
                {
                    if (element.shadowAnimator.GetBool("attack2"))
                    {
                        element.shadowAnimator.SetBool("attack2", false);
                        element.shadowAnimator.SetBool("aidl", true);
                        element.shadowAnimator.SetBool("setUp", false);
                        return;
                    }
                }
            }

            if (element.priorityClass == PriorityClass.AttackingNow)
            {
                element.priorityClass = PriorityClass.AttackAnimationEnd;
            }

            element.checkAttack();

            // Clearing changeTarget while attacking targetHome stops FindTargetStatus from
            // retargeting on its next pass.
            if (element.target == element.targetHome)
            {
                element.changeTarget = false;
            }

		}
	}
}
