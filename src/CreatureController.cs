/*
 * Runs one creature's game logic on top of a CreatureObject found on this object or a parent,
 * which holds its stats, Spine animation and transform. Setup, called from Start, must run first,
 * since it fills the buff list, the seeker and the creature reference that everything else reads.
 * Each Update regenerates energy, ticks buffs and steers along a pathfinding path by setting
 * velocity, and each FixedUpdate moves the creature by that velocity. Damage passes through the
 * buffs before Hurt lowers HP, and reaching zero HP leads to Dead. Dead hands the death animation
 * to CreatureObject, which calls DeadCallback when it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using BehaviorDesigner.Runtime;
using Pathfinding;
using Rewired;

public class CreatureController : MonoBehaviour, IDamageable
{
    public int UniqueID { get { return creature.uniqueID; } }
    public float Energy
    {
        get
        {
            if (creature == null)
            {
                return 0.0f;
            }
            return creature.Energy;
        }
    }
    public float EnergyMax
    {
        get
        {
            if (creature == null)
            {
                return 0.0f;
            }
            return creature.EnergyMax;
        }
    }
    public float MoveSpeed
    {
        get
        {
            if (moveSpeedPercent <= 0) return 0;
            // For example, moveSpeed 4 at 50 percent gives 2 units per second.
            return creature.moveSpeed * ( moveSpeedPercent / 100f );
        }
    }
    public float BesiegeRange { get { return creature.besiegeRange; } }
    public float ViewDistance { get { return creature.viewDistance; } }
    public float AlertDistance { get { return creature.alertDistance; } }
    /// <summary>
    /// Percent of base speed, used both for MoveSpeed and for the playback speed of animation track
    /// 0; zero until Setup raises it to 100.
    /// </summary>
    private float moveSpeedPercent = 0.0f ;
    public bool IsFlipX { get { return _isFlipX; } }
    private bool _isFlipX = false;
    public bool IsPlayer { get { return creature.isPlayer; } set { creature.isPlayer = value; } }
    public bool isDead = false;
    public bool isIgnoreDmg = false;
    private bool _isDisableControl = false;
    protected bool IsDisableControl { get { return _isDisableControl; } set { _isDisableControl = value; } }
    public GameObject CreatureObject { get { return creature.gameObject; } }
    public Vector3 Position
    {
        get
        {
            if (creature == null)
            {
                return transform.position;
            }
            return creature.transform.position;
        }
    }
    public bool IsActive
    {
        get
        {
            // UpdateLogic and UpdateMovement both stop while this is false.
            if (isDead || GameController.SharedInstance.IsPausingGame || GameController.SharedInstance.IsInCutscene)
            {
                return false;
            }
            return true;
        }
    }
    public virtual bool IsStuck
    {
        get { return _isStuck; }
        // Freezing sets the Spine state's time scale to zero and disables the behavior tree, and
        // UpdateMovement also stops translating while stuck; clearing restores both.
        set
        {
            _isStuck = value;
            if (value)
            {
                creature.spine.state.TimeScale = 0;
                if(behavior != null)
                    behavior.DisableBehavior();
            }
            else
            {
                creature.spine.state.TimeScale = 1;
                if (behavior != null)
                    behavior.EnableBehavior();
            }
        }
    }
    protected bool _isStuck = false;
    public Transform target;
    protected List<Buff> buffList;
    protected CreatureObject creature = null;
    protected BehaviorTree behavior = null;
    protected bool isFlipByInput = false;
    [HideInInspector]
    public Rigidbody2D body2D;
    /// <summary>
    /// Set in UpdateLogic from the path and applied in UpdateMovement; zeroed by Idle, Action, Dead
    /// and on arrival.
    /// </summary>
    protected Vector3 velocity;
    protected bool isMoving = false;    
    /// <summary>
    /// Path returned by the seeker; null until OnPathComplete, and cleared on arrival or by Idle.
    /// </summary>
    protected Path movePath;
    private Seeker seeker;
    private Action moveFinished = null;
    /// <summary>
    /// Index of the waypoint being walked toward; starts at 1 because index 0 is the start point.
    /// </summary>
    private int currentPathIdx;    

    protected float runTimeScale = 1;

    private void Start()
	{ 
        Setup();
	}

    public virtual void Setup()
    {
        buffList    = new List<Buff>();
        // The creature data may sit on a parent, so the controller can be the child that
        // CreatureObject.Awake spawns.
        creature    = GetComponentInParent<CreatureObject>();        
        // AddBuff ignores null, so if GetBuff returns no buff for spawnBuff, nothing is added.
        AddBuff(BuffCreater.GetBuff(creature.spawnBuff));
        behavior    = GetComponent<BehaviorTree>();
        body2D      = GetComponentInParent<Rigidbody2D>();
        velocity    = Vector3.zero;
        seeker      = gameObject.AddComponent<Seeker>();
        seeker.startEndModifier.exactStartPoint = StartEndModifier.Exactness.Interpolate;
        seeker.startEndModifier.exactEndPoint = StartEndModifier.Exactness.Interpolate;
        moveSpeedPercent = 100;
    }

    private void Update()
    {
        UpdateLogic();
    }

    private void FixedUpdate()
    {
        UpdateMovement();
    }

    public virtual bool UpdateLogic()
    {
        if(!IsActive)
        {
            return false;
        }

        // Energy regenerates at one unit per second and is clamped; for example 9.99 plus a 0.02
        // second frame gives 10.01, which is cut back to an EnergyMax of 10.
        if (Energy < EnergyMax)
        {
            creature.Energy += Time.deltaTime;
            if (Energy > EnergyMax)
            {
                creature.Energy = creature.EnergyMax;
            }
        }

        for (int i = 0; i < buffList.Count; i++)
        {
            Buff buff = buffList[i];
            buff.Update(Time.deltaTime);
            // A buff that removed itself leaves its slot to the next one, which is updated next.
            if (i < buffList.Count && buffList[i] != buff) i--;
        }

        // Animation playback follows the speed percent, so a creature slowed to 50 percent also
        // animates at half speed.
        runTimeScale = moveSpeedPercent / 100f;
        Spine.TrackEntry trackEntry = creature.spine.state.GetCurrent(0);
        trackEntry.timeScale = runTimeScale;
        
        if (isMoving && movePath != null)
        {
            List<Vector3> vectorPath = movePath.vectorPath;
            // A one-point path gets the current position put in front of it, so index 1 still
            // names the destination.
            if (vectorPath.Count == 1)
            {
                vectorPath.Insert(0, transform.position);
            }

            // Within 0.1 units of a waypoint, the next waypoint becomes the goal.
            if (Vector3.Distance(transform.position, vectorPath[currentPathIdx]) < 0.1f)
            {
                currentPathIdx += 1;
            }

            // Past the last waypoint, the creature snaps to the end, stops, runs the Run callback
            // and drops the path; isMoving stays true until Idle.
            if (currentPathIdx > vectorPath.Count - 1)
            {
                creature.transform.position = vectorPath[vectorPath.Count-1];
                velocity = Vector3.zero;
                moveFinished();
                movePath = null;
            }
            else
            {
                Vector3 direction = (vectorPath[currentPathIdx] - transform.position).normalized;
                // Velocity is recomputed every frame toward the current waypoint, so a change to
                // MoveSpeed takes effect at once.
                velocity = direction * MoveSpeed;
                // Facing follows movement unless isFlipByInput is set, in which case facing is
                // left to whoever set it.
                if (!isFlipByInput)
                {
                    FlipX(velocity);
                }
            }
        }
        
        return true;
    }
    
    public virtual void UpdateMovement()
    {
        if(!IsActive || IsStuck)
        {
            return;
        }
        
        // This runs in FixedUpdate, where Time.deltaTime is the fixed step; velocities under 0.1
        // are skipped, and the transform is moved directly rather than through body2D.
        if(Vector3.Magnitude(velocity) > 0.1f)
        {            
            creature.transform.Translate(velocity * Time.deltaTime, Space.World);
        }
    }

    /// <summary>
    /// Stops path following entirely; CreatureObject.Idle only restarts the clip when a different
    /// one is playing.
    /// </summary>
    public virtual void Idle( string animationName = "idle" )
    {
        isMoving = false;
        velocity = Vector3.zero;
        movePath = null;
        creature.Idle(animationName);
    }

    /// <summary>
    /// Plays the named clip on track 0 and returns its length in seconds, or 0 when the skeleton
    /// has no such clip; a path still in progress sets velocity again on the next UpdateLogic.
    /// </summary>
    public virtual float Action( string animationName, bool isLoop )
    {
        velocity = Vector3.zero;
        float duration = 0;
        Spine.Animation animation = creature.spine.skeleton.data.FindAnimation(animationName);
        if (animation != null)
        {
            Spine.TrackEntry trackEntry = creature.spine.state.SetAnimation(0, animation, isLoop);
            duration = trackEntry.Animation.Duration;
        }
        return duration;
    }

    /// <summary>
    /// Facing is a 180 degree turn about Y, not a negative scale; an x of zero counts as facing
    /// right.
    /// </summary>
    public virtual void FlipX( Vector2 direction )
    {
        if (direction.x < 0)
        {
            _isFlipX = true;
            creature.transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            _isFlipX = false;
            creature.transform.rotation = Quaternion.Euler(0, 0, 0);
        }       
    }

    /// <summary>
    /// The path is computed asynchronously, so until OnPathComplete fires, movePath is null or
    /// still the previous path; callback runs when the last waypoint is reached.
    /// </summary>
    public virtual void Run( Vector2 endPos, Action callback, string aniName = "run")
    {
        isMoving = true;
        moveFinished = callback;        
        seeker.StartPath(transform.position, endPos, OnPathComplete);
        creature.Run(aniName);
    }

    public virtual bool CanAttack()
    {
        return true;
    }    

    public virtual void Attack( Vector3 targetPos )
    {
        
    }

    protected virtual void Hurt(DamageInfo damageInfo)
    {
        // HP is lowered before the checks, so it can go negative; isDead keeps further hits from
        // starting a second death.
        creature.HP -= damageInfo.damage;

        if (creature.HP <= 0)
        {
            if (!isDead)
            {
                var deadDir = damageInfo.force.normalized;
                // Non-player corpses are knocked along the hit direction with an impulse of 50.
                if(!IsPlayer)
                    body2D.AddForce(deadDir * 50f, ForceMode2D.Impulse);

                Dead();
            }
        }
        else
        {
            // The flash and particle are given the direction opposite the force.
            creature.Hurt(-damageInfo.force.normalized, damageInfo.damagePosition);

            // Creatures that cannot be stunned return here, which also skips the crit text below.
            if (!creature.canStun)
            {
                return;
            }

            //hurt stun
            body2D.AddForce(damageInfo.force * 10, ForceMode2D.Impulse);            
        }

        if (damageInfo.isCrit)
        {
            GameObject critGo = PoolManager.SharedInstance.GetEntity("CritFontFX");
            // A zero damage position means none was given, so the crit effect appears at the
            // controller instead.
            if (damageInfo.damagePosition != Vector3.zero)
            {
                critGo.transform.position = damageInfo.damagePosition;
            }
            else
            {
                critGo.transform.position = transform.position;
            }
        }        
    }

    public virtual void Damage(DamageInfo damageInfo)
    {
        // Each buff receives the previous buff's result in list order; for example 10 damage
        // through a buff that halves it and then one that subtracts 2 gives 3.
        float dmg = damageInfo.damage;
        for (int i = 0; i < buffList.Count; i++)
        {
            Buff buff = buffList[i];            
            dmg = buff.OnDamage(dmg);
        }

        damageInfo.damage = dmg;

        // A zero or negative result, or isIgnoreDmg, skips Hurt, but the behavior tree still gets
        // the Alert event.
        if (dmg > 0 && !isIgnoreDmg )
        {
            Hurt(damageInfo);
        }

        if (behavior != null)
        {
            behavior.SendEvent("Alert");
        }        
    }

    public virtual void Heal(float value)
    {
        creature.HP += value;
        // For example, HP 9 healed by 3 with an HPMax of 10 ends at 10.
        creature.HP = creature.HP > creature.HPMax ? creature.HPMax : creature.HP;
    }

    public virtual bool Dead()
    {
        if (isDead)
        {
            return false;
        }

        // isDead is set before buffs run, so AddBuff and Dead calls made from them see the
        // creature as dead; HP sits at 1 until the death goes through.
        isDead = true;
        creature.HP = 1;
        velocity = Vector3.zero;

        // Visiting buffs last to first lets one remove itself without another being skipped.
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            Buff buff = buffList[i];
            buff.BeforeKilled();
        }

        // A BeforeKilled handler that clears isDead stops the death here and makes Dead return
        // false.
        if (!isDead)
        {
            return false;
        }

        // CreatureObject plays the death clip and calls DeadCallback once it has run.
        creature.Dead(IsPlayer, DeadCallback);

        // Only the colliders on the creature object itself are disabled.
        Collider2D[] colliders = creature.GetComponents<Collider2D>();
        foreach (Collider2D collider in colliders)
        {
            collider.enabled = false;
        }

        creature.HP = 0;

        if (behavior != null)
        {
            behavior.enabled = false;
        }

        // Stops DOTween tweens whose target is body2D, and every coroutine on this controller.
        DOTween.Kill(body2D);
        StopAllCoroutines();

        // Players report to the game controller and check every AchievementDead on the controller;
        // other creatures hand over dropCoin at their position and check the one on the creature
        // object.
        if (this is PlayerController)
        {
            GameController.SharedInstance.PlayerDead(this as PlayerController);

            AchievementDead[] achievements = GetComponents<AchievementDead>();
            foreach (AchievementDead achievement in achievements)
            {
                achievement.AchievementCheck();
            }
        }
        else
        {
            GameController.SharedInstance.EnemyDead(creature.dropCoin, transform.position);

            AchievementDead achievement = creature.GetComponent<AchievementDead>();
            if (achievement != null)
            {
                achievement.AchievementCheck();
            }
        }

        return true;
    }

    protected virtual void DeadCallback()
    {
        // Runs after the death clip; buffs are visited last to first.
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            Buff buff = buffList[i];
            buff.AfterKilled();
        }
    }

    public void AddBuff(Buff buff)
    {
        if (isDead || buff == null)
        {
            return;
        }

        // A unique buff whose ToString matches one already held is merged into it and never cast.
        if (buff.isUnique)
        {
            for (int i = 0; i < buffList.Count; i++)
            {
                if (string.Compare(buffList[i].ToString(), buff.ToString()) == 0)
                {
                    buffList[i].Merge(buff);
                    return;
                }
            }
        }

        // OnCast can refuse, and a refused buff is not kept.
        if (buff.OnCast(this))
        {
            buffList.Add(buff);
        }
    }

    public void RemoveBuff(Buff buff)
    {
        buffList.Remove(buff);
    }

    public void AttachBuffFX(GameObject fx)
    {
        // Effects follow the body centre when one is set, otherwise this controller.
        if (creature.center != null)
        {
            fx.GetComponent<FollowTarget>().SetTarget(creature.center);
        }
        else
        {
            fx.GetComponent<FollowTarget>().SetTarget(transform);
        }
    }


    public Vector3 GetEmojiPosition()
    {
        // The result is local to the creature: the centre's local position plus one unit up, or
        // one unit above the origin.
        if (creature.center != null)
        {
            return creature.center.localPosition + new Vector3(0,1,0);
        }
        else
        {
            return new Vector3(0,1,0);
        }
    }

    /// <summary>
    /// Lowering is floored at 20 percent and the applied change is returned, so the caller can undo
    /// exactly that much; for example at 100 percent a change of -90 applies -80 and leaves 20.
    /// Raising has no cap.
    /// </summary>
    public virtual float ChangeMoveSpeed(float percent)
    {
        float trueValue = percent;
        if (percent < 0 && moveSpeedPercent + percent < 20 )
        {
            trueValue = 20 - moveSpeedPercent;
        }
        moveSpeedPercent += trueValue;
        return trueValue;
    }

    public bool HasTarget()
    {
        return target != null;
    }    
    
    private void OnPathComplete(Path _p)
    {
        // Only ABPath results are accepted; any other path type throws.
        ABPath p = _p as ABPath;
        if (p == null) throw new System.Exception("This function only handles ABPaths");

        movePath = p;
        // Index 0 is the start point, so walking begins toward the second waypoint.
        currentPathIdx = 1;
    }
}
