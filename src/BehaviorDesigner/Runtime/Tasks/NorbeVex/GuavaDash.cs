/*
 * Starts a MonsterDash toward creature.target with a looping "rush" clip and turns on the Guava
 * component's damage for the dash. OnEnd first lets the base kill the tween and idle the creature.
 * It then turns damage off and clears creature.target, so a later task needs a new target to be
 * set.
 */
using BehaviorDesigner.Runtime.Tasks;

using Spine.Unity;

using UnityEngine;

using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class GuavaDash : MonsterDash
    {
        private Guava gua;
        private SkeletonAnimation spine;
        public override void OnStart()
        {
            base.OnStart();
            if (gua == null)
            {
                gua = Owner.GetComponent<Guava>();
            }

            if (spine == null)
            {
                spine = Owner.GetComponent<SkeletonAnimation>();
            }

            // The direction is taken once here, so the dash does not follow a target that moves.
            // Rush takes a Vector2, so the z part is dropped.
            Vector3 direction = (creature.target.position - transform.position).normalized;
            Rush(direction);

            spine.state.SetAnimation(0, "rush", true);

            gua.ActiveDamage(true);
        }

        public override void OnEnd()
        {
            base.OnEnd();
            gua.ActiveDamage(false);
            creature.target = null;
        }
    }

}
