/*
 * Turns the creature toward its target, plays the one-shot attack clip and succeeds once frame
 * time summed in OnUpdate exceeds the clip's length; a living creature idles when the task ends.
 * Components are looked up on the first start and reused on later runs of the same task.
 */
using BehaviorDesigner.Runtime.Tasks;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class CantaloupeAttack : CreatureAction
    {
        private Cantaloupe canta;
        private SkeletonAnimation spine;

        private float timer;
        private float duration;
        public override void OnStart()
        {
            base.OnStart();
            if (canta == null)
            {
                canta = Owner.GetComponent<Cantaloupe>();
            }
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            creature.FlipX(creature.target.position - Owner.transform.position);
            TrackEntry track = spine.state.SetAnimation(0, "attack", false);
            // The duration is read right after the clip is set, so the wait matches that clip.
            duration = track.animation.duration;
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;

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
