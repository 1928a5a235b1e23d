/*
 * Multiplies the damage of AOE attacks by 1.2 while active, e.g. 10 becomes 12.
 */
using UnityEngine;

public class BuffIncreaseDamageAOE : Buff {
    public BuffIncreaseDamageAOE() {
    }

    public override void OnAttack(Weapon weapon, DamageObject dmg) {
        base.OnAttack(weapon, dmg);
        if (dmg.category == DamageObject.Category.AOE) {
            dmg.damage *= 1.2f;
        }
    }
}
