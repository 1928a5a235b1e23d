/*
 * Forwards every damage call to the IDamageable component found on the assigned target object at
 * Start.
 */
using UnityEngine;

public class DamageToTarget : MonoBehaviour, IDamageable
{
    public GameObject target;
    IDamageable dmgTarget;

    // Use this for initialization
    void Start()
    {
        dmgTarget = target.GetComponent<IDamageable>();
    }

    public void Damage(DamageInfo damageInfo)
    {
        dmgTarget.Damage(damageInfo);
    }
}
