/*
 * Plays a jump clip and then a hand-cut attack clip as a coroutine on the creature, waiting each
 * clip's own length, and succeeds once both have played. OnEnd stops a coroutine that is still
 * running, so an interrupted task never sets isFinished later. It also idles a living creature and
 * writes the end time into skillCD.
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
    public class SpiderJump : CreatureAction
    {
        public SharedFloat skillCD;
        private SkeletonAnimation spine;
        private Coroutine jumpRoutine;
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            // The coroutine is started on the creature, so OnEnd stops it on the creature as well.
            jumpRoutine = creature.StartCoroutine(JumpAndBite());
        }

        public override TaskStatus OnUpdate()
        {
            if (isFinished) return TaskStatus.Success;
            else return TaskStatus.Running;
        }
        public override void OnEnd()
        {
            if (jumpRoutine != null)
            {
                creature.StopCoroutine(jumpRoutine);
                jumpRoutine = null;
            }
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
            skillCD.Value = Time.time;
        }
        private IEnumerator JumpAndBite()
        {
            TrackEntry jump = spine.state.SetAnimation(0, "jump", false);
            yield return new WaitForSeconds(jump.Animation.Duration);

            TrackEntry attack = spine.state.SetAnimation(0, "attack_handcut", false);
            yield return new WaitForSeconds(attack.Animation.Duration);
            isFinished = true;
        }
    }
}
