/*
 * Behavior-tree actions and conditionals for creatures, pets and a boss, built on CreatureAction
 * and CreatureConditional. Actions play clips through creature.Action and Idle, or move through
 * creature.Run. They finish when a Run callback sets isFinished or when a Time.deltaTime timer
 * passes a duration, and most put the creature back to idle in OnEnd unless it is dead.
 * Conditionals either read creature.target and other creature values on each update, or compute a
 * result once in OnStart and report it in OnUpdate. Sight checks combine an OverlapCircleAll
 * sweep, a view cone or alert radius, and a Linecast against the Default and Terrain layers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.NorbeVex;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("Steering")]
    [TaskDescription("执行动作")]
    public class DoAction : CreatureAction
    {
        public string animationName;
        float duration;
        float timer;

        public override void OnStart()
        {
            base.OnStart();
            // creature.Action returns a float that serves as the run time, and OnUpdate succeeds
            // on the first frame the timer exceeds it.
            duration = creature.Action(animationName, false);
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            // Idle is only requested for a living creature, and the same guard recurs in the other
            // actions' OnEnd.
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("躲避敌人")]
    public class Evade : CreatureAction
    {
        /// <summary>
        /// A value of 0 or less turns off the time limit, so the task then ends only through the
        /// Run callback.
        /// </summary>
        public float duration = 0;
        public float evadeDistance = 2f;
        private float timer;

        public override void OnStart()
        {
            base.OnStart();
            // Takes the vector from target to owner, which points away from the target, and turns
            // it about z by a random angle in [-90°, 90°]. With the owner at (0,0) and the target
            // at (3,0) the vector is (-3,0). A 30° turn and normalizing give about (-0.87,-0.5),
            // so with evadeDistance 2 the goal is about (-1.73,-1). If owner and target coincide,
            // normalized yields zero and the goal is the owner's own position.
            Vector3 direction = Quaternion.Euler(new Vector3(0, 0, Random.Range(-90f, 90f))) * (Owner.transform.position - creature.target.position);
            Vector3 goal = Owner.transform.position + direction.normalized * evadeDistance;

            // Arrival ends the task through this callback, and the timer in OnUpdate can end it
            // earlier.
            creature.Run(goal, () =>
            {
                isFinished = true;
            }, "run");
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            if (duration > 0)
            {
                timer += Time.deltaTime;
                if (timer > duration)
                {
                    isFinished = true;
                }
            }
            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("寻找玩家")]
    public class FindPlayer : CreatureAction
    {
        public SharedTransform target;

        public override void OnStart()
        {
            base.OnStart();
            // The search runs only in OnStart. OnUpdate just reports Running for as long as the
            // shared value stays null.
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                target.Value = player.transform;
            }
            else
            {
                target.Value = null;
            }
        }

        public override TaskStatus OnUpdate()
        {
            return target.Value != null ? TaskStatus.Success : TaskStatus.Running;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("无聊发呆")]
    public class FreeAction : CreatureAction
    {
        float duration;
        float timer;
        /// <summary>
        /// A fixed clip name, unlike DoAction and Slack where the name is a public field.
        /// </summary>
        string animationName = "free_action";

        public override void OnStart()
        {
            base.OnStart();
            creature.Idle("idle");
            // Idle is set first, then Action plays the clip and returns the length used as this
            // task's run time.
            duration = creature.Action(animationName, false);
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("目标是否找到")]
    public class HasFoundTarget : CreatureConditional
    {
        public override TaskStatus OnUpdate()
        {
            // Only checks that a target is assigned. IsTargetAlive also checks that it is active
            // and not dead.
            if (creature.target == null)
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Success;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("更新新目标")]
    public class HasNewTarget : IsTargetNear
    {
        public override TaskStatus OnUpdate()
        {
            // 1 << layer index turns the Player layer into a bit mask for OverlapCircleAll.
            int layerMask = 1 << LayerMask.NameToLayer("Player");
            // Uses the inherited search and the 150° viewAngle constant from IsTargetNear.
            var newTarget = WithinSight2D(viewAngle, creature.ViewDistance, layerMask);
            // Succeeds only when the closest visible player differs from creature.target, and that
            // player is written into the inherited shared target.
            if (newTarget != null && creature.target != newTarget)
            {
                target.Value = newTarget;
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("附近是否有队友受伤")]
    public class IsAllianceHurt : CreatureConditional
    {
        [Tooltip("寻找队友的LayerMask")]
        public LayerMask allianceLayer;
        public SharedGameObject result;

        public override void OnStart()
        {
            base.OnStart();
            // Cleared first, so a search that finds no hurt ally leaves null and OnUpdate returns
            // Failure.
            result.Value = null;

            // Start value for the nearest-distance search, so an ally more than 9999 units away is
            // never picked.
            float min = 9999;
            // Searches within BesiegeRange on allianceLayer. Allies with HP >= HPMax are skipped,
            // and of the rest the nearest one is kept.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, creature.BesiegeRange, allianceLayer);
            for (int i = 0; i < cols.Length; ++i)
            {
                CreatureObject alliance = cols[i].GetComponentInParent<CreatureObject>();
                if (alliance.HP >= alliance.HPMax)
                {
                    continue;
                }
                float distance = Vector3.Distance(transform.position, alliance.transform.position);
                if (distance < min)
                {
                    min = distance;
                    result.Value = alliance.gameObject;
                }
            }
        }

        public override TaskStatus OnUpdate()
        {
            return result.Value != null ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("检查是否进入围攻距离")]
    public class IsBesiege : CreatureConditional
    {
        public override TaskStatus OnUpdate()
        {
            if (creature.target == null)
            {
                return TaskStatus.Failure;
            }

            var withinRadius = false;
            var distance = Vector3.Distance(creature.target.position, Owner.transform.position);
            // Passes when distance < BesiegeRange + 0.1, so a range of 3 accepts distances up to
            // just under 3.1.
            if (distance - creature.BesiegeRange < 0.1f)
            {
                withinRadius = true;
            }

            return withinRadius ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    [TaskCategory("Steering")]
    public class IsBossWeak : CreatureConditional
    {
        private BossController boss;

        public override void OnStart()
        {
            base.OnStart();
            if (boss == null)
            {
                // Cast once and cached, and OnUpdate reads isWeak from the cast result.
                boss = creature as BossController;
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (boss.isWeak)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("CD是否结束")]
    public class IsCDOver : CreatureConditional
    {
        public float cdDuration;
        /// <summary>
        /// A shared variable, so the cooldown start persists between runs and can be shared by
        /// tasks bound to the same variable. It starts at 0.
        /// </summary>
        public SharedFloat lastTime = 0f;
        private bool isCDOver;

        public override void OnStart()
        {
            base.OnStart();
            // With cdDuration 3 and lastTime 10, the check fails at Time.time 12 (difference 2).
            // At 13.5 it passes and lastTime becomes 13.5, which restarts the cooldown, so a
            // passing check also uses it up.
            float differ = Time.time - lastTime.Value;
            if (differ > cdDuration)
            {
                isCDOver = true;
                lastTime.Value = Time.time;//开始计时
            }
            else
            {
                isCDOver = false;
            }
        }

        public override TaskStatus OnUpdate()
        {
            return isCDOver ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("检查范围距离是否与条件相同")]
    public class IsInRange : CreatureConditional
    {
        public SharedFloat range;
        public bool isRandomRange;
        public float randomMin;
        public float randomMax;
        private float finalRange;

        public override void OnStart()
        {
            base.OnStart();
            if (isRandomRange)
            {
                // Picked once per start and fixed for this run. Range 5 with randomMin 1 and
                // randomMax 2 gives a finalRange between 3 and 4.
                finalRange = range.Value - Random.Range(randomMin, randomMax);
            }
            else
            {
                finalRange = range.Value;
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (creature.target == null)
            {
                return TaskStatus.Failure;
            }

            var withinRadius = false;
            var distance = Vector3.Distance(creature.target.position, Owner.transform.position);
            // The same 0.1 tolerance as IsBesiege: a finalRange of 4 accepts distance 4.05 but
            // rejects 4.2.
            if (distance - finalRange < 0.1f)
            {
                withinRadius = true;
            }

            return withinRadius ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("是否同一个水平线")]
    public class IsSameHorizon : CreatureConditional
    {
        public override TaskStatus OnUpdate()
        {
            if (creature.target == null)
            {
                return TaskStatus.Failure;
            }

            bool isSameHorizon = false;
            Vector3 targetPosition = creature.target.position;
            // Compares only y, so any horizontal gap is ignored, and a vertical difference under
            // 0.5 counts as level.
            if (Mathf.Abs(targetPosition.y - transform.position.y) < 0.5f)
            {
                isSameHorizon = true;
            }

            return isSameHorizon ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("与目标视线是否有阻挡")]
    public class IsSightlineObstruction : CreatureConditional
    {
        int blockLayer;
        bool isObstruction;

        public override void OnStart()
        {
            base.OnStart();
            isObstruction = false;
            // A mask of the Default and Terrain layers, rebuilt on each start.
            blockLayer = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Terrain"));
        }

        public override TaskStatus OnUpdate()
        {
            // Success means the view is blocked. A target beyond ViewDistance counts as obstructed
            // without any cast.
            if (Vector3.Distance(creature.target.position, Owner.transform.position) > creature.ViewDistance)
            {
                isObstruction = true;
            }
            else
            {
                // Any Default or Terrain collider on the segment from owner to target makes the
                // result obstructed.
                RaycastHit2D hit = Physics2D.Linecast(transform.position, creature.target.position, blockLayer);
                if (hit)
                {
                    isObstruction = true;
                }
                else
                {
                    isObstruction = false;
                }
            }

            return isObstruction ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("是否召唤到上限")]
    public class IsSummonMAX : CreatureConditional
    {
        private ISummonControl host;

        public override void OnStart()
        {
            base.OnStart();
            if (host == null)
            {
                // Looked up once on the owner's transform and cached for the following updates.
                host = transform.GetComponent<ISummonControl>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            return host.IsSummonMAX() ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("检查目标是否活着")]
    public class IsTargetAlive : CreatureConditional
    {
        public override TaskStatus OnUpdate()
        {
            if (creature.target == null)
            {
                return TaskStatus.Failure;
            }

            // A target whose GameObject is inactive in the hierarchy fails before any controller
            // lookup.
            if (!creature.target.gameObject.activeInHierarchy)
            {
                return TaskStatus.Failure;
            }

            // includeInactive true also finds a CreatureController on an inactive child. A target
            // with no controller counts as not alive.
            var targetCreature = creature.target.GetComponentInChildren<CreatureController>(true);
            if (targetCreature == null)
            {
                return TaskStatus.Failure;
            }

            if (targetCreature.isDead)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("四处搜索可疑目标")]
    public class IsTargetNear : CreatureConditional
    {
        public SharedTransform target;

        /// <summary>
        /// Full cone width in degrees. WithinSight halves it, so 150 allows up to 75° either side
        /// of transform.right.
        /// </summary>
        protected const float viewAngle = 150f;

        public override TaskStatus OnUpdate()
        {
            int layerMask = 1 << LayerMask.NameToLayer("Player");

            var found = WithinSight2D(viewAngle, creature.ViewDistance, layerMask);
            // The shared target is overwritten on every update, with null when nothing is seen.
            target.Value = found;

            if (found != null)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }

        /// <summary>
        /// Collects colliders on mask within viewDistance. It drops those with no CreatureObject in
        /// their parents and those failing WithinSight. It returns the transform of the nearest
        /// remaining collider, or null.
        /// </summary>
        protected Transform WithinSight2D(float viewAngle, float viewDistance, int mask)
        {
            Transform closest = null;
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, viewDistance, mask);
            if (cols.Length > 0)
            {
                float min = Mathf.Infinity;
                for (int i = 0; i < cols.Length; ++i)
                {
                    CreatureObject co = cols[i].GetComponentInParent<CreatureObject>();
                    if (co == null)
                    {
                        continue;
                    }
                    var seen = WithinSight(viewAngle, viewDistance, cols[i].transform);
                    if (seen == null)
                    {
                        continue;
                    }
                    var distance = Vector3.Distance(seen.position, transform.position);
                    if (distance < min)
                    {
                        min = distance;
                        closest = seen;
                    }
                }
            }
            return closest;
        }

        Transform WithinSight(float viewAngle, float viewDistance, Transform targetObject)
        {
            Transform found = null;
            Vector3 direction = (targetObject.position - transform.position);
            // Vector3.Angle is unsigned (0–180°), so the cone is symmetric above and below
            // transform.right.
            float angle = Vector3.Angle(direction, transform.right);//与正前方向的夹角

            // && binds tighter than ||, so the target qualifies inside both viewDistance and the
            // cone, or anywhere within AlertDistance whatever its angle. With a 150° cone, a
            // target 80° off-axis passes only if nearer than AlertDistance. Either way a clear
            // line is still required.
            if (direction.magnitude < viewDistance && angle < viewAngle * 0.5f
                || Vector3.Distance(transform.position, targetObject.position) < creature.AlertDistance)
            {
                if (IsSightClear(targetObject))
                {
                    found = targetObject;
                }
            }
            return found;
        }

        bool IsSightClear(Transform targetObject)
        {
            // Only Default and Terrain colliders block sight, and colliders on other layers are
            // ignored.
            int blockLayer = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Terrain"));
            RaycastHit2D hit = Physics2D.Linecast(transform.position, targetObject.position, blockLayer);
            //如果有碰撞，返回false，代表视线不通
            if (hit.collider != null)
            {
                return false;
            }

            return true;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("武器是否需要Reload")]
    public class IsWeaponNeedReload : CreatureConditional
    {
        HostController host;
        bool isNeed;

        public override void OnStart()
        {
            base.OnStart();
            // Fetched again on each start, unlike the cached lookups in the other tasks.
            host = Owner.GetComponent<HostController>();
        }

        public override TaskStatus OnUpdate()
        {
            // Both must hold: the current weapon needs a reload and is able to do one.
            if (host.CurrentWeapon.NeedReload() && host.CurrentWeapon.CanReload())
            {
                isNeed = true;
            }
            else
            {
                isNeed = false;
            }
            return isNeed ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    [TaskCategory("Pet")]
    [TaskDescription("往目标移动")]
    public class FollowMaster : CreatureAction
    {
        private PetController pet;
        /// <summary>
        /// The distance the pet keeps from its master.
        /// </summary>
        public float offset = 2;

        public override void OnStart()
        {
            base.OnStart();
            if (pet == null)
            {
                pet = GetComponent<PetController>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (!isFinished)
            {
                // The direction runs from master to pet, so the goal lies on the pet's side. With
                // the pet at (5,0), the master at (0,0) and offset 2, the goal is (2,0). Run is
                // reissued on each update until MoveFinished fires, so the goal follows a moving
                // master.
                var direction = (Owner.transform.position - pet.master.transform.position).normalized;
                var away = direction * offset;
                var target = pet.master.transform.position + away;
                creature.Run(target, MoveFinished, "run");
            }

            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }

        private void MoveFinished()
        {
            isFinished = true;
        }
    }

    [TaskCategory("Pet")]
    [TaskDescription("四处搜索可攻击敌人")]
    public class IsEnemyNear : CreatureConditional
    {
        public SharedTransform target;

        /// <summary>
        /// The same 150° cone as IsTargetNear, 75° either side of transform.right.
        /// </summary>
        protected const float viewAngle = 150f;

        public override TaskStatus OnUpdate()
        {
            // The same search as IsTargetNear, but over the Enemy layer, so the nearest visible
            // enemy goes into the shared target.
            int layerMask = 1 << LayerMask.NameToLayer("Enemy");

            var found = WithinSight2D(viewAngle, creature.ViewDistance, layerMask);
            target.Value = found;

            if (found != null)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }

        protected Transform WithinSight2D(float viewAngle, float viewDistance, int mask)
        {
            Transform closest = null;
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, viewDistance, mask);
            if (cols.Length > 0)
            {
                float min = Mathf.Infinity;
                for (int i = 0; i < cols.Length; ++i)
                {
                    CreatureObject co = cols[i].GetComponentInParent<CreatureObject>();
                    if (co == null)
                    {
                        continue;
                    }
                    var seen = WithinSight(viewAngle, viewDistance, cols[i].transform);
                    if (seen == null)
                    {
                        continue;
                    }
                    var distance = Vector3.Distance(seen.position, transform.position);
                    if (distance < min)
                    {
                        min = distance;
                        closest = seen;
                    }
                }
            }
            return closest;
        }

        Transform WithinSight(float viewAngle, float viewDistance, Transform targetObject)
        {
            Transform found = null;
            Vector3 direction = (targetObject.position - transform.position);
            float angle = Vector3.Angle(direction, transform.right);//与正前方向的夹角

            // Inside the cone and viewDistance, or within AlertDistance at any angle, then the
            // same line-of-sight test.
            if (direction.magnitude < viewDistance && angle < viewAngle * 0.5f
                || Vector3.Distance(transform.position, targetObject.position) < creature.AlertDistance)
            {
                if (IsSightClear(targetObject))
                {
                    found = targetObject;
                }
            }
            return found;
        }

        bool IsSightClear(Transform targetObject)
        {
            // Only Default and Terrain colliders block the view of an enemy.
            int blockLayer = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Terrain"));
            RaycastHit2D hit = Physics2D.Linecast(transform.position, targetObject.position, blockLayer);
            //如果有碰撞，返回false，代表视线不通
            if (hit.collider != null)
            {
                return false;
            }

            return true;
        }
    }

    [TaskCategory("Pet")]
    [TaskDescription("机械蛤蟆攻击")]
    public class ToadAttack : CreatureAction
    {
        private GearToad toad;

        public override void OnStart()
        {
            base.OnStart();
            if (toad == null)
            {
                toad = GetComponent<GearToad>();
            }

            // The coroutine, not OnUpdate, sets isFinished once the toad has attacked and died.
            creature.StartCoroutine(AttackAndDead());
        }

        public override TaskStatus OnUpdate()
        {
            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }

        IEnumerator AttackAndDead()
        {
            // Aims at the target's position at this moment, waits toad.duration, calls Dead, and
            // only then marks the task finished.
            toad.Attack(creature.target.position);
            yield return new WaitForSeconds(toad.duration);
            toad.Dead();
            isFinished = true;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("往目标冲刺到近战距离")]
    public class Rush : Chase
    {
        public float duration = 2.5f;
        public float speedChange = 100;
        private float timer;

        float changeValue;

        public override void OnStart()
        {
            base.OnStart();
            timer = 0;
            // OnEnd passes the negative of the value returned here, undoing this change by the
            // same amount.
            changeValue = creature.ChangeMoveSpeed(speedChange);
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            // Once duration passes, the task is marked finished before the status is handed to
            // base.OnUpdate.
            if (timer > duration)
            {
                isFinished = true;
            }
            return base.OnUpdate();
        }

        public override void OnEnd()
        {
            base.OnEnd();
            creature.ChangeMoveSpeed(-changeValue);
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("往目标移动")]
    public class Seek : CreatureAction
    {
        public bool isLimitDuration;
        public float duration;
        private float timer;

        public override void OnStart()
        {
            base.OnStart();
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            // With no target the task fails at once, before the timer or any movement.
            if (NoTarget)
            {
                return TaskStatus.Failure;
            }

            // With a limit set, the task succeeds after duration seconds even if it has not
            // arrived.
            if (isLimitDuration)
            {
                timer += Time.deltaTime;
                if (timer > duration)
                {
                    isFinished = true;
                }
            }

            if (!isFinished)
            {
                // Run is called each frame with the target's current position, so the path follows
                // a moving target, and MoveFinished ends the task on arrival.
                creature.Run(creature.target.position, MoveFinished, "run");
            }

            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }

        private void MoveFinished()
        {
            isFinished = true;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("无聊发呆")]
    public class Slack : CreatureAction
    {
        public string animationName;
        float timer;
        /// <summary>
        /// When true the clip loops and the task lasts the inspector duration. When false, duration
        /// is overwritten with the clip length from Action, and that value persists into later
        /// runs.
        /// </summary>
        public bool isLoop = true;
        public float duration = 2;

        public override void OnStart()
        {
            base.OnStart();
            timer = 0;
            creature.Idle("idle");
            float actionDuration = creature.Action(animationName, isLoop);
            if (!isLoop)
            {
                duration = actionDuration;
            }
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }
    }

    [TaskCategory("Steering")]
    public class Sleep : CreatureAction
    {
        public SharedBool isSleeping;
        public float duration = 5;
        float timer;

        public override void OnStart()
        {
            base.OnStart();
            // Loops the sleep clip. Its returned length is ignored, because duration alone ends
            // the task.
            creature.Action("sleep", true);
            timer = 0;
            // Set true here and false in OnEnd, whether the task succeeded or was interrupted.
            isSleeping.Value = true;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;
            }

            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
            isSleeping.Value = false;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("原地待机")]
    public class Stand : CreatureAction
    {
        public float duration = 2;
        float timer;

        public override void OnStart()
        {
            base.OnStart();
            // No OnEnd follows, so the idle set here stays playing after the task.
            creature.Idle("idle");
            timer = 0;
        }

        public override TaskStatus OnUpdate()
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                isFinished = true;
            }

            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }
    }

    [TaskCategory("Steering")]
    [TaskDescription("随机往个方向晃荡行走，最后走回原点")]
    public class Wander : CreatureAction
    {
        public float wanderDistance = 2f;
        /// <summary>
        /// The number of Run legs, each to a fresh point wanderDistance from origin.
        /// </summary>
        public int wanderTime = 3;

        private Vector3 origin;
        private int times;
        private bool wanderFinish;

        public override void OnStart()
        {
            base.OnStart();
            // Captured on each start, so every destination is around where this wander began.
            origin = creature.transform.position;
            times = wanderTime;
            // Starts true so the first OnUpdate issues the first leg.
            wanderFinish = true;
        }

        public override TaskStatus OnUpdate()
        {
            // A new leg is only issued after the previous Run callback has set wanderFinish. With
            // wanderTime 3, three legs are walked and the task succeeds once the third callback
            // has fired. A wanderTime of 0 finishes on the first update without moving.
            if (wanderFinish && times > 0)
            {
                wanderFinish = false;
                creature.Run(RandomDestination(), () =>
                {
                    wanderFinish = true;
                }, "run");
                times -= 1;
            }
            if (wanderFinish && times == 0)
            {
                isFinished = true;
            }
            return isFinished ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (!creature.isDead)
            {
                creature.Idle("idle");
            }
        }

        //随机点
        private Vector3 RandomDestination()
        {
            Vector3 direction;
            // A random point in the unit square scaled to unit length, so each destination is
            // exactly wanderDistance from origin. If both components come out near zero,
            // normalized yields zero and the destination is origin itself.
            Vector3 random = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
            direction = random.normalized;
            return this.origin + direction * this.wanderDistance;
        }
    }
}
