/*
 * A weapon that fires a pooled damage entity from a point range units ahead of the holder's center
 * along the aim direction. It plays a fire sound when one is present. Attacks are allowed once
 * attackTimer exceeds attack_interval, and the timer is reset on each attack.
 */
using UnityEngine;

public class PlayerWeapon : Weapon
{
    protected WeaponSound sfx;
    private bool canAttack = true;

    public float bulletSpeed;
    public float bulletRange;

    public override void Start()
    {
        base.Start();
        PoolManager.SharedInstance.CreateEntity(damageEntity);
        sfx = GetComponent<WeaponSound>();
    }

    public override bool CanAttack()
    {
        return (attackTimer > attack_interval && canAttack);
    }

    public override void Attack(float base_crit, Vector2 direction)
    {
        base.Attack(base_crit, direction);
        attackTimer = 0;

        if (sfx != null)
            sfx.PlaySound(RangedWeapon.ActionCategory.Fire);

        GameObject effect = PoolManager.SharedInstance.GetEntity(damageEntity);
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        effect.transform.rotation = rotation;
        HostObject host = GetComponentInParent<HostObject>();
        // For example, range 1 aiming straight up places the entity one unit above host.center.
        Vector3 offset = rotation * (Vector3.right * range);

        effect.transform.position = host.center.position + offset;

        DamageObject dmg = effect.GetComponent<DamageObject>();
        dmg.Init(ownerID, attackDamage, force, attackBuff, isCrit);

        // Bullet entities also get bulletSpeed and bulletRange; other entities keep only the Init
        // values.
        if (dmg is Bullet)
        {
            (dmg as Bullet).Setup(bulletSpeed, bulletRange, false);
        }
    }
}
