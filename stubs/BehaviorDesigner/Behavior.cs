// Stand-in for Behavior Designer 1.5's Behavior and BehaviorTree: the component that runs a
// behaviour tree. The tree comes from its ExternalBehavior (built from the asset's text when the
// behaviour first ticks, each task's OnAwake then called) and is ticked every frame in Update,
// as Behavior Designer runs it: a task gets OnStart when it starts; a leaf returns its status
// from OnUpdate; a parent, while CanExecute, runs the child at CurrentChildIndex and is told its
// status through OnChildExecuted, and ends with the last child's status (Failure if none ran);
// a task that returns Running is resumed there next frame (its parents' CanExecute is not asked
// again meanwhile); a finished task gets OnEnd. When the root finishes the tree stops, or starts
// again next frame if restartWhenComplete is set. Disabling the component ends the running tasks;
// enabling it again starts the tree over.
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
    public abstract class Behavior : MonoBehaviour
    {
        public bool restartWhenComplete;
        ExternalBehavior m_External;
        Task m_Root;
        bool m_Done;

        /// <summary>The tree to run; setting it stops the current one.</summary>
        public ExternalBehavior ExternalBehavior
        {
            get => m_External;
            set
            {
                Stop(m_Root);
                m_Root = null;
                m_Done = false;
                m_External = value;
            }
        }

        void Update()
        {
            if (m_Done || m_External == null) return;
            if (m_Root == null)
            {
                try { m_Root = m_External.BuildTree(); }
                catch (Exception e)
                {
                    Debug.LogError("Behavior tree " + m_External.name + ": " + e.Message);
                    m_Done = true;
                    return;
                }
                AwakeTasks(m_Root);
            }
            if (Run(m_Root) != TaskStatus.Running && !restartWhenComplete) m_Done = true;
        }

        void OnDisable()
        {
            Stop(m_Root);
            m_Done = false;
        }

        static void AwakeTasks(Task task)
        {
            task.OnAwake();
            if (task is ParentTask p) foreach (Task c in p.Children) AwakeTasks(c);
        }

        static TaskStatus Run(Task task)
        {
            if (!task.m_Running)
            {
                task.m_Running = true;
                task.OnStart();
            }
            TaskStatus status;
            if (task is ParentTask parent)
            {
                while (true)
                {
                    Task child = parent.m_RunningChild;
                    if (child == null)
                    {
                        if (!parent.CanExecute()) break;
                        int i = parent.CurrentChildIndex();
                        if (i < 0 || i >= parent.Children.Count) break;
                        child = parent.Children[i];
                    }
                    TaskStatus s = Run(child);
                    if (s == TaskStatus.Running)
                    {
                        parent.m_RunningChild = child;
                        return TaskStatus.Running;
                    }
                    parent.m_RunningChild = null;
                    parent.m_ChildStatus = s;
                    parent.OnChildExecuted(s);
                }
                status = parent.m_ChildStatus == TaskStatus.Inactive ? TaskStatus.Failure : parent.m_ChildStatus;
                parent.m_ChildStatus = TaskStatus.Inactive;
            }
            else
            {
                status = task.OnUpdate();
                if (status == TaskStatus.Running) return status;
            }
            task.m_Running = false;
            task.OnEnd();
            return status;
        }

        /// <summary>Ends the running tasks of a tree, innermost first.</summary>
        static void Stop(Task task)
        {
            if (task == null || !task.m_Running) return;
            if (task is ParentTask p)
            {
                Stop(p.m_RunningChild);
                p.m_RunningChild = null;
                p.m_ChildStatus = TaskStatus.Inactive;
            }
            task.m_Running = false;
            task.OnEnd();
        }
    }

    public class BehaviorTree : Behavior { }
}
