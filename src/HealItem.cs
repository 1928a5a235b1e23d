using UnityEngine;

/// <summary>
/// Consumable that heals the host by casting a heal skill built from healValue before the base
/// consume.
/// </summary>
public class HealItem : ConsumableItem {

	public float healValue;

	public override bool OnLoot(HostController host) {
		SkillHeal skill = new SkillHeal(healValue);
		skill.OnCast(host);
		return base.OnLoot(host);
	}
}
