/*
 * Base for creature conditionals: it caches the CreatureController on the owner or its children on
 * the first start, so subclasses call base.OnStart before reading creature or NoTarget.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Pathfinding;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    public class CreatureConditional : Conditional
    {
        protected CreatureController creature;
        protected bool NoTarget
        {
            get
            {
                return creature.target == null;
            }
        }
        public override void OnStart()
        {
            if (creature == null)
            {
                creature = Owner.GetComponentInChildren<CreatureController>();
            }
        }
    }
}
