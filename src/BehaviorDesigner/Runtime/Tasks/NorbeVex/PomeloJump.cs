/*
 * Faces creature.target, plays the one-shot "attack" clip and succeeds after its length has
 * passed. OnEnd idles a living creature and writes the current Time.time into the shared jumpCD,
 * so that variable holds the time the last run ended.
 */
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class PomeloJump : CreatureAction
    {
        public SharedFloat jumpCD;
        private SkeletonAnimation spine;
        private Pomelo pomelo;
        private float timer;
        private float duration;
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            if (pomelo == null)
            {
                pomelo = Owner.GetComponent<Pomelo>();
            }

            creature.FlipX(creature.target.position - Owner.transform.position);
            var track = spine.state.SetAnimation(0, "attack", false);
            duration = track.Animation.Duration;
            // timer restarts at zero on each start, so every run waits the full clip.
            timer = 0;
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

            // The stamp is written whether or not the creature is dead, because it sits outside
            // the isDead check.
            jumpCD.Value = Time.time;
        }
    }

}
