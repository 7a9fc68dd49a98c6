// Stand-in for Behavior Designer 1.5's task classes (BehaviorDesigner.Runtime.Tasks): Task with
// its hooks, the leaf kind Action, ParentTask (children, CanExecute, CurrentChildIndex,
// OnChildExecuted) with Composite and Decorator, BD's own Sequence and Selector composites,
// TaskStatus and the task attributes. BehaviorTree (Behavior.cs) runs them.
using System.Collections.Generic;
using System.Reflection;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public abstract class Task
    {
        string m_FriendlyName;
        // Between OnStart and OnEnd.
        internal bool m_Running;

        /// <summary>The name the editor shows: set in the tree, else [TaskName], else the type's name.</summary>
        public string FriendlyName
        {
            get => m_FriendlyName ?? GetType().GetCustomAttribute<TaskNameAttribute>()?.Name ?? GetType().Name;
            set => m_FriendlyName = value;
        }

        /// <summary>Once, when the behaviour tree is loaded.</summary>
        public virtual void OnAwake() { }
        /// <summary>Each time the task starts running.</summary>
        public virtual void OnStart() { }
        /// <summary>A leaf's work, each tick while it runs; Running keeps it running next frame.</summary>
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        /// <summary>When the task has finished (success or failure) or the tree stops.</summary>
        public virtual void OnEnd() { }
    }

    public abstract class Action : Task { }

    public abstract class ParentTask : Task
    {
        protected List<Task> children = new List<Task>();
        // The child that returned Running last tick, and the last finished child's status.
        internal Task m_RunningChild;
        internal TaskStatus m_ChildStatus;

        internal List<Task> Children => children;

        /// <summary>Whether to run (another) child now.</summary>
        public virtual bool CanExecute() => true;
        /// <summary>The child to run next.</summary>
        public virtual int CurrentChildIndex() => 0;
        /// <summary>A child has finished with this status.</summary>
        public virtual void OnChildExecuted(TaskStatus childStatus) { }
    }

    public abstract class Composite : ParentTask { }
    public abstract class Decorator : ParentTask { }

    [TaskDescription("Runs its children in order until one fails.")]
    public class Sequence : Composite
    {
        int currentChildIndex;
        TaskStatus executionStatus;
        public override int CurrentChildIndex() => currentChildIndex;
        public override bool CanExecute() => currentChildIndex < children.Count && executionStatus != TaskStatus.Failure;
        public override void OnChildExecuted(TaskStatus childStatus) { currentChildIndex++; executionStatus = childStatus; }
        public override void OnEnd() { executionStatus = TaskStatus.Inactive; currentChildIndex = 0; }
    }

    [TaskDescription("Runs its children in order until one succeeds.")]
    public class Selector : Composite
    {
        int currentChildIndex;
        TaskStatus executionStatus;
        public override int CurrentChildIndex() => currentChildIndex;
        public override bool CanExecute() => currentChildIndex < children.Count && executionStatus != TaskStatus.Success;
        public override void OnChildExecuted(TaskStatus childStatus) { currentChildIndex++; executionStatus = childStatus; }
        public override void OnEnd() { executionStatus = TaskStatus.Inactive; currentChildIndex = 0; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class TaskNameAttribute : System.Attribute
    {
        public string Name { get; }
        public TaskNameAttribute(string name) { Name = name; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class TaskDescriptionAttribute : System.Attribute
    {
        public TaskDescriptionAttribute(string description) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class TaskIconAttribute : System.Attribute
    {
        public TaskIconAttribute(string iconPath) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class HelpURLAttribute : System.Attribute
    {
        public HelpURLAttribute(string url) { }
    }
}
