/*
 * Makes the creature jump at creature.target but land short of it. OnStart picks an end point
 * offset by biteEndOffset on the creature's side of the target. A coroutine on the creature then
 * plays "ready_jump_attack", queues "jump_attack" while tweening the body to that point, and
 * succeeds once the jump clip's length has passed. OnEnd idles a living creature and stops the
 * coroutine if it is still running.
 */
using System.Collections;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class SharkJumpBite : CreatureAction
    {
        private SkeletonAnimation spine;
        private Coroutine jumpRoutine;
        private float biteEndOffset = 0.8f;
        
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            creature.FlipX(creature.target.position - Owner.transform.position);

            Vector3 offset = Vector3.zero;
            Vector3 targetPos = creature.target.position;
            // With the creature at x = 5 and the target at x = 2, the offset is +0.8 and the
            // landing point is x = 2.8. Equal x values take the else branch and land 0.8 to the
            // target's left.
            if (targetPos.x < Owner.transform.position.x)
            {
                offset = Vector3.right * biteEndOffset;
            }
            else
            {
                offset = Vector3.left * biteEndOffset;
            }
            Vector3 target = creature.target.position + offset;
            jumpRoutine = creature.StartCoroutine(JumpBite(target));
        }

        public override TaskStatus OnUpdate()
        {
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

                if (jumpRoutine != null)
                {
                    creature.StopCoroutine(jumpRoutine);
                }
            }
        }

        private IEnumerator JumpBite(Vector3 end)
        {
            var ready = spine.state.SetAnimation(0, "ready_jump_attack", false);
            yield return new WaitForSeconds(ready.Animation.Duration);
            var jump = spine.state.AddAnimation(0, "jump_attack", false, 0);
            // The move lasts a fixed 0.6 s, while the wait below uses the clip length. A jump clip
            // shorter than 0.6 s therefore finishes the task while the body is still moving.
            creature.body2D.DOMove(end, 0.6f).SetEase(Ease.InSine);

            yield return new WaitForSeconds(jump.Animation.Duration);
            
            jumpRoutine = null;
            isFinished = true;
        }
    }
}
