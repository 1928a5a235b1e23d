/*
 * Poison damage over time that does not stack: a repeat cast only restarts the duration, casting
 * attaches the pooled poison effect and deals one immediate hit, and removal or death hides the
 * effect.
 */
using UnityEngine;

public class BuffDOTPoison : BuffDOT
{
    private GameObject fx;

    public BuffDOTPoison(float value, float tick, float duration) : base(value, tick, duration)
    {
        isUnique = true;
        damageType = DamageType.Poison;
    }

    /// <summary>
    /// Resetting durationTimer gives the running poison its full duration again from now; the new
    /// buff's values are not used.
    /// </summary>
    public override void Merge(Buff sameBuff)
    {
        //同类buff覆盖持续时间
        durationTimer = 0;
    }

    public override bool OnCast(CreatureController target)
    {
        if (!base.OnCast(target))
            return false;

        //附加特效
        fx = PoolManager.SharedInstance.GetEntity("BuffFXPoison");
        target.AttachBuffFX(fx);

        //中毒伤害
        DamageInfo damageInfo = new DamageInfo()
        {
            damage = dmgValue,
            type = damageType
        };
        target.Damage(damageInfo);

        return true;
    }

    public override void OnRemove()
    {
        base.OnRemove();

        HideFX();
    }

    public override void AfterKilled()
    {
        // The base AfterKilled calls OnRemove, which here hides the effect as well, so HideFX runs
        // twice on death.
        base.AfterKilled();

        HideFX();
    }

    //隐藏特效
    private void HideFX()
    {
        fx.GetComponent<FollowTarget>().SetTarget(null);
        fx.SetActive(false);
    }
}
