/*
 * Boss action for the super saw. A coroutine plays the transform animation, switches to the
 * looping attack, calls StartSuperSaw on the Cakebase, waits duration seconds and flags the task
 * finished. OnEnd stops the coroutine if it is still running, idles a living boss and calls
 * EndSuperSaw even when the task ends early.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
	[TaskCategory("BOSS")]
	public class CakeSuperSaw : CreatureAction
	{
		public override void OnStart()
		{
			base.OnStart();
			if (this.boss == null)
			{
				this.boss = (this.creature as Cakebase);
			}
			if (this.spine == null)
			{
				this.spine = base.Owner.GetComponent<SkeletonAnimation>();
			}
			// The handle is kept so OnEnd can stop the sequence if the task is cut short.
			this.sawRoutine = base.StartCoroutine(this.SuperSaw());
		}

		public override TaskStatus OnUpdate()
		{
			if (this.isFinished)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Running;
		}

		public override void OnEnd()
		{
			if (this.sawRoutine != null)
			{
				base.Owner.StopCoroutine(this.sawRoutine);
				this.sawRoutine = null;
			}
			if (!this.boss.isDead)
			{
				this.boss.Idle("idle");
			}
			// Runs even if the coroutine was stopped before StartSuperSaw was reached.
			this.boss.EndSuperSaw();
		}

		private IEnumerator SuperSaw()
		{
			TrackEntry ready = this.spine.state.SetAnimation(0, "2F_into_super_saw_mode", false);
			yield return new WaitForSeconds(ready.Animation.Duration);
			this.spine.state.SetAnimation(0, "2F_super_saw_attack", true);
			this.boss.StartSuperSaw();
			yield return new WaitForSeconds(this.duration);
			this.isFinished = true;
			yield break;
		}

		private Cakebase boss;

		private SkeletonAnimation spine;

		/// <summary>
		/// Seconds the attack loop runs; it is private, so the tree cannot set it.
		/// </summary>
		private float duration = 8f;

		private Coroutine sawRoutine;
	}
}
