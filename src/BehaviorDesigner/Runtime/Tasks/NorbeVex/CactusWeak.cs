/*
 * Boss action for the weak phase. It puts the BossController into weak status and runs a coroutine
 * on the boss that knocks it down, lays it open for weakDuration seconds, closes it and gets it up
 * again, then marks the task finished. OnUpdate only reports that flag. OnEnd stops the coroutine
 * if it is still running and, for a living boss, leaves weak status and idles, so an interrupted
 * phase still exits weak status.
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
	public class CactusWeak : CreatureAction
	{
		public override void OnStart()
		{
			base.OnStart();
			if (this.boss == null)
			{
				this.boss = (this.creature as BossController);
			}
			if (this.spine == null)
			{
				this.spine = base.Owner.GetComponent<SkeletonAnimation>();
			}
			this.boss.EnterWeakStatus();
			// The coroutine runs on the boss, so OnEnd stops it through the boss too.
			this.weakRoutine = this.boss.StartCoroutine(this.WeakStatus());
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
			if (this.weakRoutine != null)
			{
				this.boss.StopCoroutine(this.weakRoutine);
				this.weakRoutine = null;
			}
			if (!this.boss.isDead)
			{
				this.boss.ExitWeakStatus();
				this.boss.Idle("idle");
			}
		}

		private IEnumerator WeakStatus()
		{
			TrackEntry track = this.spine.state.SetAnimation(0, "knock_down", false);
			yield return new WaitForSeconds(track.Animation.Duration);
			// Track 0 holds the lying pose while track 1 layers the flower opening, which is
			// queued into its loop.
			this.spine.state.SetAnimation(0, "lying", true);
			this.spine.state.SetAnimation(1, "flower_open_for_mix", false);
			this.spine.state.AddAnimation(1, "flower_open_loop_for_mix", true, 0f);
			yield return new WaitForSeconds(this.weakDuration);
			// The close must finish before the get-up starts.
			TrackEntry close = this.spine.state.SetAnimation(1, "flower_close_for_mix", false);
			yield return new WaitForSeconds(close.Animation.Duration);
			TrackEntry getup = this.spine.state.SetAnimation(0, "get_up", false);
			TrackEntry born = this.spine.state.AddAnimation(0, "thorn_born", false, 0f);
			// Track 1 fades out over 0.2 seconds as the boss rises.
			this.spine.state.SetEmptyAnimation(1, 0.2f);
			// Waits for get_up plus the queued thorn_born, since both play back to back on track
			// 0.
			yield return new WaitForSeconds(getup.Animation.Duration + born.Animation.Duration);
			this.isFinished = true;
			yield break;
		}

		public float weakDuration = 8f;

		private SkeletonAnimation spine;

		private BossController boss;

		private Coroutine weakRoutine;
	}
}
