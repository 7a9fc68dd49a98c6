/*
 * A single shared state that AIMachine runs as the global state, on every 15th update. It takes a
 * new target when the current one is missing or changeTarget is set. Then it compares the distance
 * to the target with attackAround. In range, it switches the element to SetUp or Attack and passes
 * a zero vector to its controller's Move. Out of range, a unit that can move may drop its target
 * when a raycast hits a marked obstacle, and otherwise switches to Sprint or Move according to
 * sprintDistance. Air and non-air units go through matching code blocks.
 */
using UnityEngine;

public class FindTargetStatus : AIStatus<Element> {
	
	public static FindTargetStatus instance = null;
	
	public static FindTargetStatus Instance()
	{
		if(instance == null)
		{
			instance = new FindTargetStatus();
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
        if (element == null || element.isDie || !Manager.getInstance().gameIsRun)
            return;

        // changeTarget is set to true below and only cleared elsewhere, such as AttackStatus when
        // the target is targetHome, so it makes every pass search again until then.
        if ((element.target == null) || (element.target.modelObject == null) || element.changeTarget)
        {
        	// The old target is cleared first so that findTarget starts with no target.
        	element.target = null;
			element.changeTarget = true;
            element.findTarget();
            // In Defence games the new movement state is chosen here as well, before the range
            // checks below may change it again in the same pass.
            if (GamePlayData.GetInstance().GetSelectGameType () == GameType.Defence) {
				element.controller.locked = false;
				// Example: with sprintDistance 5, a target 3 units away gives Sprint, and one 6
				// units away gives Move.
				if(element.target != null && element.target.modelObject != null && element.isSprint && Mathf.Abs(Vector3.Distance(element.modelObject.transform.position,element.target.modelObject.transform.position)) < element.sprintDistance)
				{
					// changeState runs Exit and Enter even when the element is already in that
					// state, and it overwrites previousStatus each time.
					element.getAIMachinel().changeState(SprintStatus.Instance());
				}
				else
				{
					element.getAIMachinel().changeState(MoveStatus.Instance());
				}
			}
        }

        // currentPos is refreshed on every pass that gets this far, whether or not a target was
        // found.
        element.currentPos = element.modelObject.transform.localPosition;
		if(element.target != null && element.target.modelObject != null)
		{
			if(element.actionType != CardUnitType.Air)
			{
				if(AttackAction.calSoldierDistance(element,element.target) <= element.attackAround)
				{
					// When both isSetUp and canAttack are true, SetUp is chosen.
					if(element.isSetUp)
					{
						element.getAIMachinel().changeState(SetUpStatus.Instance());
					}
					else if(element.canAttack)
					{
						element.getAIMachinel().changeState(AttackStatus.Instance());
					}
					if(element.controller != null)
					{
						if(target.GetType().ToString().Equals("Home") || element.actionType != CardUnitType.Air)
						{
							RaycastHit hit;
							Vector3 rayDirection = (element.target.modelObject.transform.position - element.modelObject.transform.position);
							float distance = Mathf.Abs(Vector3.Distance(element.target.modelObject.transform.position,element.modelObject.transform.position));
							// The ray only hits the obstacle layer (mask 1 << layer index), and
							// its length is cut to whole units: a distance of 7.8 casts 7.
							if(Physics.Raycast(element.modelObject.transform.position, rayDirection, out hit,(int)distance, 1 << LayerMask.NameToLayer("obstacle_layer"))){
								GameObject go = hit.collider.gameObject;
								
								if(go.tag == "hump_obstacle" && element.target.actionType != CardUnitType.Air)
								{
									// Returning here leaves the controller's state as it is,
									// because Move and the unlock below are skipped.
									return;
								}

							}
						}
						element.controller.Move(new Vector3(0,0,0));
						element.controller.locked = false;
					}
				}
				else if(element != null && element.target != null && element.modelObject != null && element.target.modelObject != null && element.canMove)
				{
					element.controller.locked = false;
					// Home and Tower targets are matched by runtime type name and are never
					// raycast for, so obstacles never cause those targets to be dropped.
					if(element.actionType != CardUnitType.Air &&!element.target.GetType().ToString().Equals("Home") && !element.target.GetType().ToString().Equals("Tower"))
					{
						RaycastHit hit;
						Vector3 rayDirection = (element.target.modelObject.transform.position - element.modelObject.transform.position);
						float distance = Mathf.Abs(Vector3.Distance(element.target.modelObject.transform.position,element.modelObject.transform.position));
						if(Physics.Raycast(element.modelObject.transform.position, rayDirection, out hit,(int)distance, 1 << LayerMask.NameToLayer("obstacle_layer"))){
							GameObject go = hit.collider.gameObject;
							
							// With the target set to null, the next pass starts a new search
							// because target is null.
							if((go.tag == "hump_obstacle" || go.tag == "sag_obstacle") && !element.isNoAttack)
							{
								element.target = null;
								return;
							}
						}
					}
					element.controller.locked = false;

					if(element.target != null && element.target.modelObject != null && element.isSprint && Mathf.Abs(Vector3.Distance(element.modelObject.transform.position,element.target.modelObject.transform.position)) < element.sprintDistance)
					{
						element.getAIMachinel().changeState(SprintStatus.Instance());
					}
					else
					{
						element.getAIMachinel().changeState(MoveStatus.Instance());
					}
				}
			}
			else
			{
				if(AttackAction.calSoldierDistance(element,element.target) <= element.attackAround)
				{
					if(element.isSetUp)
					{
						element.getAIMachinel().changeState(SetUpStatus.Instance());
					}
					else if(element.canAttack)
					{
						element.getAIMachinel().changeState(AttackStatus.Instance());
					}
					if(element.controller != null)
					{
						if(target.GetType().ToString().Equals("Home") || element.actionType != CardUnitType.Air)
						{
							RaycastHit hit;
							Vector3 rayDirection = (element.target.modelObject.transform.position - element.modelObject.transform.position);
							float distance = Mathf.Abs(Vector3.Distance(element.target.modelObject.transform.position,element.modelObject.transform.position));
							if(Physics.Raycast(element.modelObject.transform.position, rayDirection, out hit,(int)distance, 1 << LayerMask.NameToLayer("obstacle_layer"))){
								GameObject go = hit.collider.gameObject;
								
								if(go.tag == "hump_obstacle" && element.target.actionType != CardUnitType.Air)
								{
									return;
								}
								
							}
						}
						element.controller.Move(new Vector3(0,0,0));
						element.controller.locked = false;
					}
				}
				else if(element != null && element.target != null && element.modelObject != null && element.target.modelObject != null && element.canMove)
				{
					element.controller.locked = false;
					// In this branch actionType is Air, so this condition is false and no obstacle
					// raycast runs for air units.
					if(element.actionType != CardUnitType.Air &&!element.target.GetType().ToString().Equals("Home") && !element.target.GetType().ToString().Equals("Tower"))
					{
						RaycastHit hit;
						Vector3 rayDirection = (element.target.modelObject.transform.position - element.modelObject.transform.position);
						float distance = Mathf.Abs(Vector3.Distance(element.target.modelObject.transform.position,element.modelObject.transform.position));
						if(Physics.Raycast(element.modelObject.transform.position, rayDirection, out hit,(int)distance, 1 << LayerMask.NameToLayer("obstacle_layer"))){
							GameObject go = hit.collider.gameObject;
							
							if((go.tag == "hump_obstacle" || go.tag == "sag_obstacle") && !element.isNoAttack)
							{
								element.target = null;
								return;
							}
						}
					}
					element.controller.locked = false;
					
					if(element.target != null && element.target.modelObject != null && element.isSprint && Mathf.Abs(Vector3.Distance(element.modelObject.transform.position,element.target.modelObject.transform.position)) < element.sprintDistance)
					{
						element.getAIMachinel().changeState(SprintStatus.Instance());
					}
					else
					{
						element.getAIMachinel().changeState(MoveStatus.Instance());
					}
				}

			}

        }
	}
}
