using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    /// <summary>
    /// isLeft picks which side's sands to test the player against.
    /// </summary>
    [TaskCategory("BOSS")]
    public class IsPlayerInSands : CreatureConditional
    {
        public bool isLeft;
        /// <summary>
        /// Set by casting the creature, so it is null unless the owner is a Cactus.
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
        /// <summary>
        /// The result is re-checked every tick, so it can change while the tree is running.
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            if (boss.IsPlayerInSands(isLeft))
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
