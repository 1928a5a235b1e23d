/*
 * Plays "sing_HP" once, and on the tick its length is exceeded, calls Summon on the PeachMinister
 * component and succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom"), TaskDescription("召唤新的随从")]
    public class PeachSummon : CreatureAction
    {
        private PeachMinister peach;
        private SkeletonAnimation spine;
        private float timer;
        private float duration;

        public override void OnStart()
        {
            base.OnStart();
            if (peach == null)
            {
                // PeachMinister is looked up on the task's transform, while the Spine component
                // comes from Owner.
                peach = transform.GetComponent<PeachMinister>();
            }
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            
            timer = 0;
            var track = spine.state.SetAnimation(0, "sing_HP", false);
            duration = track.Animation.Duration;
        }
        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;
                // Summon runs on the finishing tick itself, so a completed run summons once and a
                // run that ends before the clip is over summons nothing.
                peach.Summon();
            }

            if (isFinished)
            {
                return TaskStatus.Success;
            }

            // There is no OnEnd override here, so this task sets no "idle" clip afterwards.
            return TaskStatus.Running;
        }
    }
}
