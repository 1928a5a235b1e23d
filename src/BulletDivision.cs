/*
 * Bullet that, when it stops, makes its BulletEmitter fire a new volley whose bullets carry one
 * fewer division, so splitting ends after divideTimes generations.
 */
using UnityEngine;

public class BulletDivision : Bullet
{
    public BulletEmitter endSet;
    public int divideTimes;

    private int remainTimes;

    public override void Setup(float shotSpeed, float range, bool penetration = false)
    {
        base.Setup(shotSpeed, range, penetration);
        endSet.Init(ownerID, damage, shotSpeed, range, force, buffs);
        this.remainTimes = divideTimes;
    }

    public override void DamageOver()
    {
        base.DamageOver();
        // With divideTimes 2, the first bullet emits with 1 left, those emit with 0, and those
        // test 0 > 0 and stop.
        if (remainTimes-- > 0)
        {
            endSet.SetDivisionMode(remainTimes);
            endSet.Emit();
        }
    }

    public void SetRemainTime(int times)
    {
        remainTimes = times;
    }
}
