/*
 * Boss action that makes the Cactus boss summon a dust storm and plays a sweeping fist animation
 * once. It succeeds when that clip's length has elapsed, and a living creature goes back to idle
 * at the end.
 */
using BehaviorDesigner.Runtime.Tasks;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
	[TaskCategory("BOSS")]
	public class CactusSummon : CreatureAction
	{
		public override void OnStart()
		{
			base.OnStart();
			if (this.spine == null)
			{
				this.spine = base.Owner.GetComponent<SkeletonAnimation>();
			}
			if (this.boss == null)
			{
				// The creature must be a Cactus for SummonDustStorm to be reached.
				this.boss = (this.creature as Cactus);
			}
			// The storm is summoned at the start of the animation, not when it ends.
			this.boss.SummonDustStorm();
			TrackEntry trackEntry = this.spine.state.SetAnimation(0, "attack_sweep_fist", false);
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

		private Cactus boss;

		private SkeletonAnimation spine;

		private float duration;

		private float timer;
	}
}
