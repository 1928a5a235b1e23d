/*
 * Copies the shared transform into the creature's target at start, even when it is null, then
 * succeeds if it is set and fails if it is null.
 */
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Steering")]
    [TaskDescription("更换目标")]
    public class ChangeTarget : CreatureAction
    {
        public SharedTransform target;

        public override void OnStart()
        {
            base.OnStart();
            creature.target = target.Value;
        }

        public override TaskStatus OnUpdate()
        {
            if(target.Value == null) return TaskStatus.Failure;
            else return TaskStatus.Success;
        }
    }
}
