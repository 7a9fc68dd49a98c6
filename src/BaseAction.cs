/*
 * Behavior tree action base that, once per OnStart, waits waitDurationBefore seconds, runs
 * DoExecute a single time, then keeps reporting Running for waitDurationAfter more seconds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class BaseAction : Action {
    public float waitDurationBefore;
    public float waitDurationAfter;
    private float startTime;
    private float pauseTime;

    private TaskStatus executionStatus;
    private bool isExecuted;

    public override void OnStart()
    {
        startTime = Time.time;
        isExecuted = false;
    }

    public override TaskStatus OnUpdate()
    {
    	if(Time.time < startTime + waitDurationBefore)
		{
			return TaskStatus.Running;
		}
		
		if(!isExecuted)
		{
			// The result is cached so that the trailing wait ends by returning what DoExecute
			// gave, not a fresh call.
			executionStatus = DoExecute();
			isExecuted = true;
		}
		
		if(Time.time < startTime + waitDurationBefore  + waitDurationAfter)
		{
			return TaskStatus.Running;
		}
		
        return executionStatus;
    }

    public virtual TaskStatus DoExecute()
    {
		return TaskStatus.Success;
    }
}
