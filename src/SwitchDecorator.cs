/*
 * Int counterpart of BoolDecorator: DoExecute computes value once per activation.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


public class SwitchDecorator : Decorator
{
	private TaskStatus executionStatus;
	//子任务的执行结果
	public int value;
	
	private bool isExecute;
	
	public override void OnStart ()
	{	
		isExecute = false;
	}
	
	public override bool CanExecute ()
	{
		if (!isExecute) {
			DoExecute ();
			// The value is published under "intTmp", which ExtSwitch reads, after DoExecute so it
			// is current.
			GlobalVariables.Instance.SetVariableValue ("intTmp", value);
			isExecute = true;
		}
		
		// As in BoolDecorator, the child runs until it reports a finished status; OnEnd resets
		// that status for the next activation.
		return this.executionStatus == TaskStatus.Running || this.executionStatus == TaskStatus.Inactive;
	}
	
	public override void OnChildExecuted (TaskStatus childStatus)
	{
		this.executionStatus = childStatus;
	}
	
	public override void OnEnd ()
	{
		this.executionStatus = TaskStatus.Inactive;
	}
	
	public virtual void DoExecute ()
	{
		
	}
}
