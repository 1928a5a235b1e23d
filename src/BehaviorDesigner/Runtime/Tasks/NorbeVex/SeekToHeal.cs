/*
 * Moves the creature toward a shared target object and then heals it. StartHeal is triggered by
 * coming within healDistance or through the callback given to Run. It sets isStop, plays "sing_HP"
 * and starts a coroutine on the creature. That coroutine waits for the clip length, applies a
 * SkillHeal of healValue to the target's CreatureController and marks the task finished. OnUpdate
 * returns Running through that wait, and returns Failure on any tick where NoTarget is true.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class SeekToHeal : CreatureAction
    {
        public SharedGameObject target;
        public SharedFloat skillCD;

        public float healDistance;
        public float healValue;

        private SkeletonAnimation spine;
        private bool isStop;

        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            isStop = false;
        }

        public override TaskStatus OnUpdate()
        {
            if (NoTarget)
            {
                return TaskStatus.Failure;
            }

            var distance = Vector3.Distance(transform.position, target.Value.transform.position);
            // The comparison is strict: with healDistance 2, a distance of 1.9 starts the heal on
            // this tick and 2.0 does not.
            if (distance < healDistance && !isStop)
            {
                StartHeal();
            }

            if (!isStop)
            {
                // Run is only called while isStop is still false. Once StartHeal has run, the
                // creature is not sent moving again.
                creature.Run(target.Value.transform.position, StartHeal, "run");
            }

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
            }
        }

        private void StartHeal()
        {
            isStop = true;
            creature.Idle("idle");
            var track = spine.state.SetAnimation(0, "sing_HP", false);
            // The coroutine runs on the creature and OnEnd does not stop it, so the heal still
            // lands after the wait even if the task has ended by then.
            creature.StartCoroutine(HealingTarget(track.animation.duration));
        }

        private IEnumerator HealingTarget(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            var heal = new SkillHeal(healValue);
            heal.OnCast(target.Value.GetComponentInChildren<CreatureController>());
            isFinished = true;
        }
    }
}
