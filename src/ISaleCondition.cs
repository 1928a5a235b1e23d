/// <summary>
/// Extra check a shop item makes before the player may buy it.
/// </summary>
public interface ISaleCondition
{
    bool IsAvailable(PlayerController player);
}
