/*
 * Steers the creature to a point BesiegeRange away from the target along x, on the side the
 * creature currently stands. The run order is reissued each update, so the goal follows a moving
 * target. The run callback sets isFinished, and the task fails at once if the target is lost.
 */
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Steering")]
    [TaskDescription("往目标移动到近战距离")]
    public class Chase : CreatureAction
    {

        private Vector3 offset;
        public override void OnStart()
        {
            base.OnStart();
            if (NoTarget)
            {
                return;
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (NoTarget)
            {
                return TaskStatus.Failure;
            }
            if (!isFinished)
            {
                // 根据不同位置绕后攻击
                Vector3 targetPos = creature.target.position;
                // For example, with the target at x 2, the creature at x 5 and BesiegeRange 1, the
                // goal is x 3.
                if (targetPos.x < transform.position.x)
                {
                    offset = Vector3.right * creature.BesiegeRange;
                }
                else
                {
                    offset = Vector3.left * creature.BesiegeRange;
                }
                creature.Run(creature.target.position + offset, () =>
               {
                   isFinished = true;
               }, "run");
            }
            if (isFinished) return TaskStatus.Success;
            else return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }
    }
}
