/*
 * Boss action that sets the Cakebase's Level to targetLevel, plays the matching transition and
 * then succeeds. Level 1 plays 2F_get_1F and level 2 plays 1F_break; any other value finishes at
 * once with no animation. OnEnd idles a living boss and stamps switchCD with the current time.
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
	public class CakeSwitchLevel : CreatureAction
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
			// The coroutine handle is not kept, so ending the task early leaves it running on the
			// boss.
			this.boss.StartCoroutine(this.SwitchLevel(this.targetLevel));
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
			if (!this.boss.isDead)
			{
				this.boss.Idle("idle");
			}
			this.switchCD.Value = Time.time;
		}

		private IEnumerator SwitchLevel(int level)
		{
			// Level is set before the animation plays, so the boss already reports the new level
			// during the transition.
			this.boss.Level = level;
			if (level == 1)
			{
				TrackEntry track = this.spine.state.SetAnimation(0, "2F_get_1F", false);
				yield return new WaitForSeconds(track.Animation.Duration);
			}
			else if (level == 2)
			{
				TrackEntry track = this.spine.state.SetAnimation(0, "1F_break", false);
				yield return new WaitForSeconds(track.Animation.Duration);
			}
			this.isFinished = true;
			yield break;
		}

		public int targetLevel;

		public SharedFloat switchCD;

		private SkeletonAnimation spine;

		private Cakebase boss;
	}
}
