/// <summary>
/// Refunds ammunition on critical hits: when the crit comes from a RangedWeapon, one is added back
/// to its bullet_remains.
/// </summary>
public class BuffCritSaveBullet : Buff
{
    public BuffCritSaveBullet()
    { }

    public override void OnAttack(Weapon weapon, DamageObject dmg)
    {
        base.OnAttack(weapon, dmg);

        if (dmg.isCrit && weapon is RangedWeapon)
        {
            //暴击抵扣弹药
            RangedWeapon rangedWeapon = weapon as RangedWeapon;
            rangedWeapon.bullet_remains++;
        }
    }
}
