using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    /// <summary>
    /// Lets the child run while it is inactive or running. Once the child returns Success or
    /// Failure, it does not run again.
    /// </summary>
    public class CDEvaluator : Decorator
    {
        public float lastTime;
        public float cdDuration;
        private TaskStatus executionStatus = TaskStatus.Inactive;

        public override void OnStart()
        {
        }

        public override bool CanExecute()
        {
            // executionStatus is kept across runs, so a finished child stays blocked.
            return (executionStatus == TaskStatus.Inactive || executionStatus == TaskStatus.Running);
        }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionStatus = childStatus;
        }
        public override void OnEnd()
        {
            // Records when the decorator last ended.
            lastTime = Time.time;
        }
    }
}
