/*
 * Behavior-tree action that keeps running until the creature can attack, then attacks its target
 * and succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
	[TaskCategory("Steering")]
	[TaskDescription("攻击目标")]
	public class Attack : CreatureAction
	{
		public override TaskStatus OnUpdate()
		{
			if (this.creature.CanAttack())
			{
				this.creature.Attack(this.creature.target.position + this.offset);
				return TaskStatus.Success;
			}
			return TaskStatus.Running;
		}

		/// <summary>
		/// Aims half a unit above the target's position.
		/// </summary>
		private Vector3 offset = new Vector3(0f, 0.5f, 0f);
	}
}
