/*
 * Behavior tree action that succeeds only when upBaseLv on the battlefield data returns true.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

[TaskName("升级基地")]
public class UpBaseLvAction : BaseAction
{
	public override TaskStatus DoExecute()
	{	

		if (Manager.getInstance().getBattlefieldData().upBaseLv())
			return TaskStatus.Success;
		return TaskStatus.Failure;	
	}
	
}
