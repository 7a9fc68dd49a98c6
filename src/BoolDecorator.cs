/*
 * Decorator that computes a bool once per activation and shares it with the tree before its child
 * runs.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


public class BoolDecorator : Decorator
{
	private TaskStatus executionStatus;
	//子任务的执行结果
	public bool value;

	private bool isExecute;

	public override void OnStart ()
	{	
		isExecute = false;
	}

	public override bool CanExecute ()
	{
		if (!isExecute) {
			DoExecute ();
			// DoExecute runs first, so the global holds this activation's value and not a stale
			// one. ExtIfElse reads it under the same name.
			GlobalVariables.Instance.SetVariableValue ("boolTmp", value);
			isExecute = true;
		}

		// The child may run while its status is Running or Inactive. A finished child ends the
		// decorator.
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
