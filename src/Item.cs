using UnityEngine;
using I2.Loc;

/// <summary>
/// Extends base loot logic with a sound, which plays only when base OnLoot succeeds and a sound is
/// set.
/// </summary>
public class Item: ItemObject {

	public SoundMod lootSound;
	[TermsPopup]
	public string lootInfoKey;

	public override bool OnLoot(HostController host) {
		if(!base.OnLoot(host))
			return false;

		if(lootSound != null) {
			lootSound.Play();
		}
		return true;
	}
}
