/*
 * Build-up state for units that deploy before attacking. On the first Enter with setUpstatus
 * UnSetUp it starts the setUp animation and moves to SetUping. AnimEventScript.setUpFinish later
 * marks SetUpFinish, and an Enter that finds SetUpFinish with canAttack set hands the unit to
 * AttackStatus. Execute does nothing, so progress happens only when Enter is called again.
 */
using UnityEngine;

public class SetUpStatus : AIStatus<Element>
{
    public static SetUpStatus instance;

    public static SetUpStatus Instance()
    {
        if (instance == null)
        {
            instance = new SetUpStatus();
        }
        return instance;
    }

    public override void Enter(Element element)
    {
        if (element.spriteAnimator != null)
        {

            bool wasUnSetUp = element.setUpstatus == Element.SetUpStatus.UnSetUp;
            if (element.setUpstatus == Element.SetUpStatus.UnSetUp )
            {
                element.spriteAnimator.SetBool("setUp", true);
				element.spriteAnimator.SetBool("aidl", false);
				element.spriteAnimator.SetBool("move", false);
				element.setUpstatus=Element.SetUpStatus.SetUping;
            }
            // The SetUpFinish check runs after the UnSetUp branch, so a single Enter cannot both
            // start and finish building.
            if (element.setUpstatus == Element.SetUpStatus.SetUpFinish && element.canAttack)
            {
                element.getAIMachinel().changeState(AttackStatus.Instance());
				element.spriteAnimator.SetBool("setUp", false);
                
            }
            if (element.shadowAnimator != null)
            {
                // Uses the status captured before it was set to SetUping above, so the shadow
                // setUp flag is set on first entry together with the unit.
                if (wasUnSetUp)
                {
                    element.shadowAnimator.SetBool("setUp",true);
					element.shadowAnimator.SetBool("aidl", false);
					element.shadowAnimator.SetBool("move", false);
                }
                if (element.setUpstatus == Element.SetUpStatus.SetUpFinish && element.canAttack)
                {
					element.shadowAnimator.SetBool("setUp", false);

                }
            }
            // currentStatus 3 is written on every Enter, even after the switch to AttackStatus
            // above.
            element.currentStatus = 3f;
      

        }
    }

    public override void Exit(Element element)
    {
        
    }


    public override void Execute(Element element)
    {
        
    }
}
