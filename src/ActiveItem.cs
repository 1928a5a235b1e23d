/*
 * Cooldown-gated usable item: Active resets timer to zero and plays any attached sound, UpdateCD
 * refills timer toward cd at a rate scaled by factor, and CanUse reports ready once timer reaches
 * cd.
 */
using UnityEngine;
using System.Collections;

public class ActiveItem: Item {
	public float cd;
	[HideInInspector]
	public float timer;

	void Start()
	{
		// Starting at cd makes the item usable right away; with cd 10 and factor 2, a full refill
		// after use takes 5 seconds.
		timer = cd;
	}

	public void UpdateCD(float factor) {
		if(timer >= cd) {
			return;
		}
		timer += Time.deltaTime * factor;
		if(timer > cd) {
			timer = cd;
		}
	}

	public virtual bool CanUse() {
		return timer >= cd;
	}

	public virtual void Active(HostController caster, Hashtable data = null) {
		timer = 0;
		SoundMod sound = GetComponent<SoundMod>();
		if(sound != null) {
			sound.Play();
		}
	}
}
