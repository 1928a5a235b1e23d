/*
 * Pet that drops a pooled period-damage object at its own position on each attack, owned by its
 * master and set to the configured damage and duration; Setup pools one instance ahead of time.
 */
using UnityEngine;

public class GearToad : PetController
{
    public GameObject damageGO;
    public float damage = 2f;
    public float duration = 4f;
	PeriodDamage periodDamage;

	public override void Setup()
    {
        base.Setup();
        PoolManager.SharedInstance.CreateEntity(damageGO, 1);
    }

	public override void Attack(Vector3 targetPos)
	{
		base.Attack(targetPos);

		GameObject go = PoolManager.SharedInstance.GetEntity(damageGO);
        go.transform.position = transform.position;
        periodDamage = go.GetComponent<PeriodDamage>();
        periodDamage.ownerID = master.UniqueID;
        periodDamage.damage = damage;
        periodDamage.duration = duration;
	}
}
