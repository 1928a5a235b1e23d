/*
 * Damage object that takes its owner id from the nearest parent creature at Start and keeps its
 * own damage and buffs.
 */
using UnityEngine;

public class CreatureSpecDamage : DamageObject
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
}
