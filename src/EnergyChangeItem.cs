using UnityEngine;

/// <summary>
/// Consumable that changes the host's energy by changeValue once base loot succeeds.
/// </summary>
public class EnergyChangeItem : ConsumableItem {

	public float changeValue;

	public override bool OnLoot(HostController host) {
		if(!base.OnLoot(host)) {
			return false;
		}
		host.EnergyChange(changeValue);
		return true;
	}
}
