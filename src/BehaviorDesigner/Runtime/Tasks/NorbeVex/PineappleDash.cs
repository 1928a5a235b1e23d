/*
 * Charges at creature.target in three phases. First "ready_to_dash" plays in place. When it
 * completes, the looping "dash" starts with a 0.5 s Rigidbody2D tween to the target. Finally
 * RushEnd plays "attack", and the task succeeds when that clip completes. RushEnd is reached
 * either when the tween completes or on any collision, and OnEnd kills a tween that is still in
 * flight.
 */
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class PineappleDash : CreatureAction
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

            var track = spine.state.SetAnimation(0, "ready_to_dash", false);
            track.Complete += (TrackEntry a) =>
            {
                spine.state.SetAnimation(0, "dash", true);
                Rush();
            };

        }

        public override TaskStatus OnUpdate()
        {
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

            rush?.Kill();
        }

        public override void OnCollisionEnter2D(Collision2D collision)
        {
            // Every collision, in any phase, calls RushEnd and restarts the "attack" clip.
            RushEnd();
        }

        private void Rush()
        {
            Vector3 targetPos = creature.target.position;
            // The tween time is fixed, so speed grows with distance: a target 5 units away is
            // crossed at 10 units per second. The target position is read when "ready_to_dash"
            // completes, not at task start.
            rush = creature.body2D.DOMove(targetPos, 0.5f).OnComplete(() =>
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

            // On the collision path the tween is killed above; on the completion path rush is
            // already null, so only the clip is set.
            var track = spine.state.SetAnimation(0, "attack", false);
            track.Complete += (TrackEntry a) =>
            {
                isFinished = true;
            };
        }
    }

}
