/*
 * Badge that raises the shared upgradeLoot count by one after a successful loot and lowers it by
 * one when dropped.
 */
using UnityEngine;

public class BadgeBetterLoot : Badge {

	public float changeValue;

	public override bool OnLoot(HostController host) {
		if(!base.OnLoot(host)) {
			return false;
		}
		GameController.SharedInstance.upgradeLoot += 1;
		return true;
	}

	public override void OnDrop(HostController host) {
		base.OnDrop(host);
		GameController.SharedInstance.upgradeLoot -= 1;
	}
}
