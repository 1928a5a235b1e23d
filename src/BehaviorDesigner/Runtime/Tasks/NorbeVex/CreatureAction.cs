/*
 * Base for creature actions: it caches the owner's CreatureController on the first start and
 * clears isFinished on every start, so subclasses must call base.OnStart before using either.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    public class CreatureAction : Action
    {
        protected CreatureController creature;
        protected bool isFinished;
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
                creature = Owner.GetComponent<CreatureController>();
            }
            isFinished = false;
        }
    }
}
