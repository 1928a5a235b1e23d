/*
 * Plays "show", "look_around" and "hide" back to back in place, and succeeds once their combined
 * length has passed.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;


namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom"), TaskDescription("原地停留，左顾右盼")]
    public class LookAround : CreatureAction
    {
        private SkeletonAnimation spine;
        private float duration;
        private float timer;
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            timer = 0;

            // The last two clips are queued with zero delay, so the wait is their sum: clips of
            // 0.5, 2.0 and 0.5 s give 3.0 s.
            duration = spine.state.SetAnimation(0, "show", false).Animation.Duration;
            duration += spine.state.AddAnimation(0, "look_around", false, 0).Animation.Duration;
            duration += spine.state.AddAnimation(0, "hide", false, 0).Animation.Duration;
        }

        /// <summary>
        /// There is no OnEnd override here, so unlike the attack tasks, this task sets no "idle"
        /// clip when it ends.
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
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
    }

}
