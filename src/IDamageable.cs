/// <summary>
/// Anything that reacts to a hit; DamageObject calls it on every match under the hit collider.
/// </summary>
public interface IDamageable
{
    void Damage(DamageInfo damageInfo);
}
