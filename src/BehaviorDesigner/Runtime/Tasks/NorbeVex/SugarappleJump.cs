/*
 * Faces creature.target, plays the one-shot "attack" clip, and succeeds once its length has built
 * up in timer. A living creature is set back to "idle" when the task ends.
 */
using BehaviorDesigner.Runtime.Tasks;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class SugarappleJump : CreatureAction
    {
        public SharedFloat lastTime;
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
            // Facing is set once, from the positions at start.
            creature.FlipX(creature.target.position - Owner.transform.position);

            var track = spine.state.SetAnimation(0, "attack", false);
            duration = track.Animation.Duration;
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            // The comparison is strict. A 1.23 s clip at 60 fps finishes on the 74th tick, at
            // about 1.233 s.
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
