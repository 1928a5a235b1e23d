/*
 * Bullet that sets off its child ExplosionCreater on each ending: stopping at a hit, passing
 * through a target, or reaching its range.
 */
using UnityEngine;

public class BulletBomb : Bullet
{
    protected override void Awake()
    {
        base.Awake();

        // Category AOE, not Bullet, so the melee mutex checks do not cancel this bullet.
        category = Category.AOE;
    }

    public override void DamageOver()
    {
        Explosion();
        base.DamageOver();
    }

    public override void Penetration()
    {
        base.Penetration();
        Explosion();
    }

    public override void OutRange()
    {
        base.OutRange();
        Explosion();
    }

    private void Explosion()
    {
        ExplosionCreater exp = GetComponentInChildren<ExplosionCreater>();
        if (exp != null)
        {
            exp.Init(type, damage, buffs, force);
            exp.Create();
        }
    }
}
