/*
 * Base for dash tasks. A subclass's OnStart calls Rush, which tweens the creature's Rigidbody2D
 * ten units along a direction over duration seconds. The task succeeds when the tween completes or
 * when any collision arrives, whichever comes first; both paths clear rush. OnEnd kills a tween
 * that is still running and idles a living creature.
 */
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class MonsterDash : CreatureAction
    {
        protected Tweener rush;
        public float duration = 1.5f;

        public override TaskStatus OnUpdate()
        {
            if (isFinished)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            if (rush != null)
            {
                rush.Kill();
                rush = null;
            }
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }

        public override void OnCollisionEnter2D(Collision2D collision)
        {
            if (!isFinished && rush != null)
            {
                rush.Kill();
                rush = null;
            }

            isFinished = true;
        }

        protected void Rush(Vector2 targetDirection)
        {
            creature.FlipX(targetDirection);

            Vector2 start = Owner.transform.position;
            // With start (2, 3), direction (1, 0) and the default 1.5 s, the body moves to (12, 3)
            // at about 6.7 units per second. A direction that is not unit length scales the
            // distance.
            Vector2 target = start + (targetDirection * 10);
            rush = creature.body2D.DOMove(target, duration).OnComplete(() =>
            {
                isFinished = true;
                rush = null;
            });
        }
    }
}
