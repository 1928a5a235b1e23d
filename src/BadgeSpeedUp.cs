/*
 * Badge that stores the move-speed change ChangeMoveSpeed reports on loot, then reverses that
 * stored amount on drop rather than changeValue.
 */
using UnityEngine;

public class BadgeSpeedUp: Badge {

	public float changeValue;

	private float changeResult;

	public override bool OnLoot(HostController host) {
		if(!base.OnLoot(host)) {
			return false;
		}
		changeResult = host.ChangeMoveSpeed(changeValue);
		return true;
	}

	public override void OnDrop(HostController host) {
		base.OnDrop(host);
		host.ChangeMoveSpeed(-changeResult);
	}
}
