/*
 * Runs a two-stage roll. "roll_start" plays in place, and when it completes, the looping "roll"
 * starts together with a MonsterDash tween toward where the target stood when the task began. A
 * collision during the tween kills it, plays "roll_end", and the task succeeds when that clip
 * completes. If the tween reaches its end first, the base completion handler finishes the task
 * without "roll_end".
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
    public class LitchiDash : MonsterDash
    {
        private SkeletonAnimation spine;
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            creature.FlipX(creature.target.position - transform.position);
            var targetPosition = creature.target.position;

            var track = spine.state.SetAnimation(0, "roll_start", false);
            track.Complete += (TrackEntry a) =>
            {
                spine.state.SetAnimation(0, "roll", true);
                // The direction runs from the creature's position at completion time to the saved
                // point, so movement during "roll_start" does not change where the roll aims.
                Rush((targetPosition - transform.position).normalized);
            };
        }
        public override void OnCollisionEnter2D(Collision2D collision)
        {
            // Before the rush (during "roll_start") or after it, a hit changes nothing.
            if (rush == null)
            {
                return;
            }
            if (!isFinished)
            {
                rush.Kill();
                rush = null;
            }

            var track = spine.state.SetAnimation(0, "roll_end", false);
            track.Complete += (TrackEntry a) =>
            {
                isFinished = true;
            };
        }
    }
}
