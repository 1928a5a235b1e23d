using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    /// <summary>
    /// Lets the child run while it is inactive or running. Once the child returns Success or
    /// Failure, it does not run again until cdDuration seconds after it finished.
    /// </summary>
    public class CDEvaluator : Decorator
    {
        public float lastTime;
        public float cdDuration;
        private TaskStatus executionStatus = TaskStatus.Inactive;

        public override void OnStart()
        {
            if (Time.time - lastTime >= cdDuration)
            {
                executionStatus = TaskStatus.Inactive;
            }
        }

        public override bool CanExecute()
        {
            // executionStatus is kept across runs, so a finished child stays blocked until OnStart
            // finds the cooldown over.
            return (executionStatus == TaskStatus.Inactive || executionStatus == TaskStatus.Running);
        }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionStatus = childStatus;
            // Records when the child last finished, so a visit that finds it blocked does not
            // restart the cooldown.
            lastTime = Time.time;
        }
        public override void OnEnd()
        {
        }
    }
}
