/*
 * Boss behavior-tree actions that play clips on track 0 of the owner's Spine SkeletonAnimation and
 * succeed once the clip has run its length. Each task fetches the SkeletonAnimation once and
 * caches it. ThornAttack times its clip in a coroutine started on the creature. The two Whatmelon
 * tasks count Time.deltaTime against the clip length and put idle back on in OnEnd.
 * WhatmelonAttack can also slide the body one unit the way the boss faces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    [TaskDescription("突刺攻击")]
    public class ThornAttack : CreatureAction
    {
        /// <summary>
        /// Fetched from Owner on the first OnStart and reused on later runs of the task.
        /// </summary>
        private SkeletonAnimation spine;
        public float delay = .1f;
        private Coroutine attackRoutine;

        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            // The handle is kept so OnEnd can stop the coroutine if the task ends before the clip
            // does.
            attackRoutine = creature.StartCoroutine(DelayAttack());
        }

        public override TaskStatus OnUpdate()
        {
            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (attackRoutine != null)
            {
                // Stopping the coroutine here keeps it from setting isFinished after the task has
                // already ended.
                creature.StopCoroutine(attackRoutine);
                attackRoutine = null;
            }
        }

        IEnumerator DelayAttack()
        {
            yield return new WaitForSeconds(delay);
            TrackEntry track = spine.state.SetAnimation(0, "attack", false);
            // A delay of 0 queues the looping idle right after the attack clip completes.
            spine.state.AddAnimation(0, "idle", true, 0);
            // With delay 0.1 and a 0.8 s clip, isFinished is set about 0.9 s after OnStart.
            yield return new WaitForSeconds(track.Animation.Duration);
            isFinished = true;
        }
    }

    [TaskCategory("Custom")]
    public class WhatmelonAOE : CreatureAction
    {
        public string animationName;
        private SkeletonAnimation spine;
        float duration;
        float timer;

        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            timer = 0;
            TrackEntry track = spine.state.SetAnimation(0, animationName, false);
            // The clip length is the run time, and OnUpdate succeeds on the first frame the timer
            // exceeds it.
            duration = track.Animation.Duration;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;
            }
            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Track 0 goes back to a looping idle whether the task succeeded or was aborted.
            spine.state.SetAnimation(0, "idle", true);
        }
    }

    [TaskCategory("Custom")]
    public class WhatmelonAttack : CreatureAction
    {
        public string animationName;
        public bool isDash;
        private SkeletonAnimation spine;
        float duration;
        float timer;

        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            timer = 0;
            TrackEntry track = spine.state.SetAnimation(0, animationName, false);
            duration = track.Animation.Duration;
            if (isDash)
            {
                Vector3 movement = Vector3.zero;
                // A flipped boss moves one unit along -x, otherwise along +x.
                if (creature.IsFlipX)
                {
                    movement = Vector3.left;
                }
                else
                {
                    movement = Vector3.right;
                }
                // The tween lasts as long as the clip, so the dash ends with the animation. InSine
                // starts slowly and speeds up.
                creature.body2D.DOMove(creature.body2D.transform.position + movement, duration)
                .SetEase(Ease.InSine);
            }
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;
            }
            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            spine.state.SetAnimation(0, "idle", true);
        }
    }
}
