/*
 * Behavior-tree action that waits a random time, then clears the creature's target and succeeds.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
	[TaskCategory("Steering")]
	[TaskDescription("仇恨随时间降低")]
	public class AggroDown : CreatureAction
	{
		public override void OnStart()
		{
			base.OnStart();
			this.timer = 0f;
			// The wait is drawn once per start; with the defaults of 3 and 5 it falls between 3
			// and 5 seconds.
			this.duration = UnityEngine.Random.Range(this.minDuration, this.maxDuration);
		}

		public override TaskStatus OnUpdate()
		{
			this.timer += Time.deltaTime;
			if (this.timer > this.duration)
			{
				this.isFinished = true;
				// Dropping the target is the task's only effect on the creature.
				this.creature.target = null;
			}
			if (this.isFinished)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Running;
		}

		public float minDuration = 3f;

		public float maxDuration = 5f;

		private float duration;

		private float timer;
	}
}
