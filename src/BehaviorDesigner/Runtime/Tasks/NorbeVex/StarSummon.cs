/*
 * Rolls the creature toward creature.target in a coroutine. "roll_start" plays in place; then the
 * looping "roll" runs while the Rigidbody2D is tweened 8 units along the starting direction over 1
 * s; then "roll_end" plays before the task succeeds. OnUpdate only checks isFinished. OnEnd idles
 * a living creature and stops the coroutine if it is still running.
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
    public class StarSummon : CreatureAction
    {
        private SkeletonAnimation spine;
        private Coroutine rollRoutine;

        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            creature.FlipX(creature.target.position - Owner.transform.position);
            Vector3 direction = (creature.target.position - transform.position).normalized;
            rollRoutine = creature.StartCoroutine(RollAndSummon(direction));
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

                if (rollRoutine != null)
                {
                    creature.StopCoroutine(rollRoutine);
                }
            }
        }

        private IEnumerator RollAndSummon(Vector3 direction)
        {
            var start = spine.state.SetAnimation(0, "roll_start", false);
            yield return new WaitForSeconds(start.Animation.Duration);
            spine.state.SetAnimation(0, "roll", true);
            // With a direction of (0.6, 0.8), the body moves by (4.8, 6.4) from where it stands at
            // this moment.
            creature.body2D.DOMove(transform.position + direction * 8, 1f).SetEase(Ease.InSine);

            // The 1 s wait matches the tween time, so "roll_end" starts as the move completes.
            yield return new WaitForSeconds(1);
            var end = spine.state.SetAnimation(0, "roll_end", false);

            yield return new WaitForSeconds(end.Animation.Duration);

            isFinished = true;
            rollRoutine = null;
        }
    }
}
