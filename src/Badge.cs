/*
 * Passive item that can be bought only while the player's badge slots aren't full; OnDrop lets
 * subclasses undo their loot effects.
 */
using UnityEngine;

public class Badge : PassiveItem, ISaleCondition {

	public virtual void OnDrop(HostController host) {}

	public bool IsAvailable(PlayerController player) {
		return !player.CheckBadgeFull();
	}
}
