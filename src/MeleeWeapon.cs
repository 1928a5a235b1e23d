/*
 * A melee weapon that places a pooled damage effect range units in front of the holder's center,
 * rotated to the attack direction. AttackStarted blocks further attacks until EndAttack runs and
 * attackTimer exceeds the longer of the swing duration and attack_interval. ComboAnimation
 * alternates between up and down swing names.
 */
using UnityEngine;

public class MeleeWeapon : Weapon
{
    protected WeaponSound sfx;
    private int combo=0;
    private float attackDuration;
    private bool canAttack = true;
    private string comboStep = "_down";

    public override string AttackAnimation
    {
        get { return base.AttackAnimation + "_down"; }
    }

    public string ComboAnimation
    {
        get
        {
            // Reading this property changes state: the first read returns _up, the next _down, and
            // so on alternately.
            combo++;
            if (combo > 1) combo = 0;
            if (combo == 1) comboStep = "_up";
            else comboStep = "_down";

            return base.AttackAnimation + comboStep;
        }
    }

    public override void Start()
    {
        base.Start();
        PoolManager.SharedInstance.CreateEntity(damageEntity, 5);
        sfx = GetComponent<WeaponSound>();
    }

    public override bool CanAttack()
    {
        return (attackTimer > attackDuration && canAttack);
    }

    public void AttackStarted(float duration)
    {
        canAttack = false;
        attackTimer = 0;
        // For example, a 0.5 s swing with attack_interval 0.3 holds the next attack until the
        // timer passes 0.5.
        if (attack_interval < duration) attackDuration = duration;
        else attackDuration = attack_interval;
    }

    public override void Attack(float base_crit, Vector2 direction)
    {
        base.Attack(base_crit, direction);

        if(sfx != null)
            sfx.PlaySound(RangedWeapon.ActionCategory.Fire);

        GameObject effect = PoolManager.SharedInstance.GetEntity(damageEntity);
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        effect.transform.rotation = rotation;
        HostObject host = GetComponentInParent<HostObject>();
        // The effect sits range units along the rotated direction from host.center.
        Vector3 offset = rotation * (Vector3.right * range);

        effect.transform.position = host.center.position + offset;

        DamageObject dmg = effect.GetComponent<DamageObject>();
        dmg.Init(ownerID, attackDamage, force, attackBuff,isCrit);

        OnDamageCreated(this, dmg);
    }

    public override void EndAttack()
    {
        base.EndAttack();
        canAttack = true;
    }

}
