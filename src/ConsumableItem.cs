/*
 * Single-use pickup: OnLoot schedules its own destruction, shows the loot info message when a key
 * is set, then runs the base loot logic. Messages are placed above the first child renderer's
 * bounds.
 */
using UnityEngine;
using I2.Loc;

public class ConsumableItem : Item {

	[TermsPopup]
	public string lootFailKey;

	public string UseEffectInfo {
		get { return LocalizationManager.GetTranslation(lootInfoKey); }
	}

	public override bool OnLoot(HostController host) {
		// Unity defers Destroy to the end of the frame, so the rest of this method and subclass
		// code still run.
		Destroy(gameObject);
		if(string.Compare(lootInfoKey, "") != 0) {			
			PanelUIManager.SharedInstance.ShowMessagePanel(lootInfoKey, GetInfoShowPosition());	
		}
		return base.OnLoot(host);
	}

	public void LootFailTip() {
		if(string.Compare(lootFailKey, "") == 0) {
			return;
		}
		PanelUIManager.SharedInstance.ShowMessagePanel(lootFailKey, GetInfoShowPosition());	
	}

	protected Vector3 GetInfoShowPosition() {
		Bounds bound = GetComponentInChildren<Renderer>().bounds;
		// Half the bounds height plus 0.5 units places the message just above the top edge.
		Vector3 showPos = bound.center + new Vector3(0, bound.size.y / 2 + 0.5f, 0);
		return showPos;
	}
}
