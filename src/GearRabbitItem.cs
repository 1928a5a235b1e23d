/*
 * Active item that summons a pet at the caster's position, makes the caster its master, and moves
 * a pooled summon particle there. Awake pre-creates one particle in the pool, and a null result
 * from the pool skips the particle.
 */
using UnityEngine;
using System.Collections;

public class GearRabbitItem : ActiveItem {

	public GameObject gearPrefab;
	public GameObject summonParticle;

	void Awake() {
		PoolManager.SharedInstance.CreateEntity(summonParticle, 1);
	}

	public override void Active(HostController caster, Hashtable data = null) {
		base.Active(caster, data);
		Vector3 pos = caster.transform.position;
		GameObject robot = GameObject.Instantiate(gearPrefab);
		robot.transform.position = pos;
		PetController pet = robot.GetComponent<PetController>();
		pet.SetMaster(caster);

		GameObject particle = PoolManager.SharedInstance.GetEntity(summonParticle);
		if(particle != null) {
			particle.transform.position = pos;
		}
	}
}
