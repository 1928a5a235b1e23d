/*
 * Puts the boss into its weak state and plays a fixed sequence as a coroutine on the boss: a spurt
 * clip, five seconds of a looping coma clip, a wake-up clip and a core-return clip, then it
 * succeeds. OnEnd stops a sequence that is still running and, only for a living boss, calls
 * ExitWeakStatus and idles.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Spine.Unity;
using Spine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("BOSS")]
    public class SpiderWeak : CreatureAction
    {
        private SkeletonAnimation spine;
        private BossController boss;
        private Coroutine weakRoutine;

        public override void OnStart()
        {
            base.OnStart();
            if (boss == null)
            {
                boss = creature as BossController;
            }
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            boss.EnterWeakStatus();
            weakRoutine = boss.StartCoroutine(WeakStatus());
        }

        public override TaskStatus OnUpdate()
        {
            if (isFinished) return TaskStatus.Success;
            else return TaskStatus.Running;
        }
        public override void OnEnd()
        {
            if (weakRoutine != null)
            {
                boss.StopCoroutine(weakRoutine);
                weakRoutine = null;
            }
            if (!boss.isDead)
            {
                boss.ExitWeakStatus();
                boss.Idle("idle");
            }
        }
        private IEnumerator WeakStatus()
        {
            var spurt = spine.state.SetAnimation(0, "posion_spurt", false);
            // Each wait uses the clip's length, so the whole sequence lasts the three clip lengths
            // plus five seconds, and only the coma loop has a fixed time.
            yield return new WaitForSeconds(spurt.Animation.Duration);

            spine.state.SetAnimation(0, "coma", true);
            yield return new WaitForSeconds(5f);

            var wakeUp = spine.state.SetAnimation(0, "wake_up", false);
            yield return new WaitForSeconds(wakeUp.Animation.Duration);

            var coreBack = spine.state.SetAnimation(0, "get_core_back", false);
            yield return new WaitForSeconds(coreBack.Animation.Duration);

            isFinished = true;
        }
    }
}
