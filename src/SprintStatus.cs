/*
 * Dash state: Enter shows sprintFlash, each Execute moves the unit at sprintSpeed, and Exit
 * restores nomarlSpeed and hides the flash, so the speed boost lasts until the state machine
 * leaves this state.
 */
using UnityEngine;

public class SprintStatus : AIStatus<Element>
{

    public static SprintStatus instance;

    public static SprintStatus Instance()
    {
        if (instance == null)
        {
            instance = new SprintStatus();
        }
        return instance;
    }

    public override void Enter(Element element)
    {
        element.sprintFlash.SetActive(true);
    }

    public override void Exit(Element element)
    {
        element.speed = element.nomarlSpeed;
        element.sprintFlash.SetActive(false);
    }


    public override void Execute(Element element)
    {
        element.speed = element.sprintSpeed;
        element.move();
    }
}
