/// <summary>
/// Kills a non-player target on cast; OnCast returns false on every path, players included.
/// </summary>
public class BuffEnemyKill : Buff
{
    public BuffEnemyKill ()
    {
        isUnique = true;
    }

    public override bool OnCast(CreatureController target)
    {
        if (!base.OnCast(target))
            return false;

        if (!target.IsPlayer)
            target.Dead();

        return false;
    }
}
