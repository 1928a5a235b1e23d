/*
 * Runs a dash-and-bite sequence through animation callbacks: a wind-up clip, then a looping dash
 * while the rigidbody tweens toward the target, then a bite clip whose completion sets isFinished.
 * OnUpdate only polls that flag. OnEnd idles a living creature and kills any tween still running,
 * so an interrupted task leaves no tween moving the body.
 */
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class BatBite : CreatureAction
    {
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
            TrackEntry track = spine.state.SetAnimation(0, "ready_attack", false);
            track.Complete += (TrackEntry a) =>
            {
                spine.state.SetAnimation(0, "dash", true);
                Rush();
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
        }
        
        private void Rush()
        {
            // The target position is sampled once here, so the 0.7 second tween heads to where the
            // target stood, not to where it moves afterward.
            Vector3 targetPos = creature.target.position;
            rush = creature.body2D.DOMove(targetPos, 0.7f).OnComplete(() =>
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
            TrackEntry track = spine.state.SetAnimation(0, "attack", false);
            track.Complete += (TrackEntry a) =>
            {
                isFinished = true;
            };
        }
    }
}
