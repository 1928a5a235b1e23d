/*
 * Marks a boss as weak: casting fails on any target that is not a BossController, and otherwise
 * sets isWeak, which this buff never clears.
 */
using UnityEngine;

public class BuffBossWeak : Buff
{
    private BossController boss;

    public BuffBossWeak()
    {
        isUnique = true;
    }

    public override bool OnCast(CreatureController target)
    {
        if (!(target is BossController) || !base.OnCast(target))
            return false;

        boss = target as BossController;
        boss.isWeak = true;

        return true;
    }
}
