/*
 * Shared walking state for Elements. Enter switches the sprite and optional shadow animators to
 * the move pose and resets setUpstatus to UnSetUp, which makes SetUpStatus play the build
 * animation again on its next entry. Execute moves the unit each tick when canMove is set and
 * writes currentStatus 0.
 */
using UnityEngine;

public class MoveStatus: AIStatus<Element>{

	public static MoveStatus instance;
	
	/// <summary>
	/// One lazily created instance serves every Element, so this state holds no per-unit data.
	/// </summary>
	public static MoveStatus Instance(){
		if(instance==null){
			instance= new MoveStatus();
		}
		return instance;
	}
	
	public override void Enter(Element element){
		if (element.spriteAnimator != null)
		{
			element.spriteAnimator.SetBool("move", true);
			element.spriteAnimator.SetBool("attack", false);
			

			if (element.spriteAnimator.parameterCount == 5 && element.spriteAnimator.GetBool("attack2"))
			{
				element.spriteAnimator.SetBool("attack2", false);
			}
			
			if (element.shadowAnimator != null)
			{
				element.shadowAnimator.SetBool("move", true);
				element.shadowAnimator.SetBool("attack", false);
				if (element.shadowAnimator.parameterCount == 5 && element.shadowAnimator.GetBool("attack2"))
				{
					element.shadowAnimator.SetBool("attack2", false);
				}

                element.shadowAnimator.SetBool("aidl", false);
			}


            element.spriteAnimator.SetBool("aidl", false);
			element.setUpstatus=Element.SetUpStatus.UnSetUp;
		}
	}
	
	public override void Exit(Element element){
	}
	
	
	public override void Execute(Element element){
		if (element.canMove) {
			element.move();
		}

        element.currentStatus = 0f;
	}
}
