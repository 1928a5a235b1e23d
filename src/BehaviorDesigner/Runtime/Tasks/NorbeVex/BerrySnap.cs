/*
 * Makes the berry hop onto its target over 0.3 seconds, then looks for the target's colliders
 * within 0.15 units of where it landed and, if any are found, calls the berry's Snap on the
 * target. The renderer uses the FX sorting layer during the hop and returns to Default afterward.
 * OnUpdate only polls the flag set when the jump completes.
 */
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Custom")]
    public class BerrySnap : CreatureAction
    {
        private BlueBerry berry;

        private float jumpDuration = 0.3f;
        public override void OnStart()
        {
            base.OnStart();
            if (berry == null)
            {
                berry = Owner.GetComponent<BlueBerry>();
            }
            berry.GetComponent<Renderer>().sortingLayerName = "FX";
            Vector3 target = creature.target.position + new Vector3(0, 0.5f, 0);

            transform.DOJump(target, 0.25f, 1, jumpDuration).OnComplete(() =>
            {
                bool isFood = false;
                var all = Physics2D.OverlapCircleAll(transform.position, 0.15f);
                // A collider counts when a CreatureObject in its parents sits on the target's
                // transform; several matches only set the flag, so Snap runs once.
                foreach (var hit in all)
                {
                    CreatureObject co = hit.GetComponentInParent<CreatureObject>();
                    if (co != null && co.transform == creature.target)
                    {
                        isFood = true;
                    }
                }
                if (isFood)
                {
                    berry.Snap(creature.target);
                }
                berry.GetComponent<Renderer>().sortingLayerName = "Default";
                isFinished = true;
            });
        }

        public override TaskStatus OnUpdate()
        {
            if (isFinished) return TaskStatus.Success;
            else return TaskStatus.Running;
        }
    }
}
