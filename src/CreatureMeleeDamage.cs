/*
 * Melee hit area for a creature, owned by its parent creature's id; touching a Bullet-category
 * damage object ends that bullet.
 */
using UnityEngine;

public class CreatureMeleeDamage : DamageObject
{
    public override void Start()
    {
        base.Start();
        CreatureObject c = GetComponentInParent<CreatureObject>();
        if (c != null)
        {
            Init(c.uniqueID, damage, buffs);
        }
    }

    protected override bool IsDamageMutex(DamageObject dmg)
    {
        if (dmg.category == Category.Bullet)
        {
            return true;
        }

        return false;
    }
}
