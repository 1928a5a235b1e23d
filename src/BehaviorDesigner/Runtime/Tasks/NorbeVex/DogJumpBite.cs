/*
 * Plays a jump-bite clip toward the target while the rigidbody tweens, easing in over 0.4 seconds,
 * to a point 0.8 units short of the target on the creature's side. The task succeeds once frame
 * time summed in OnUpdate exceeds the clip's length, so the tween and the task end on separate
 * clocks. A living creature idles when the task ends.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class DogJumpBite : CreatureAction
    {
        private SkeletonAnimation spine;
        private float timer;
        private float duration;

        private float biteEndOffset = 0.8f;
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            creature.FlipX(creature.target.position - Owner.transform.position);
            TrackEntry track = spine.state.SetAnimation(0, "bite_jump", false);
            duration = track.Animation.Duration;
            timer = 0;
            Vector3 offset = Vector3.zero;
            Vector3 targetPos = creature.target.position;
            // With the creature at x 5 and the target at x 2, the offset points right, so the
            // tween ends at x 2.8.
            if(targetPos.x < Owner.transform.position.x)
            {
                offset = Vector3.right * biteEndOffset;
            }
            else
            {
                offset = Vector3.left * biteEndOffset;
            }
            creature.body2D.DOMove(creature.target.position + offset, 0.4f).SetEase(Ease.InSine);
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
