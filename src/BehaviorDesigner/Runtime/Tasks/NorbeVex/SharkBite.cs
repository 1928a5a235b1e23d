/*
 * Runs a bite combo as a coroutine on the creature. "ready_to_dash" plays in place, then three
 * "dash" clips each tween the body 1.5 units in the starting direction, then "tied" loops for 2.5
 * s before the task succeeds. OnUpdate only checks isFinished. OnEnd idles a living creature and
 * stops the coroutine if it is still running.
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
    public class SharkBite : CreatureAction
    {
        private SkeletonAnimation spine;
        private Coroutine biteRoutine;

        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            creature.FlipX(creature.target.position - Owner.transform.position);
            // The direction is fixed at start. The 1.5 scale gives 1.5 units per dash, or 4.5
            // units over the three dashes.
            Vector3 direction = (creature.target.position - transform.position).normalized * 1.5f;
            biteRoutine = creature.StartCoroutine(BiteAndDash(direction));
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

                if (biteRoutine != null)
                {
                    creature.StopCoroutine(biteRoutine);
                }
            }
        }

        private IEnumerator BiteAndDash(Vector3 direction)
        {
            var ready = spine.state.SetAnimation(0, "ready_to_dash", false);
            yield return new WaitForSeconds(ready.Animation.Duration);

            for (int i = 0; i < 3; i++)
            {
                var track = spine.state.SetAnimation(0, "dash", false);
                float duration = track.Animation.Duration;
                // Each step starts from the current position and lasts exactly as long as the
                // clip. With a 0.5 s ready clip and 0.4 s dash clips, the run takes 0.5 + 1.2 +
                // 2.5 = 4.2 s.
                creature.body2D.DOMove(transform.position + direction, duration).SetEase(Ease.InSine);
                yield return new WaitForSeconds(duration);
            }

            spine.state.SetAnimation(0, "tied", true);

            yield return new WaitForSeconds(2.5f);

            isFinished = true;
            biteRoutine = null;
        }
    }
}
