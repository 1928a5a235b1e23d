/*
 * DoAction variant that, on end, idles a living boss and stamps skillCD with the current time.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
	[TaskCategory("BOSS")]
	public class BossDoAction : DoAction
	{
		public override void OnEnd()
		{
			if (!this.creature.isDead)
			{
				this.creature.Idle("idle");
			}
			this.skillCD.Value = Time.time;
		}

		public SharedFloat skillCD;
	}
}
