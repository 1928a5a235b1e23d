/*
 * Reacts to damage with an optional sound and a pooled hit effect, one of which is pre-created in
 * Awake. The effect is placed at the damage point or, failing that, at this object.
 */
using UnityEngine;

public class DamageParticle : MonoBehaviour, IDamageable
{
	public GameObject hitParticle;
	public SoundMod soundMod;

	void Awake()
	{
		PoolManager.SharedInstance.CreateEntity(hitParticle, 1);
	}

	public void Damage(DamageInfo damageInfo)
	{
		GameObject entity				=	PoolManager.SharedInstance.GetEntity(hitParticle);

		// With no pooled entity returned, nothing happens, not even the sound.
		if(entity == null)	return;

		if(soundMod != null)
		{
			soundMod.Play();
		}

		var render	=	GetComponentInParent<Renderer>();
		if(render != null)
		{
			// Copies the sorting order of the nearest Renderer up the hierarchy so the effect
			// draws at the same depth.
			entity.GetComponent<Renderer>().sortingOrder	=	render.sortingOrder;
		}

		var pos		=	transform.position;

		// A damagePosition of exactly zero is treated as unset and falls back to this object's
		// position.
		if(damageInfo.damagePosition != Vector3.zero)
		{
			pos		=	damageInfo.damagePosition;
		}

		entity.transform.position		=	pos;
	}
}
