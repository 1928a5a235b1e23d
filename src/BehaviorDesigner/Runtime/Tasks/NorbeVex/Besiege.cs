/*
 * Behavior-tree action that runs the creature to a point beside its target and succeeds on arrival
 * or, if isLimitedDuration is set, after duration seconds. The offset is fixed in OnStart but
 * added to the target's current position each update, so the goal follows a moving target. OnEnd
 * returns a living creature to idle.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
	[TaskCategory("Steering")]
	[TaskDescription("往目标移动")]
	public class Besiege : CreatureAction
	{
		public override void OnStart()
		{
			base.OnStart();
			if (this.NoTarget)
			{
				return;
			}
			this.timer = 0f;
			// Random.Range with int arguments excludes the upper bound, so the angle runs from -70
			// to 69 degrees.
			float z = UnityEngine.Random.Range(-70, 70);
			Vector3 away = (base.Owner.transform.position - this.creature.target.position).normalized;
			// Rotating the direction from target to owner keeps the point on the owner's side; z =
			// 0 puts it straight toward the owner at BesiegeRange.
			this.offset = Quaternion.Euler(0f, 0f, z) * away * this.creature.BesiegeRange;
		}

		public override TaskStatus OnUpdate()
		{
			if (this.NoTarget)
			{
				return TaskStatus.Failure;
			}
			this.timer += Time.deltaTime;
			if (this.isLimitedDuration && this.timer > this.duration)
			{
				this.isFinished = true;
			}
			if (!this.isFinished)
			{
				// Run is called again each frame with the latest goal, and its callback finishing
				// the task counts as arrival.
				this.creature.Run(this.creature.target.position + this.offset, delegate()
				{
					this.isFinished = true;
				}, "run");
			}
			if (this.isFinished)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Running;
		}

		public override void OnEnd()
		{
			if (!this.creature.isDead)
			{
				this.creature.Idle("idle");
			}
		}

		public bool isLimitedDuration;

		public float duration = 3f;

		private float timer;

		private Vector3 offset;
	}
}
