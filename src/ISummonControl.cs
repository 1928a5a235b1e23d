/// <summary>
/// Summoner that caps its live minions; SummonDeadCallback reports each minion that goes away.
/// </summary>
public interface ISummonControl
{
    bool IsSummonMAX();
    void SummonDeadCallback();
}
