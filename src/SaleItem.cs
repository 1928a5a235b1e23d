using UnityEngine;

/// <summary>
/// Shop slot for the item component on the same object. On highlight it shows the info panel for
/// the item's category and a cost panel. On interaction it buys the item. Start copies the item's
/// price, adds a StaticY offset helper, and sorts the item into a display category. A purchase
/// first checks any ISaleCondition and then charges coins. On success, the StaticY helper and this
/// component are removed, and the host takes the object as loot.
/// </summary>
public class SaleItem : InteractiveObject {

	public int price;
	private Category category;

	private ItemObject item;

	public override void Start() {
		base.Start();
		item = GetComponent<ItemObject>();
		price = item.price;

		// 設一個自動偏移y軸的script.
		var staticY = gameObject.AddComponent<NorbeVex.StaticY>();
		staticY.isBaseParent = true;
		staticY.yOffset = 1;

		if(item is RangedWeapon) {
			category = Category.RangedWeapon;
		} else if(item is MeleeWeapon) {
			category = Category.MeleeWeapon;
		} else if(item is Badge) {
			category = Category.Badge;
		}
	}

	public override void OnHighlighted(int playerIndex) {
		base.OnHighlighted(playerIndex);
		switch(category) {
			case Category.RangedWeapon:
				RangedWeapon ranged = item as RangedWeapon;
				PanelUIManager.SharedInstance.ShowRangedWeaponPanel(ranged, gameObject, playerIndex, InfoPanelPos);
				break;
			case Category.MeleeWeapon:
				MeleeWeapon melee = item as MeleeWeapon;
				PanelUIManager.SharedInstance.ShowMeleeWeaponPanel(melee, gameObject, playerIndex, InfoPanelPos);
				break;
			case Category.Badge:
				Badge badge = item as Badge;
				PanelUIManager.SharedInstance.ShowInfoPanel(badge.lootInfoKey, gameObject, playerIndex, InfoPanelPos);
				break;
		}
		// The cost panel is placed 0.8 units right and 0.05 units up from the parent's position.
		Vector3 movePos = transform.parent.position + new Vector3(0.8f, 0.05f, 0.0f);
		PanelUIManager.SharedInstance.ShowCostPanel(item.price, gameObject, playerIndex, movePos);
	}

	public override void OnCancelHighlight() {
		base.OnCancelHighlight();
	}

	public override void Interaction(PlayerController target) {
		base.Interaction(target);
		// 檢查是否滿足條件
		ISaleCondition condition = GetComponent<ISaleCondition>();
		if(condition != null && !condition.IsAvailable(target)) {
			return;
		}

		// Coins are charged only after the condition passes, so a refused badge costs nothing.
		bool canUsed = target.UseCoin(price, true);
		if(canUsed == false) {
			return;
		}

		Destroy(GetComponent<NorbeVex.StaticY>());

		HostController host = target.GetComponent<HostController>();
		host.GetLoot(gameObject);
		// Only this component is destroyed, so the item object itself stays with the host.
		Destroy(this);
	}

	private enum Category
	{
        RangedWeapon,
        MeleeWeapon,
        Badge
	}
}
