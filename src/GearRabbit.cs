/*
 * Pet that fires its bullet emitter at the target's body centre when one exists, otherwise at the
 * target itself, crediting shots to its master's ID; targetPos goes unused.
 */
using UnityEngine;

public class GearRabbit : PetController
{
	public BulletEmitter emitter;
	PeriodDamage periodDamage;	

	public override void Setup()
	{
		base.Setup();
		emitter.Init(master.UniqueID);
	}

	public override void Attack(Vector3 targetPos)
	{
		base.Attack(targetPos);

		Vector3 pos = target.position;
		CreatureObject creature = target.GetComponent<CreatureObject>();
		if (creature != null && creature.center != null)
		{
			pos = creature.center.position;
		}

		Vector3 direction = pos - emitter.transform.position;
		emitter.Emit(direction);
	}
}
