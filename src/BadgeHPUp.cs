/*
 * Badge that raises the host's max HP by changeValue after a successful loot and applies the
 * negated value on drop.
 */
using UnityEngine;

public class BadgeHPUp : Badge {
	public float changeValue;

	public override bool OnLoot(HostController host) {
		if(!base.OnLoot(host)) {
			return false;
		}
		host.MaxHPChange(changeValue);
		return true;
	}

	public override void OnDrop(HostController host) {
		base.OnDrop(host);
		host.MaxHPChange(-changeValue);
	}
}
