/// <summary>
/// Slows a target for a fixed time without stacking: casting applies the speed change and keeps the
/// amount ChangeMoveSpeed returns, a repeat cast restarts the timer, and removal reverses that
/// returned amount.
/// </summary>
public class BuffFreeze : Buff
{
    private float slowPercent;

    public BuffFreeze(float slowPercent, float duration)
    {
        isUnique = true;
        this.slowPercent = slowPercent;
        this.duration = duration;
    }

    public override bool OnCast(CreatureController target)
    {
        if (!base.OnCast(target))
            return false;
        
        slowPercent = target.ChangeMoveSpeed(slowPercent);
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

        target.ChangeMoveSpeed(-slowPercent);
    }
}
