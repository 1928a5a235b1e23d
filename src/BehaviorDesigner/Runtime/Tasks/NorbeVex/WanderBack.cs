/*
 * Behavior Designer action that makes a creature wander around its start point and then walk back.
 * OnStart records the origin and starts the first run. Each arrival sets wanderFinish. OnUpdate
 * then idles for standDuration and starts either another random run or the run back to the origin.
 * It returns Success once isFinished is set, which the return run's callback does.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
namespace BehaviorDesigner.Runtime.Tasks.NorbeVex
{
    [TaskCategory("Steering")]
    [TaskDescription("随机往个方向晃荡行走，最后走回原点")]
    public class WanderBack : CreatureAction
    {
        public float wanderDistance = 2;
        public float standDuration = 2.5f;
        public int wanderTime = 3;

        private Vector3 origin;
        private int wanderCount;
        private float idleTimer;
        private bool idleLock= false;
        private bool wanderFinish = false;
        public override void OnStart()
        {
            base.OnStart();
            origin = creature.transform.position;
            wanderCount = wanderTime;
            idleTimer = 0;
            idleLock = false;
            wanderFinish = false;
            creature.Run(RandomDestination(),()=>{
                wanderFinish = true;
            },"run");
        }

        public override TaskStatus OnUpdate()
        {
            if (wanderFinish)
            {
                // idleLock makes Idle play once per stop rather than every frame.
                if (!idleLock)
                {
                    creature.Idle("idle");
                    idleLock = true;
                }
                idleTimer+=Time.deltaTime;
                if (idleTimer>=standDuration)
                {
                    idleTimer = 0;
                    idleLock = false;
                    wanderCount--;
                    wanderFinish = false;
                    // With wanderTime 3, the OnStart run comes first. The count then drops to 2
                    // and a second random run follows. At 1 the creature heads home, so it makes
                    // wanderTime - 1 random trips.
                    if (wanderCount>1)
                    {
                        creature.Run(RandomDestination(),()=>{
                            wanderFinish = true;
                        },"run");
                    }
                    else
                    {
                        creature.Run(origin,()=>{
                            isFinished = true;
                        },"run");
                    }
                }
            }

            if (isFinished)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            // When the task ends, the creature is put back to idle unless it is dead.
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }
        private Vector3 RandomDestination()
        {
            // Random x and y in [-1, 1] are normalized, so each destination lies wanderDistance
            // from origin in the XY plane, measured from the origin rather than the creature's
            // current spot.
            Vector3 direction = new Vector3(Random.Range(-1,1.0f),Random.Range(-1,1.0f),0).normalized;
            return origin +direction * wanderDistance;
		}
    }
}
