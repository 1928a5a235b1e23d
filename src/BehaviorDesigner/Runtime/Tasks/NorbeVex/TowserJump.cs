/*
 * Chains three clips on track 0 and attaches effects to their completions. After the jump, the
 * player-facing collider is disabled and the creature is moved to the target position taken at
 * start. After the fall, CreateAroundAOE and CreateMelonMinions run. After the landing, the task
 * succeeds. OnEnd re-enables the collider, idles a living creature and records the end time in
 * skillCD.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Spine.Unity;
using Spine;
using BehaviorDesigner.Runtime;
using DG.Tweening;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("BOSS")]
    public class TowserJump : CreatureAction
    {
        public SharedFloat skillCD;
        private SkeletonAnimation spine;
        private Towser towser;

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
            TrackEntry jump = spine.state.SetAnimation(0, "jump", false);
            Vector3 targetPos = creature.target.position;
            jump.Complete += (TrackEntry a) =>
            {
                towser.EnableAgainstPlayerCollider(false);
                transform.position = targetPos;
            };
            // AddAnimation with delay 0 queues the clip to start when the previous one ends, so
            // the three completions fire in order.
            TrackEntry fallDown = spine.state.AddAnimation(0, "fall_down", false, 0);
            fallDown.Complete += (TrackEntry a) =>
            {
                towser.CreateAroundAOE();
                towser.CreateMelonMinions();
            };
            TrackEntry land = spine.state.AddAnimation(0, "fall_on_the_ground", false, 0);
            land.Complete += (TrackEntry a) =>
            {
                isFinished = true;
            };
        }

        public override TaskStatus OnUpdate()
        {
            if (isFinished) return TaskStatus.Success;
            else return TaskStatus.Running;
        }
        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
            towser.EnableAgainstPlayerCollider(true);
            skillCD.Value = Time.time;
        }

    }
}
