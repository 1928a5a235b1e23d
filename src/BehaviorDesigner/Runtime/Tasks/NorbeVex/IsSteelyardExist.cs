using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    /// <summary>
    /// Succeeds while the Cactus boss reports that a steelyard exists.
    /// </summary>
    [TaskCategory("BOSS")]
    public class IsSteelyardExist : CreatureConditional
    {
        /// <summary>
        /// Cast from the creature, so it stays null for any owner that is not a Cactus.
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
            if (boss.IsSteelyardExist())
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
