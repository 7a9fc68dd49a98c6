/*
 * Composite that runs one chosen child per activation. On the first CanExecute after OnStart, a
 * subclass's DoExecute sets currentChildIndex. The composite keeps running while that index is in
 * range and the last child status is neither Success nor Failure.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
	public class BaseComposites : Composite
	{
		protected int currentChildIndex;
		protected TaskStatus executionStatus;
		//子任务的执行结果
		protected bool isExecute;


		public override void OnStart ()
		{	
			isExecute = false;
		}

		public override int CurrentChildIndex ()
		{
			return this.currentChildIndex;
		}
			
		public override bool CanExecute ()
		{
			if (!isExecute) {
				DoExecute ();
				isExecute = true;
			}

			// If DoExecute sets no index, currentChildIndex keeps its value from the previous run.
			return this.currentChildIndex < children.Count && this.executionStatus != TaskStatus.Success && this.executionStatus != TaskStatus.Failure;
		}

		public override void OnChildExecuted (TaskStatus childStatus)
		{
			this.executionStatus = childStatus;
		}

		public override void OnEnd ()
		{
			// Resetting to Inactive lets the next activation run a child again.
			this.executionStatus = TaskStatus.Inactive;
		}

		protected virtual void DoExecute ()
		{
			
		}
	}
}
