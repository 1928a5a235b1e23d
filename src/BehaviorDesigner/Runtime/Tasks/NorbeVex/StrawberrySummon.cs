/*
 * Plays "attack" once, and on the tick its length is exceeded, calls Summon on the Strawberry
 * component and succeeds. With no OnEnd override, this task sets no "idle" clip afterwards.
 */
using BehaviorDesigner.Runtime.Tasks;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom"), TaskDescription("召唤新的随从")]
    public class StrawberrySummon : CreatureAction
    {
        private Strawberry master;
        private SkeletonAnimation spine;
        private float timer;
        private float duration;

        public override void OnStart()
        {
            base.OnStart();
            if (master == null)
            {
                // Strawberry is looked up on the task's transform, while the Spine component comes
                // from Owner.
                master = transform.GetComponent<Strawberry>();
            }
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            timer = 0;
            var track = spine.state.SetAnimation(0, "attack", false);
            duration = track.Animation.Duration;
        }
        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;
                // Summon happens only on the finishing tick, so a completed run calls it once and
                // a run that ends earlier never calls it.
                master.Summon();
            }

            if (isFinished)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }
    }
}
