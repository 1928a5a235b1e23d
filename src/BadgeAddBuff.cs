/*
 * Badge that, after base loot succeeds, builds a buff from its buff name and adds it to the host,
 * keeping that instance so OnDrop removes the same one.
 */
using UnityEngine;

public class BadgeAddBuff : Badge {

	private Buff saveBuff;

	public override bool OnLoot(HostController host) {
		if(!base.OnLoot(host)) {
			return false;
		}
		saveBuff = BuffCreater.GetBuff(buff);
		host.AddBuff(saveBuff);
		return true;
	}

	public override void OnDrop(HostController host) {
		base.OnDrop(host);
		host.RemoveBuff(saveBuff);
	}
}
