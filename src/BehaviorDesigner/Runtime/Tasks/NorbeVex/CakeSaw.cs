/*
 * Boss action for the Cakebase saw attack. OnStart plays the saw-mode transform, and when it
 * completes the boss dashes toward its target by tweening its rigidbody 80 units along the aim
 * over 4 seconds. Each collision during a dash cancels it and, while attackTimes remains, starts a
 * new dash at a point up to 3 units off the target; after that the task finishes. A dash that
 * completes without a collision also finishes it. OnEnd kills any live tween and idles a living
 * boss.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
	[TaskCategory("BOSS")]
	public class CakeSaw : CreatureAction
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
			this.spine.state.SetAnimation(0, "2F_into_saw_mode", false).Complete += delegate(TrackEntry a)
			{
				this.spine.state.SetAnimation(0, "2F_saw_attack", true);
				Vector3 direction = (this.creature.target.position - this.transform.position).normalized;
				this.Dash(direction);
			};
			// With the post-decrement test this allows three more dashes after the first: counts
			// 3, 2 and 1 pass, and 0 ends the task.
			this.attackTimes = 3;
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
			if (this.rush != null)
			{
				this.rush.Kill(false);
				this.rush = null;
			}
			if (!this.boss.isDead)
			{
				this.boss.Idle("idle");
			}
		}

		public override void OnCollisionEnter2D(Collision2D collision)
		{
			// No dash runs yet while the transform animation plays, so a hit then changes nothing.
			if (this.rush == null)
			{
				return;
			}
			// The current dash is cut short at the point of contact.
			if (!this.isFinished)
			{
				this.rush.Kill(false);
				this.rush = null;
			}
			if (this.attackTimes-- > 0)
			{
				// Int Random.Range gives offsets from -3 to 2 on each axis.
				Vector3 aim = this.creature.target.position + new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(-3, 3));
				Vector3 direction = (aim - this.transform.position).normalized;
				this.Dash(direction);
				return;
			}
			this.isFinished = true;
		}

		private void Dash(Vector2 direction)
		{
			this.creature.FlipX(direction);
			// The goal is 80 units out along the direction, measured from the owner's current x
			// and y.
			Vector2 goal = new Vector2(base.transform.position.x, this.transform.position.y) + direction * 80f;
			// Ease.InQuad starts the dash slowly and speeds up; the completion callback ends the
			// task if the dash runs its full course.
			this.rush = this.creature.body2D.DOMove(goal, 4f, false).SetEase(Ease.InQuad).OnComplete(delegate()
			{
				this.isFinished = true;
				this.rush = null;
			});
		}

		private int attackTimes;

		private SkeletonAnimation spine;

		private Cakebase boss;

		private Tweener rush;
	}
}
