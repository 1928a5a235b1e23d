/*
 * Shared hit logic for damage sources: a trigger entry calls DetectDamage, which handles other
 * damage objects, scales damage by the target's DamageConvert, picks a push force, filters
 * creature targets and adds buffs, then sends one DamageInfo to each IDamageable under the
 * collider. Subclasses set the category and override DamageOver and IsDamageMutex.
 */
using UnityEngine;

public class DamageObject : MonoBehaviour
{
    public enum Category
    {
        Unknown,
        Bullet,
        Melee,
        AOE
    }

    public Category category;

    public DamageType type;
    public int ownerID;
    public float damage;
    public string buffs;
    public float force;
    public bool isCrit;
    public bool isIgnoreTrigger;

    protected bool isExplosionForce;

    public virtual void Start()
    {
        // Subclasses that override Start call base.Start so the object lands on the Damage layer.
        gameObject.layer = LayerMask.NameToLayer("Damage");
    }
    public void Init(int id)
    {
        this.ownerID = id;
    }
    public void Init(int id, float damage, string buffs)
    {
        this.Init(id);
        this.damage = damage;
        this.buffs = buffs;
    }
    public void Init(int id, float damage, float force, string buffs, bool isCrit)
    {
        this.Init(id, damage, buffs);
        this.force = force;
        this.isCrit = isCrit;
    }

    public virtual bool DetectDamage(Collider2D other)
    {
        // Normally creatures are hit only through their trigger colliders; isIgnoreTrigger flips
        // that, skipping triggers and hitting solid colliders.
        if (isIgnoreTrigger && other.isTrigger == true) return false;
        DamageObject d = other.GetComponent<DamageObject>();
        if (d != null)
        {
            // Hitting another damage object never deals damage; in the mutex case it ends the
            // other one, e.g. a melee swing stopping a bullet, and counts as a hit.
            if (IsDamageMutex(d))
            {
                d.DamageOver();
                return true;
            }

            return false;
        }

        float dmg = this.damage;
        DamageConvert dc = other.GetComponent<DamageConvert>();
        if (dc != null)
        {
            dmg *= dc.power;
        }

        // By default the push runs along this object's right axis; explosion force points from
        // this object to the target, so force 8 with a target straight above pushes (0, 8).
        Vector2 force = transform.right * this.force;
        if (isExplosionForce)
        {
            Vector3 dir = other.transform.position - transform.position;
            force = dir.normalized * this.force;
        }
        CreatureObject co = other.GetComponentInParent<CreatureObject>();
        if (co != null)
        {
            var cc = co.GetComponentInChildren<CreatureController>();
            // A creature is skipped if it owns this damage, if the collider is solid while
            // triggers are not ignored, if it ignores damage or is dead, or if the game rules
            // reject this pair; buffs apply only after all checks pass.
            if (ownerID == cc.UniqueID ||
                (!isIgnoreTrigger && other.isTrigger == false) ||
                cc.isIgnoreDmg ||
                cc.isDead ||
                !GameController.SharedInstance.IsDamageValid(ownerID, cc.UniqueID))
            {
                return false;
            }

            cc.AddBuff(BuffCreater.GetBuff(buffs));
        }

        DamageInfo info = new DamageInfo()
        {
            sourceId = ownerID,
            damage = dmg,
            type = type,
            isCrit = isCrit,
            force = force,
            damagePosition = other.transform.position
        };
        // Bullets report their own position as the hit point instead of the target's centre.
        if (category == Category.Bullet)
        {
            info.damagePosition = transform.position;
        }

        // Each IDamageable on the collider's object or its children gets the same info.
        IDamageable[] damageables = other.GetComponentsInChildren<IDamageable>();
        if (damageables != null)
        {
            for (int i = 0; i < damageables.Length; i++)
            {
                damageables[i].Damage(info);
            }
        }

        // ThroughObject targets take the damage but show no hit particle.
        if (other.GetComponent<ThroughObject>() == null)
        {
            DamageParticle p = this.GetComponent<DamageParticle>();
            if (p != null)
            {
                p.Damage(info);
            }
        }

        return true;
    }

    public virtual void DamageOver()
    {
    }

    protected virtual bool IsDamageMutex(DamageObject dmg)
    {
        return false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        DetectDamage(other);
    }
}
