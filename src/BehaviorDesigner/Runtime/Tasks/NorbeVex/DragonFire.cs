/*
 * Turns the creature toward creature.target, plays the one-shot "attack" clip and calls StartFire
 * on the owner's DragonFruit component, then succeeds once the clip length has passed. OnEnd puts
 * a living creature back to "idle" and calls EndFire.
 */
using BehaviorDesigner.Runtime.Tasks;

using Spine.Unity;

using UnityEngine;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class DragonFire : CreatureAction
    {
        private DragonFruit dragon;
        private SkeletonAnimation spine;
        private float timer;
        private float duration;

        public override void OnStart()
        {
            base.OnStart();
            if (dragon == null)
            {
                dragon = Owner.GetComponent<DragonFruit>();
            }
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            creature.FlipX(creature.target.position - Owner.transform.position);

            var track = spine.state.SetAnimation(0, "attack", false);
            duration = track.animation.duration;
            dragon.StartFire();
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            // The comparison is strict. With a 1.01 s clip at 60 fps, the task finishes on the
            // 61st tick, at about 1.017 s.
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
                dragon.EndFire();
            }
        }
    }

}
