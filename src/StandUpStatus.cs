/*
 * Transient state that releases the unit's RVO lock and, in its first Execute, picks the next
 * state: SprintStatus for sprint units near targetPos, otherwise MoveStatus.
 */
using UnityEngine;

public class StandUpStatus : AIStatus<Element>
{
    public static StandUpStatus instance;

    public static StandUpStatus Instance()
    {
        if (instance == null)
        {
            instance = new StandUpStatus();
        }
        return instance;
    }

    public override void Enter(Element element)
    {
       
    }

    public override void Exit(Element element)
    {
       
    }


    public override void Execute(Element element)
    {
        element.modelObject.GetComponent<Pathfinding.RVO.RVOController>().locked = false;
        if (element.isSprint)
        {
            // Both x and z must be within sprintDistance: with sprintDistance 50, dx 30 and dz 60
            // the unit walks instead of sprinting.
            if (Mathf.Abs(element.modelObject.transform.position.x - element.targetPos.x) < element.sprintDistance)
            {
                if (Mathf.Abs(element.modelObject.transform.position.z - element.targetPos.z) < element.sprintDistance)
                {
                    element.getAIMachinel().changeState(SprintStatus.Instance());
                }
                else
                {
                    element.getAIMachinel().changeState(MoveStatus.Instance());
                }
            }
            else
            {
                element.getAIMachinel().changeState(MoveStatus.Instance());
            }
        }
        else
        {
            element.getAIMachinel().changeState(MoveStatus.Instance());
        }
    }
}
