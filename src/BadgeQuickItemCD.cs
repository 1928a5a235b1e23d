/*
 * Badge that changes the host's item cooldown speed by changeValue after a successful loot and
 * reverses it by the negated value on drop.
 */
using UnityEngine;

public class BadgeQuickItemCD : Badge {
	public float changeValue;

	public override bool OnLoot(HostController host) {
		if(!base.OnLoot(host)) {
			return false;
		}
		host.ChangeItemCDSpeed(changeValue);
		return true;
	}

	public override void OnDrop(HostController host) {
		base.OnDrop(host);
		host.ChangeItemCDSpeed(-changeValue);
	}
}
