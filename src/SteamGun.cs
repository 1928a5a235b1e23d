/*
 * A ranged weapon whose last round is special. The shot fired with one round left deals double
 * damage as a crit and uses the lastBullet entity, because the count is already zero when
 * GetDamageEntity runs. Each attack also has about an even chance to drop one coin.
 */
using UnityEngine;

public class SteamGun : RangedWeapon
{
    public GameObject lastBullet;

    public override void Start()
    {
        base.Start();
        PoolManager.SharedInstance.CreateEntity(lastBullet);
    }

    public override GameObject GetDamageEntity()
    {
        if (bullet_remains == 0)
            return PoolManager.SharedInstance.GetEntity(lastBullet);
        else
            return base.GetDamageEntity();
    }

    public override void Attack(float base_crit, Vector2 direction)
    {
        BaseAttack(base_crit);

        if (bullet_remains == 1)
        {
            isCrit = true;
            attackDamage = damage * 2;
        }

        Fire(direction);

        if (bullet_remains == 0)
            bullet_remains = 0;

        if(Random.Range(0,1f) > 0.5f)
            GameController.SharedInstance.DropCoin(1, transform.position);
    }
}
