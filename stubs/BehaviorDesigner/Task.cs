// Stand-in for Behavior Designer's task model (BehaviorDesigner.Runtime.Tasks): Task and its kinds, TaskStatus, the
// attributes. The tree that runs them is BehaviorDesigner.Runtime.Behavior.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public enum AbortType { None, Self, LowerPriority, Both }

    public abstract class Task
    {
        public string friendlyName = "";
        public int id;

        // Set by the tree runner.
        internal Behavior owner;
        internal GameObject ownerGameObject;
        internal Transform ownerTransform;
        internal ParentTask parent;
        internal int indexInParent;
        internal TaskStatus runStatus = TaskStatus.Inactive;
        internal TaskStatus lastStatus = TaskStatus.Inactive;
        internal int finishedTick = -1;

        public Behavior Owner { get { return owner; } set { owner = value; } }
        public GameObject gameObject { get { return ownerGameObject; } }
        public Transform transform { get { return ownerTransform; } }
        public ParentTask ParentTask { get { return parent; } }
        public TaskStatus Status { get { return runStatus == TaskStatus.Running ? TaskStatus.Running : lastStatus; } }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnEnd() { }
        public virtual void OnPause(bool paused) { }
        public virtual void OnBehaviorRestart() { }
        public virtual void OnBehaviorComplete() { }
        public virtual void OnCollisionEnter2D(Collision2D collision) { }
        public virtual void OnCollisionExit2D(Collision2D collision) { }
        public virtual void OnTriggerEnter2D(Collider2D other) { }
        public virtual void OnTriggerExit2D(Collider2D other) { }

        public T GetComponent<T>() { return ownerGameObject.GetComponent<T>(); }
        public Coroutine StartCoroutine(IEnumerator routine) { return owner.StartCoroutine(routine); }

        public override string ToString()
        {
            return string.IsNullOrEmpty(friendlyName) ? GetType().Name : friendlyName;
        }
    }

    public abstract class Action : Task
    {
    }

    public abstract class Conditional : Task
    {
    }

    public abstract class ParentTask : Task
    {
        protected List<Task> children = new List<Task>();

        // Runner bookkeeping for one run of this parent.
        internal TaskStatus childStatus = TaskStatus.Inactive;
        internal readonly HashSet<Task> finishedChildren = new HashSet<Task>();

        public List<Task> Children { get { return children; } set { children = value; } }

        public virtual bool CanRunParallelChildren() { return false; }
        public virtual int CurrentChildIndex() { return 0; }
        public virtual bool CanExecute() { return true; }
        public virtual TaskStatus Decorate(TaskStatus status) { return status; }
        public virtual void OnChildExecuted(TaskStatus childStatus) { }
        public virtual void OnChildExecuted(int childIndex, TaskStatus childStatus) { OnChildExecuted(childStatus); }
        public virtual void OnChildStarted() { }
        public virtual void OnChildStarted(int childIndex) { OnChildStarted(); }
        public virtual TaskStatus OverrideStatus(TaskStatus status) { return status; }
        public virtual void OnConditionalAbort(int childIndex) { }
    }

    public abstract class Decorator : ParentTask
    {
    }

    public abstract class Composite : ParentTask
    {
        public AbortType abortType = AbortType.None;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TaskCategoryAttribute : Attribute
    {
        public readonly string mCategory;
        public TaskCategoryAttribute(string category) { mCategory = category; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TaskDescriptionAttribute : Attribute
    {
        public readonly string mDescription;
        public TaskDescriptionAttribute(string description) { mDescription = description; }
    }
}
