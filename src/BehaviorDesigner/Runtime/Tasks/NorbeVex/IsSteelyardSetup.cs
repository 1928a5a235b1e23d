using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    /// <summary>
    /// isLeft selects which side's steelyard must already be set up.
    /// </summary>
    [TaskCategory("BOSS")]
    public class IsSteelyardSetup : CreatureConditional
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
        public override TaskStatus OnUpdate()
        {
            if (boss.IsSteelyardSetup(isLeft))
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
