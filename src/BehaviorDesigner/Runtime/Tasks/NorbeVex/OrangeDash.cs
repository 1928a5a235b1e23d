/*
 * Dashes the creature at creature.target through MonsterDash.Rush with the looping "rush" clip,
 * and turns on OrangeGanster damage for the dash. On end, the base cleanup runs first; then damage
 * is switched off and creature.target is cleared.
 */
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class OrangeDash : MonsterDash
    {
        private OrangeGanster orange;
        private SkeletonAnimation spine;
        public override void OnStart()
        {
            base.OnStart();
            if (orange == null)
            {
                orange = Owner.GetComponent<OrangeGanster>();
            }

            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            // The direction is fixed at start, so the dash does not follow a target that moves.
            Vector3 direction = (creature.target.position - transform.position).normalized;
            Rush(direction);

            spine.state.SetAnimation(0, "rush", true);

            orange.ActiveDamage(true);
        }

        public override void OnEnd()
        {
            base.OnEnd();

            orange.ActiveDamage(false);
            creature.target = null;
        }
    }
}
