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
        public string FriendlyName { get { return friendlyName; } set { friendlyName = value; } }
        public int ID { get { return id; } set { id = value; } }
        public ParentTask ParentTask { get { return parent; } }
        public TaskStatus Status { get { return runStatus == TaskStatus.Running ? TaskStatus.Running : lastStatus; } }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnLateUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnEnd() { }
        public virtual void OnPause(bool paused) { }
        public virtual void OnBehaviorRestart() { }
        public virtual void OnBehaviorComplete() { }
        public virtual void OnReset() { }
        public virtual float GetPriority() { return 0; }
        public virtual void OnCollisionEnter2D(Collision2D collision) { }
        public virtual void OnCollisionExit2D(Collision2D collision) { }
        public virtual void OnTriggerEnter2D(Collider2D other) { }
        public virtual void OnTriggerExit2D(Collider2D other) { }

        public T GetComponent<T>() { return ownerGameObject.GetComponent<T>(); }
        public Coroutine StartCoroutine(IEnumerator routine) { return owner.StartCoroutine(routine); }
        public void StopCoroutine(Coroutine routine) { owner.StopCoroutine(routine); }
        public void StopAllCoroutines() { owner.StopAllCoroutines(); }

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

        public virtual int MaxChildren() { return int.MaxValue; }
        public virtual bool CanRunParallelChildren() { return false; }
        public virtual int CurrentChildIndex() { return 0; }
        public virtual bool CanExecute() { return true; }
        public virtual TaskStatus Decorate(TaskStatus status) { return status; }
        public virtual void OnChildExecuted(TaskStatus childStatus) { }
        public virtual void OnChildExecuted(int childIndex, TaskStatus childStatus) { OnChildExecuted(childStatus); }
        public virtual void OnChildStarted() { }
        public virtual void OnChildStarted(int childIndex) { OnChildStarted(); }
        public virtual TaskStatus OverrideStatus(TaskStatus status) { return status; }
        public virtual TaskStatus OverrideStatus() { return TaskStatus.Running; }
        public virtual bool CanReevaluate() { return false; }
        public virtual bool OnReevaluationStarted() { return false; }
        public virtual void OnReevaluationEnded(TaskStatus status) { }
        public virtual void OnConditionalAbort(int childIndex) { }

        public void AddChild(Task child, int index)
        {
            children.Insert(Math.Min(index, children.Count), child);
        }
    }

    public abstract class Decorator : ParentTask
    {
        public override int MaxChildren() { return 1; }
    }

    public abstract class Composite : ParentTask
    {
        public AbortType abortType = AbortType.None;

        public AbortType AbortType { get { return abortType; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TaskCategoryAttribute : Attribute
    {
        public readonly string mCategory;
        public TaskCategoryAttribute(string category) { mCategory = category; }
        public string Category { get { return mCategory; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TaskDescriptionAttribute : Attribute
    {
        public readonly string mDescription;
        public TaskDescriptionAttribute(string description) { mDescription = description; }
        public string Description { get { return mDescription; } }
    }
}
