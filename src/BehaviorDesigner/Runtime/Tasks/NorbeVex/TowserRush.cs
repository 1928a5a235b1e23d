/*
 * Plays a ready clip, then tweens the rigidbody 40 units over one second in a looping dash along a
 * fixed direction. A BreakableObject hit is broken along that direction and the dash carries on.
 * Any other collision kills the tween and plays a wall-hit clip whose completion ends the task.
 * Reaching the tween's end also succeeds. OnEnd kills a leftover tween, idles a living creature
 * and stores the end time in skillCD.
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
    public class TowserRush : CreatureAction
    {
        public SharedFloat skillCD;
        private SkeletonAnimation spine;

        private Vector2 direction;
        private Tweener rush;
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            creature.FlipX(creature.target.position - transform.position);
            Vector3 targetPos = creature.target.position;
            TrackEntry track = spine.state.SetAnimation(0, "dash_ready", false);
            track.Complete += (TrackEntry a) =>
            {
                spine.state.SetAnimation(0, "dash", true);
                // The direction runs from the creature's position when the ready clip ends to the
                // target position captured at start.
                direction = (targetPos - transform.position).normalized;
                Rush(direction);
            };
        }

        public override TaskStatus OnUpdate()
        {
            if (isFinished) return TaskStatus.Success;
            else return TaskStatus.Running;
        }
        public override void OnEnd()
        {
            if (rush != null)
            {
                rush.Kill();
                rush = null;
            }
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
            skillCD.Value = Time.time;
        }
        public override void OnCollisionEnter2D(Collision2D collision)
        {
            BreakableObject breakObject = collision.gameObject.GetComponentInParent<BreakableObject>();
            if(breakObject!=null)
            {
                breakObject.Breaking(direction);
                return;
            }
            if (!isFinished && rush != null)
            {
                rush.Kill();
            }
            TrackEntry track = spine.state.SetAnimation(0, "dash_on_wall", false);
            track.Complete += (TrackEntry a) =>
            {
                isFinished = true;
            };
        }
        private void Rush(Vector2 targetDirection)
        {
            Vector2 startPos = Owner.transform.position;
            // For example, from (0, 0) with direction (0.6, 0.8), the goal is (24, 32).
            Vector2 targetPos = startPos + targetDirection * 40f;

            rush = creature.body2D.DOMove(targetPos, 1f).OnComplete(() =>
           {
               isFinished = true;
           });
            creature.FlipX(targetDirection);
        }
    }


}
