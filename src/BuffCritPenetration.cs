/// <summary>
/// Makes critical bullets penetrate: on each attack, damage that is a Bullet and marked crit gets
/// isPenetration set.
/// </summary>
public class BuffCritPenetration : Buff
{
    public BuffCritPenetration()
    { }

    public override void OnAttack(Weapon weapon, DamageObject dmg)
    {
        base.OnAttack(weapon, dmg);

        if (dmg is Bullet && dmg.isCrit)
        {
            Bullet bullet = dmg as Bullet;
            bullet.isPenetration = true;
        }
    }
}
