using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    /// <summary>
    /// Succeeds only while the boss level equals targetLevel exactly.
    /// </summary>
    [TaskCategory("BOSS")]
    public class IsCakeLevel : CreatureConditional
    {
        public int targetLevel;

        /// <summary>
        /// Cast from the creature, so it is null unless the owner derives from Cakebase.
        /// </summary>
        private Cakebase boss;

        public override void OnStart()
        {
            base.OnStart();
            if (boss == null)
            {
                boss = creature as Cakebase;
            }
        }
        public override TaskStatus OnUpdate()
        {
            if (boss.Level == targetLevel)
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
