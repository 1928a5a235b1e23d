/*
 * Behavior-tree action that plays the creature's alarm action facing the shared target. Once that
 * action's time has passed, it makes the target the creature's own target and succeeds. It fails
 * whenever the shared target is null.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
	[TaskCategory("Steering")]
	[TaskDescription("警觉，可向周围发出警报")]
	public class Alarm : CreatureAction
	{
		public override void OnStart()
		{
			base.OnStart();
			this.timer = 0f;
			// With no target the wait stays zero, but OnUpdate then returns Failure before it is
			// used.
			this.duration = 0f;
			if (this.target.Value != null)
			{
				// The value Action returns is taken as how long to wait.
				this.duration = this.creature.Action("alarm", false);
				this.creature.FlipX(this.target.Value.position - base.Owner.transform.position);
			}
		}

		public override TaskStatus OnUpdate()
		{
			if (this.target.Value == null)
			{
				return TaskStatus.Failure;
			}
			this.timer += Time.deltaTime;
			if (this.timer > this.duration)
			{
				this.isFinished = true;
				// The target is handed over only after the alarm has played out.
				this.creature.target = this.target.Value;
			}
			if (this.isFinished)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Running;
		}

		public SharedTransform target;

		private float timer;

		private float duration;
	}
}
