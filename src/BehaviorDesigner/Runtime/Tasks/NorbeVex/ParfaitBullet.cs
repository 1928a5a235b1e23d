/*
 * Faces creature.target, plays "attack" once and succeeds after the clip's length has built up in
 * timer. A creature that is still alive is returned to "idle" when the task ends.
 */
using BehaviorDesigner.Runtime.Tasks;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class ParfaitBullet : CreatureAction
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

            // Facing uses the target's position at start only.
            creature.FlipX(creature.target.position - Owner.transform.position);

            var track = spine.state.SetAnimation(0, "attack", false);
            duration = track.animation.duration;
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            // timer is reset in OnStart, so each run waits the full clip. For example, a 0.75 s
            // clip at 30 fps finishes on the 23rd tick, at about 0.767 s.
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
