/*
 * Bullet that keeps flying after hits and flips its rotation on each one. It deactivates only on a
 * hit once the hit count reaches divideTimes, or when it passes its range.
 */
using UnityEngine;

public class BulletRefraction : Bullet
{
    public int divideTimes;

    private int remainTimes;

    public override void Setup(float shotSpeed, float range, bool penetration = false)
    {
        base.Setup(shotSpeed, range, penetration);

        this.remainTimes = divideTimes;
    }

    public override void DamageOver()
    {
        // DetectDamage counts the hits; the bullet is spent on the hit after divideTimes.
        if (remainTimes == 0)
        {
            base.DamageOver();
        }
    }

    public override void OutRange()
    {
        base.OutRange();
        gameObject.SetActive(false);
    }

    public override bool DetectDamage(Collider2D other)
    {
        if (!base.DetectDamage(other)) return false;

        // Inverting a pure z rotation negates its angle, e.g. 30 degrees becomes -30, which
        // mirrors the path across the x axis.
        transform.rotation = Quaternion.Inverse(transform.rotation);
        // The decrement runs after base.DetectDamage has already called DamageOver, so DamageOver
        // sees the count from before this hit.
        remainTimes--;

        return true;
    }
}
