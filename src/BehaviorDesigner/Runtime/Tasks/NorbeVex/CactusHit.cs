/*
 * Boss action that plays the clip named by animationName once on track 0 and succeeds after the
 * clip's length has passed; OnEnd returns a living creature to idle.
 */
using BehaviorDesigner.Runtime.Tasks;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
	[TaskCategory("BOSS")]
	public class CactusHit : CreatureAction
	{
		public override void OnStart()
		{
			base.OnStart();
			if (this.spine == null)
			{
				// Cached after the first start so later runs skip the lookup.
				this.spine = base.Owner.GetComponent<SkeletonAnimation>();
			}
			TrackEntry trackEntry = this.spine.state.SetAnimation(0, this.animationName, false);
			// Timing comes from the clip length, not from animation events.
			this.duration = trackEntry.animation.duration;
			this.timer = 0f;
		}

		public override TaskStatus OnUpdate()
		{
			this.timer += Time.deltaTime;
			if (this.timer > this.duration)
			{
				this.isFinished = true;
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

		public string animationName;

		private SkeletonAnimation spine;

		private float duration;

		private float timer;
	}
}
