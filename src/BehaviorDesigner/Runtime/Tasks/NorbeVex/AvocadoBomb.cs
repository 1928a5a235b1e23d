/*
 * Turns the creature toward its target, plays the one-shot attack clip and succeeds once frame
 * time summed in OnUpdate exceeds the clip's length; when the task ends, a living creature goes
 * back to idle. The target must be set at start, since its position is read without a null check.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using Spine.Unity;
using Spine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class AvocadoBomb : CreatureAction
    {
        private SkeletonAnimation spine;
        private float timer;
        private float duration;

        public override void OnStart()
        {
            base.OnStart();
            if(spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            creature.FlipX(creature.target.position - Owner.transform.position);
            TrackEntry track = spine.state.SetAnimation(0, "attack", false);
            duration = track.animation.duration;
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;

            // The test is strictly greater, so with a 0.5 second clip the summed time must pass
            // 0.5 before the task reports Success.
            if (timer > duration)
            {
                isFinished = true;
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
