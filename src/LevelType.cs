/// <summary>
/// Levels by their Resources folder name, e.g. LevelData/Forest. The int value is the loot level and
/// the index into the per-level tables of CreatureConfigs, so the hub is 0 and the levels follow in
/// play order.
/// </summary>
public enum LevelType
{
    Basement,
    Forest
}
