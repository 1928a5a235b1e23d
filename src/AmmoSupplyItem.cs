/*
 * Ammo pickup that stays on the ground when the host's current weapon cannot charge, showing a
 * melee-specific tip or the generic fail tip; otherwise it charges the weapon by percent and is
 * consumed.
 */
using UnityEngine;
using I2.Loc;

public class AmmoSupplyItem : ConsumableItem {

	public float percent = 100;
	[TermsPopup]
	public string meleeChargeTip;

	public override bool OnLoot(HostController host) {
		if(!host.CurrentWeapon.CanCharge()) {
			Animator anim = GetComponent<Animator>();
			if(anim != null) {
				anim.SetTrigger("ChargeFail");
			}			
			if(host.CurrentWeapon is MeleeWeapon) {
				PanelUIManager.SharedInstance.ShowMessagePanel(meleeChargeTip, GetInfoShowPosition());
			} else {
				LootFailTip();
			}
			// Returning before base.OnLoot skips the Destroy in ConsumableItem, so the pickup
			// remains.
			return false;
		}

		host.ChargeWeapon(percent);
		return base.OnLoot(host);
	}
}
