/// <summary>
/// Deals dmgValue of the damageType a subclass picks to the target on every tick, until the
/// duration set in the constructor runs out.
/// </summary>
public class BuffDOT : Buff
{
    protected DamageType damageType;
    protected float dmgValue;

    public BuffDOT(float value, float tick, float duration)
    {
        this.dmgValue = value;

        this.tick = tick;
        this.duration = duration;
    }

    public override void OnTick()
    {
        base.OnTick();
        //DOT效果
        DamageInfo dotInfo = new DamageInfo()
        {
            damage = dmgValue,
            type = damageType
        };
        target.Damage(dotInfo);
    }
}
