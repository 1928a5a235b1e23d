/*
 * After a one-shot ready clip, starts a coroutine on the Towser that sneezes times times, three by
 * default. Each sneeze faces the target, plays the sneeze clip, stores the target's current
 * position in TargetPos and waits the clip's length. isFinished is set after the last sneeze.
 * OnEnd only stops the coroutine; it does not idle the creature.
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
    public class TowserFire : CreatureAction
    {
        private SkeletonAnimation spine;
        private Towser towser;
        private Coroutine sneezeRoutine;

        public int times = 3;
        public override void OnStart()
        {
            base.OnStart();
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            if (towser == null)
            {
                towser = Owner.GetComponent<Towser>();
            }
            creature.FlipX(creature.target.position - transform.position);
            TrackEntry track = spine.state.SetAnimation(0, "sneeze_ready", false);
            track.Complete += (TrackEntry a) =>
            {
                sneezeRoutine = towser.StartCoroutine(Sneeze());
            };
        }

        public override TaskStatus OnUpdate()
        {
            if (isFinished) return TaskStatus.Success;
            else return TaskStatus.Running;
        }
        public override void OnEnd()
        {
            if (sneezeRoutine != null)
            {
                towser.StopCoroutine(sneezeRoutine);
                sneezeRoutine = null;
            }
        }
        private IEnumerator Sneeze()
        {
            int i = 0;
            // With times at zero or below, the loop is skipped and the task succeeds as soon as
            // the ready clip completes.
            while (i < times)
            {
                creature.FlipX(creature.target.position - transform.position);
                TrackEntry track = spine.state.SetAnimation(0, "sneeze", false);
                towser.TargetPos = creature.target.position;
                yield return new WaitForSeconds(track.Animation.Duration);
                i += 1;
            }
            isFinished = true;
        }
    }
}
