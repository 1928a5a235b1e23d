/*
 * On damage, plays an optional sound and places a pooled hit effect, pre-created once in Awake.
 * The effect goes at the damage point, or at this object's position when no point is given.
 */
using UnityEngine;

public class HitParticle : MonoBehaviour, IDamageable
{
	public GameObject hitParticle;
	public SoundMod soundMod;

	void Awake()
	{
		PoolManager.SharedInstance.CreateEntity(hitParticle, 1);
	}

	public void Damage(DamageInfo damageInfo)
	{
		if(soundMod != null)
		{
			soundMod.Play();
		}

		// The sound still plays when no effect prefab is set.
		if(hitParticle == null)	return;

		GameObject entity				=	PoolManager.SharedInstance.GetEntity(hitParticle);
		var render	=	GetComponentInParent<Renderer>();

		if(render != null)
		{
			// Matches the nearest parent renderer's sorting order so the effect draws level with
			// it.
			entity.GetComponent<Renderer>().sortingOrder	=	render.sortingOrder;
		}

		var pos		=	transform.position;

		if(damageInfo.damagePosition != Vector3.zero)
		{
			pos		=	damageInfo.damagePosition;
		}

		entity.transform.position		=	pos;
	}
}
