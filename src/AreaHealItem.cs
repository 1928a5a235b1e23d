/*
 * Active item that, after the base cooldown reset and sound, spawns the heal-area prefab at the
 * item's position and sets its heal value and duration.
 */
using UnityEngine;
using System.Collections;

public class AreaHealItem : ActiveItem {

	public GameObject fxPrefab;
	public float healValue;
	public float duration;

	public override void Active(HostController caster, Hashtable data = null) {
		base.Active(caster, data);
		GameObject healArea = GameObject.Instantiate(fxPrefab);
		healArea.transform.position = transform.position;
		healArea.GetComponent<AreaHeal>().Setup(healValue, duration);
	}
}
