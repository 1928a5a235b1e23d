/*
 * Plays the one-shot "attack" clip without turning toward any target and adds up frame time until
 * the clip length is exceeded, then succeeds. A creature that is still alive is set back to "idle"
 * when the task ends.
 */
using BehaviorDesigner.Runtime.Tasks;

using Spine.Unity;

using UnityEngine;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class GrapefruitAttack : CreatureAction
    {
        private SkeletonAnimation spine;
        private float timer;
        private float duration;

        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            timer = 0;
            // The clip length is the whole wait. A zero-length clip lets the first tick with a
            // positive deltaTime finish the task.
            duration = spine.state.SetAnimation(0, "attack", false).Animation.Duration;
        }


        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;
            }

            if (isFinished)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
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
