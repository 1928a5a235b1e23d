/*
 * Runs an angry clip, then a looping dash while the rigidbody tweens over 0.8 seconds to where the
 * target stood, then a bite clip whose completion marks success. RushEnd is reached both from the
 * tween's completion and from any 2D collision, and it kills a running tween before the bite
 * starts. When the task ends, a living creature idles, any leftover tween is killed and skillCD
 * receives the current time.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Spine.Unity;
using Spine;
using BehaviorDesigner.Runtime;
using DG.Tweening;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("BOSS")]
    public class SpiderDash : CreatureAction
    {
        public SharedFloat skillCD;

        private SkeletonAnimation spine;
        private Tweener rush;
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            creature.FlipX(creature.target.position - transform.position);
            TrackEntry track = spine.state.SetAnimation(0, "angry", false);
            track.Complete += (TrackEntry a) =>
            {
                spine.state.SetAnimation(0, "dash", true);
                Dash();
            };
        }

        public override TaskStatus OnUpdate()
        {
            if (isFinished) return TaskStatus.Success;
            else return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
            if (rush != null)
            {
                rush.Kill();
            }
            // This runs on every end, whether the dash finished or was interrupted, so the stored
            // time marks the latest attempt.
            skillCD.Value = Time.time;
        }
        public override void OnCollisionEnter2D(Collision2D collision)
        {
            RushEnd();
        }
        private void Dash()
        {
            Vector3 targetPos = creature.target.position;
            rush = creature.body2D.DOMove(targetPos, 0.8f).OnComplete(() =>
           {
               rush = null;
               RushEnd();
           });
            creature.FlipX(targetPos - transform.position);
        }

        private void RushEnd()
        {
            if (!isFinished && rush != null)
            {
                rush.Kill();
                rush = null;
            }
            TrackEntry track = spine.state.SetAnimation(0, "attack_bit", false);
            track.Complete += (TrackEntry a) =>
            {
                isFinished = true;
            };
        }
    }
}
