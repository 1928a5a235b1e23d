/*
 * Holds the boss in a weak state for a fixed seven seconds under the weak skin with a looping
 * stupor clip. It then switches back to the healthy skin and plays a stand-up clip before
 * succeeding. The sequence runs as a coroutine on the boss. OnEnd stops it if it is still running
 * and, for a living boss, calls ExitWeakStatus and idles.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Spine.Unity;
using Spine;
using BehaviorDesigner.Runtime;
using DG.Tweening;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("BOSS")]
    public class TowserWeak : CreatureAction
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
            spine.skeleton.SetSkin("towser_weak");
            // Resets bones and slots to the setup pose after the skin switch, so the new skin's
            // attachments are shown before the clip plays.
            spine.skeleton.SetToSetupPose();
            spine.state.SetAnimation(0, "stuporing_eye_plus", true);
            yield return new WaitForSeconds(7f);

            spine.skeleton.SetSkin("towser_heathy");
            // The same reset is needed after the switch back, or parts of the weak skin could
            // remain visible.
            spine.skeleton.SetToSetupPose();
            // Replaces the looping stupor clip at once, so the wait below covers the whole stand-up.
            TrackEntry standUp = spine.state.SetAnimation(0, "stand_up", false);
            yield return new WaitForSeconds(standUp.Animation.Duration);

            isFinished = true;
        }
    }
}
