/*
 * Badge that multiplies the shared upgradeMoney by changeValue on loot and divides by it on drop;
 * with 1.5, a value of 1.0 becomes 1.5, then returns to 1.0.
 */
using UnityEngine;

public class BadgeMoreMoney : Badge {

	public float changeValue;

	public override bool OnLoot(HostController host) {
		if(!base.OnLoot(host)) {
			return false;
		}
		GameController.SharedInstance.upgradeMoney *= changeValue;
		return true;
	}

	public override void OnDrop(HostController host) {
		base.OnDrop(host);
		GameController.SharedInstance.upgradeMoney /= changeValue;
	}
}
