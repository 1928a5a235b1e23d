/*
 * Base for bosses. A boss takes damage only while weak, never reports being stuck or changes
 * speed, and on death raises OnBossDead and stops the music. Subclasses open the damage window
 * with EnterWeakStatus and close it with ExitWeakStatus.
 */
using UnityEngine;
public class BossController : CreatureController
{
    protected BossLootList lootList;
    public delegate void DeadAction(BossController boss);
    public event DeadAction OnBossDead;
    public bool isWeak = false;

    public float BossHP { get { return creature.HP; } }
    public float BossHPMax { get { return creature.HPMax; } }
    /// <summary>
    /// Reading always gives false and writing always stores false, so a boss can't be put into the
    /// stuck state.
    /// </summary>
    public override bool IsStuck { get { return false; } set { _isStuck = false; } }
    public override void Setup()
    {
        base.Setup();
        gameObject.tag = "BOSS";
        gameObject.layer = LayerMask.NameToLayer("Enemy");
        lootList = GetComponent<BossLootList>();
        creature.canStun = false;
    }

    public virtual void Active()
    {
        behavior.enabled = true;
    }

    public override void Damage(DamageInfo damageInfo)
    {
        // Hits outside the weak window are dropped before the base class sees them.
        if(!isWeak)
        {
            return;
        }
        base.Damage(damageInfo);
    }

    public override bool Dead()
    {
        if (!base.Dead())
        {
            return false;
        }
        else
        {
            if (OnBossDead != null)
            {
                OnBossDead(this);
            }
            BGMManager.SharedInstance.StopBGM();
        }
        return true;
    }

    public virtual void EnterWeakStatus()
    {
        isWeak = true;
        isMoving = false;
        velocity = Vector3.zero;
        movePath = null;
        StopAllCoroutines();
    }

    public virtual void ExitWeakStatus()
    {
        isWeak = false;
    }

    public override float ChangeMoveSpeed(float percent)
    {
        return 0;
    }
}
