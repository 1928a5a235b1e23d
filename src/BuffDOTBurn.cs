/*
 * Fire damage over time that does not stack: a repeat cast only restarts the duration, casting
 * attaches the pooled burn effect and deals one immediate hit, and removal or death hides the
 * effect.
 */
using UnityEngine;

public class BuffDOTBurn : BuffDOT
{
    private GameObject fx;

    public BuffDOTBurn(float value, float tick, float duration) : base(value, tick, duration)
    {
        isUnique = true;
        damageType = DamageType.Fire;
    }

    /// <summary>
    /// Resetting durationTimer gives the running burn its full duration again from now; the new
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
        fx = PoolManager.SharedInstance.GetEntity("BuffFXBurn");
        target.AttachBuffFX(fx);

        //灼烧伤害
        DamageInfo burnInfo = new DamageInfo()
        {
            damage = dmgValue,
            type = damageType
        };
        target.Damage(burnInfo);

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
