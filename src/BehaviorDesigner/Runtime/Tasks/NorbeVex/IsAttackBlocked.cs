using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    /// <summary>
    /// Passes or fails each tick, following the Cactus boss's own attack-blocked check.
    /// </summary>
    [TaskCategory("BOSS")]
    [TaskDescription("攻击是否被限制超过时间")]
    public class IsAttackBlocked : CreatureConditional
    {
        /// <summary>
        /// Set by casting the creature, so it stays null unless the owner is a Cactus.
        /// </summary>
        private Cactus boss;

        public override void OnStart()
        {
            base.OnStart();
            if (boss == null)
            {
                boss = creature as Cactus;
            }
        }
        public override TaskStatus OnUpdate()
        {
            if (boss.IsAttackBlocked())
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
