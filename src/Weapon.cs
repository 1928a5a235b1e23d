/*
 * Base weapon holding stats, crit rolls and animation names. Awake builds names from type and
 * holdMode, for example ranged_onehand_attack. Start sets attackTimer to attack_interval, so the
 * first attack is not delayed, and Update advances the timer. BaseAttack rolls a crit and fixes
 * the damage, crit flag and buff that subclasses pass to their damage objects and report through
 * OnAttack.
 */
using UnityEngine;

public class Weapon : ItemObject
{
    public enum HoldMode { onehand, twohands, dual }
    public enum Type { ranged, melee}

    public Type type;
    public HoldMode holdMode;

    public GameObject damageEntity;

    public float damage;
    public DamageType damage_type;
    public float crit_rate;
    public string crit_buff;
    public float attack_interval;
    public float reload_time;
    public float range;
    public float recoil;
    public float force;

    private string m_idleAnimation;
    public string IdleAnimation { get { return m_idleAnimation; } }

    private string m_attackAnimation;
    public virtual string AttackAnimation { get { return m_attackAnimation; } }

    private string m_reloadAnimation;
    public string ReloadAnimation { get { return m_reloadAnimation; } }


    protected bool isCrit = false;
    protected string attackBuff;
    protected float attackDamage;
    /// <summary>
    /// Seconds since the last attack, which subclasses compare with attack_interval.
    /// </summary>
    protected float attackTimer;

    /// <summary>
    /// Raised by OnDamageCreated with the weapon and the damage object it created.
    /// </summary>
    public event System.Action<Weapon,DamageObject> OnAttack;

    public virtual void Awake()
    {
        m_idleAnimation = type.ToString() + "_" + holdMode.ToString() + "_idle";
        m_attackAnimation = type.ToString() + "_" + holdMode.ToString() + "_attack";
        m_reloadAnimation = type.ToString() + "_" + holdMode.ToString() + "_reload";

        // Only the idle and attack names can be overridden, and only when a matching entry exists.
        WeaponCustomAnimation custom = GetComponent<WeaponCustomAnimation>();
        if(custom != null)
        {
            var idle = custom.IdleAnimation;
            if(idle != null)
            {
                m_idleAnimation = idle;
            }

            var attack = custom.AttackAnimation;
            if(attack != null)
            {
                m_attackAnimation = attack;
            }
        }
    }

    // Start is called before the first frame update
    public virtual void Start()
    {
        attackTimer = attack_interval;
    }

    public virtual void Update()
    {
        attackTimer+=Time.deltaTime;
    }

    public virtual bool CanCharge()
    {
        return false;
    }

    public virtual void Charge(float percent)
    {

    }

    public virtual bool CanAttack()
    {
        return false;
    }

    public virtual void BeginAttack()
    { }

    public virtual void Attack(float base_crit, Vector2 direction)
    {
        BaseAttack(base_crit);
    }

    protected void BaseAttack(float base_crit)
    {
        attackTimer = 0;
        // The crit chance is crit_rate plus the caller's base_crit; for example, 0.1 plus 0.15
        // gives 25%, and a sum above 1 always crits.
        if (Random.Range(0,1f) < crit_rate + base_crit)
        {
            // A crit doubles damage and swaps the buff to crit_buff.
            attackDamage = damage * 2;
            isCrit = true;
            attackBuff = crit_buff;
        }
        else
        {
            attackDamage = damage;
            isCrit = false;
            attackBuff = buff;
        }
    }

    protected void OnDamageCreated(Weapon weapon, DamageObject dmg)
    {
        if (OnAttack != null)
        {
            OnAttack(weapon,dmg);
        }
    }

    public virtual void EndAttack()
    {  }

    public virtual bool CanReload()
    {
        return false;
    }

    public virtual bool NeedReload()
    {
        return false;
    }

    public virtual void Reload(System.Action callback= null)
    { }

    /// <summary>
    /// Defaults of 0.05 s, 0.3 and 2 apply unless a WeaponShakeFX on the same object supplies its
    /// own values.
    /// </summary>
    public void GetShakeFX(out float time, out float strength, out int vibrato)
    {
        time = 0.05f;
        strength = 0.3f;
        vibrato = 2;

        WeaponShakeFX fx = GetComponent<WeaponShakeFX>();
        if(fx != null)
        {
            time = fx.time;
            strength = fx.strength;
            vibrato = fx.vibrato;
        }
    }

}
