/*
 * Plays an "alarm" clip followed by a "shout" clip while facing the shared target. When the Spine
 * animation fires its "call_help" event, it sends an "Alert" event to the behavior tree of each
 * allied collider within the creature's alert radius. HandleEvent is subscribed in OnStart and
 * removed in OnEnd. The task succeeds once the combined clip time has passed, and on that tick it
 * copies the shared target into creature.target.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Spine;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class DogShout : CreatureAction
    {
        public SharedTransform target;
        public LayerMask allianceLayer;

        private SkeletonAnimation spine;
        private float timer;
        private float duration;

        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            creature.FlipX(target.Value.position - Owner.transform.position);
            timer = 0;
            duration = 0;
            // "shout" is queued with zero delay after "alarm", so the wait is the sum of both
            // clips: clips of 0.8 s and 1.2 s make the task finish after 2.0 s.
            duration += spine.state.SetAnimation(0, "alarm", false).animation.duration;
            duration += spine.state.AddAnimation(0, "shout", false, 0).animation.duration;
            // Without the matching removal in OnEnd, each rerun would add another handler and send
            // the alerts several times.
            spine.state.Event += HandleEvent;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;

                creature.target = this.target.Value;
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
            spine.state.Event -= HandleEvent;
        }

        private void HandleEvent(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.Data.Name == "call_help")
            {
                Collider2D[] allianceColliders = Physics2D.OverlapCircleAll(this.transform.position, creature.AlertDistance, allianceLayer);

                foreach (Collider2D collider in allianceColliders)
                {
                    // An ally with several colliders inside the circle is alerted once per
                    // collider. Colliders with no BehaviorTree among their parents are skipped.
                    BehaviorTree ally = collider.GetComponentInParent<BehaviorTree>();
                    if (ally == null)
                    {
                        continue;
                    }
                    ally.SendEvent("Alert");
                }
            }
        }
    }
}
