/*
 * Holds a boss in a weak state through a coroutine started on the boss: a knock-down clip, five
 * seconds of a looping dazed clip, then a get-up clip, after which the task succeeds. OnStart
 * calls EnterWeakStatus; OnEnd stops the coroutine if it is still running and, for a living boss,
 * calls ExitWeakStatus and idles. The creature is cast to BossController, so the owner's
 * controller must be one.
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
    public class CakeWeak : CreatureAction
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
            var down = spine.state.SetAnimation(0, "2F_hit_the_ice_and_down", false);
            // Each wait uses the clip's own length, so the next clip starts as this one ends.
            yield return new WaitForSeconds(down.Animation.Duration);

            spine.state.SetAnimation(0, "2F_tizzy_loop", true);
            yield return new WaitForSeconds(5f);

            var getUp = spine.state.SetAnimation(0, "2F_get_up", false);
            yield return new WaitForSeconds(getUp.Animation.Duration);

            isFinished = true;
        }
    }
}
