/// <summary>
/// Freezes a target in place for a set duration by setting IsStuck on cast and clearing it on
/// removal; a repeat cast only restarts the timer.
/// </summary>
public class BuffFrozen : Buff
{
    public BuffFrozen(float duration)
    {
        isUnique = true;
        this.duration = duration;
    }

    public override bool OnCast(CreatureController target)
    {
        if (!base.OnCast(target))
            return false;

        target.IsStuck = true;

        return true;
    }

    public override void Merge(Buff sameBuff)
    {
        base.Merge(sameBuff);
        durationTimer = 0;
    }

    public override void OnRemove()
    {
        base.OnRemove();

        target.IsStuck = false;
    }
}
