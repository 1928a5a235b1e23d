/*
 * Badge that applies changeValue to the host's crit after a successful loot and applies its
 * negation on drop.
 */
using UnityEngine;

public class BadgeCritUp : Badge {
	public float changeValue;

	public override bool OnLoot(HostController host) {
		if(!base.OnLoot(host)) {
			return false;
		}
		host.CritChange(changeValue);
		return true;
	}

	public override void OnDrop(HostController host) {
		base.OnDrop(host);
		host.CritChange(-changeValue);
	}
}
