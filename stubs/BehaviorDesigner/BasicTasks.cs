// Stand-in for Behavior Designer's built-in tasks that tree data uses: composites (Sequence, Selector, Parallel),
// the Inverter decorator and basic tasks (Wait, Idle, HasReceivedEvent, CompareSharedBool, SetSharedBool).
// Kept in their own namespace so that no project file sees these names; tree data names them by simple name.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Basic
{
    public class Sequence : Composite
    {
        int currentChildIndex;
        TaskStatus executionStatus = TaskStatus.Inactive;

        public override int CurrentChildIndex() { return currentChildIndex; }
        public override bool CanExecute() { return currentChildIndex < children.Count && executionStatus != TaskStatus.Failure; }
        public override void OnChildExecuted(TaskStatus childStatus) { currentChildIndex++; executionStatus = childStatus; }
        public override void OnConditionalAbort(int childIndex) { currentChildIndex = childIndex; executionStatus = TaskStatus.Inactive; }
        public override void OnEnd() { executionStatus = TaskStatus.Inactive; currentChildIndex = 0; }
    }

    public class Selector : Composite
    {
        int currentChildIndex;
        TaskStatus executionStatus = TaskStatus.Inactive;

        public override int CurrentChildIndex() { return currentChildIndex; }
        public override bool CanExecute() { return currentChildIndex < children.Count && executionStatus != TaskStatus.Success; }
        public override void OnChildExecuted(TaskStatus childStatus) { currentChildIndex++; executionStatus = childStatus; }
        public override void OnConditionalAbort(int childIndex) { currentChildIndex = childIndex; executionStatus = TaskStatus.Inactive; }
        public override void OnEnd() { executionStatus = TaskStatus.Inactive; currentChildIndex = 0; }
    }

    // Runs every child each tick: fails as soon as one child fails, succeeds when all have succeeded.
    public class Parallel : Composite
    {
        TaskStatus[] executionStatus = new TaskStatus[0];

        public override void OnStart() { executionStatus = new TaskStatus[children.Count]; }
        public override bool CanRunParallelChildren() { return true; }
        public override void OnChildStarted(int childIndex) { executionStatus[childIndex] = TaskStatus.Running; }
        public override void OnChildExecuted(int childIndex, TaskStatus childStatus) { executionStatus[childIndex] = childStatus; }

        public override TaskStatus OverrideStatus(TaskStatus status)
        {
            bool childrenComplete = true;
            foreach (TaskStatus s in executionStatus)
            {
                if (s == TaskStatus.Running) childrenComplete = false;
                else if (s == TaskStatus.Failure) return TaskStatus.Failure;
            }
            return childrenComplete ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd() { for (int i = 0; i < executionStatus.Length; i++) executionStatus[i] = TaskStatus.Inactive; }
    }

    public class Inverter : Decorator
    {
        TaskStatus executionStatus = TaskStatus.Inactive;

        public override bool CanExecute() { return executionStatus == TaskStatus.Inactive || executionStatus == TaskStatus.Running; }
        public override void OnChildExecuted(TaskStatus childStatus) { executionStatus = childStatus; }
        public override TaskStatus Decorate(TaskStatus status)
        {
            if (status == TaskStatus.Success) return TaskStatus.Failure;
            if (status == TaskStatus.Failure) return TaskStatus.Success;
            return status;
        }
        public override void OnEnd() { executionStatus = TaskStatus.Inactive; }
    }

    public class Wait : Action
    {
        public SharedFloat waitTime = 1;
        public SharedBool randomWait = false;
        public SharedFloat randomWaitMin = 1;
        public SharedFloat randomWaitMax = 1;
        float waitDuration, startTime;

        public override void OnStart()
        {
            startTime = Time.time;
            waitDuration = randomWait.Value ? UnityEngine.Random.Range(randomWaitMin.Value, randomWaitMax.Value) : waitTime.Value;
        }

        public override TaskStatus OnUpdate()
        {
            return startTime + waitDuration < Time.time ? TaskStatus.Success : TaskStatus.Running;
        }
    }

    public class Idle : Action
    {
        public override TaskStatus OnUpdate() { return TaskStatus.Running; }
    }

    // Succeeds while an event of that name was sent to the tree since this task started listening.
    public class HasReceivedEvent : Conditional
    {
        public SharedString eventName = "";
        bool eventReceived, registered;

        public override void OnStart()
        {
            if (!registered)
            {
                Owner.RegisterEvent(eventName.Value, ReceivedEvent);
                registered = true;
            }
        }

        public override TaskStatus OnUpdate() { return eventReceived ? TaskStatus.Success : TaskStatus.Failure; }

        public override void OnEnd()
        {
            if (eventReceived)
            {
                Owner.UnregisterEvent(eventName.Value, ReceivedEvent);
                registered = false;
            }
            eventReceived = false;
        }

        public override void OnBehaviorComplete()
        {
            Owner.UnregisterEvent(eventName.Value, ReceivedEvent);
            registered = false;
            eventReceived = false;
        }

        void ReceivedEvent() { eventReceived = true; }
    }

    public class CompareSharedBool : Conditional
    {
        public SharedBool variable;
        public SharedBool compareTo;

        public override TaskStatus OnUpdate() { return variable.Value == compareTo.Value ? TaskStatus.Success : TaskStatus.Failure; }
    }

    public class SetSharedBool : Action
    {
        public SharedBool targetValue;
        public SharedBool targetVariable;

        public override TaskStatus OnUpdate() { targetVariable.Value = targetValue.Value; return TaskStatus.Success; }
    }
}
