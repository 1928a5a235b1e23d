using UnityEngine;

/// <summary>
/// One hit as handed to every IDamageable it reaches. A damagePosition of Vector3.zero means the
/// position was not set.
/// </summary>
public class DamageInfo
{
    public int sourceId;
    public float damage;
    public DamageType type;
    public bool isCrit;
    public Vector2 force;
    public Vector3 damagePosition;
}
