/*
 * Plays "call" once, calls Summon on the Pomelo component on the tick the clip length is exceeded,
 * and then succeeds. OnEnd idles a living creature and stamps the shared summonCD with Time.time,
 * so that variable holds the time the last run ended.
 */
using BehaviorDesigner.Runtime.Tasks;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom"), TaskDescription("召唤新的随从")]
    public class PomeloSummon : CreatureAction
    {
        public SharedFloat summonCD;
        private Pomelo master;
        private SkeletonAnimation spine;
        private float timer;
        private float duration;

        public override void OnStart()
        {
            base.OnStart();
            if (master == null)
            {
                master = transform.GetComponent<Pomelo>();
            }
            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }
            
            timer = 0;
            var track = spine.state.SetAnimation(0, "call", false);
            duration = track.Animation.Duration;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;
                // Summon and the finish happen on the same tick. A run that ends earlier still
                // stamps summonCD in OnEnd without having summoned.
                master.Summon();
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

            summonCD.Value = Time.time;
        }
    }
}
