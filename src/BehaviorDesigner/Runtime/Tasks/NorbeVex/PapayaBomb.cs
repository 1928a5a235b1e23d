/*
 * Faces creature.target, plays the one-shot "attack" clip, and adds up frame time until the clip
 * length is exceeded before reporting Success. OnEnd restores "idle" for a living creature.
 */
using BehaviorDesigner.Runtime.Tasks;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class PapayaBomb : CreatureAction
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

            creature.FlipX(creature.target.position - Owner.transform.position);
            var track = spine.state.SetAnimation(0, "attack", false);
            // duration is read again on every start, so a reused task instance always waits for
            // the clip it just set.
            duration = track.animation.duration;
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                // A zero-length clip finishes the task on the first tick with a positive
                // deltaTime.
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
