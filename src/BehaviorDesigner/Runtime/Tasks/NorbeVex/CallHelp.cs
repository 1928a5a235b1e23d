/*
 * Sends an "Alert" event to the behavior tree above each collider within the creature's alert
 * distance on the alliance layers. It then plays the configured clip once and succeeds after the
 * clip's length. A living creature idles when the task ends.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Spine.Unity;
using Spine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Steering")]
    [TaskDescription("呼唤同伴来帮忙")]
    public class CallHelp : CreatureAction
    {
        public LayerMask allianceLayer;
        public string animation;
        private float duration;
        private float timer;

        public override void OnStart()
        {
            base.OnStart();
            var all = Physics2D.OverlapCircleAll(transform.position, creature.AlertDistance, allianceLayer);
            foreach (var collider in all)
            {
                BehaviorTree tree = collider.GetComponentInParent<BehaviorTree>();
                // Colliders with no behavior tree above them are skipped; a tree with several
                // colliders in range gets the event once per collider.
                if (tree == null) continue;
                tree.SendEvent("Alert");
            }
            duration = creature.Action(animation, false);
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;
            }
            if (isFinished) return TaskStatus.Success;
            else return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }
    }
}
