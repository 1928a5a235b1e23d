/*
 * Multiplies the damage of melee attacks by 1.5 while active, e.g. 10 becomes 15; other categories
 * are unchanged.
 */
using UnityEngine;

public class BuffIncreaseDamageMelee : Buff
{
    public BuffIncreaseDamageMelee()
    {
    }

    public override void OnAttack(Weapon weapon, DamageObject dmg) {
        base.OnAttack(weapon, dmg);
        if (dmg.category == DamageObject.Category.Melee) {
            dmg.damage *= 1.5f;
        }
    }
}
