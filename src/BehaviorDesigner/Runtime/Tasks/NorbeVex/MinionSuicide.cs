/*
 * Plays the animation named in the inspector once. It hands the target's position, that clip's
 * length and a completion callback to the owner's SuicideCreature. The task returns Running until
 * SuicideCreature invokes the callback, so the finish time is decided there rather than by a timer
 * here. If the callback is never called, the task never succeeds.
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
    public class MinionSuicide : CreatureAction
    {
        public string animation;
        private SkeletonAnimation spine;
        private SuicideCreature minion;
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            if (minion == null)
            {
                minion = Owner.GetComponent<SuicideCreature>();
            }
            TrackEntry track = spine.state.SetAnimation(0, animation, false);
            // The target position is read once, here, and passed by value.
            minion.Suicide(creature.target.position, track.Animation.Duration, SuicideOver);
        }

        public override TaskStatus OnUpdate()
        {
            if (isFinished)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Running;
            }

        }

        private void SuicideOver()
        {
            isFinished = true;
        }
    }
}
