/// <summary>
/// Kind of damage; Normal is the default for weapons and damage objects.
/// </summary>
public enum DamageType
{
    Normal,
    Fire,
    Poison
}
