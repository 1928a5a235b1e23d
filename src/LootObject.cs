/*
 * Makes a dropped item pickable. Start ensures a StaticY component and classifies the ItemObject
 * as a plain item, a ranged weapon or a melee weapon. Highlighting shows the matching weapon panel
 * 0.4 above the info position. Interacting offers the object to the player's GetLoot, and on
 * success removes StaticY and this component.
 */
using UnityEngine;

public class LootObject : InteractiveObject
{
    enum Category
    {
        Item,
        RangedWeapon,
        MeleeWeapon,
    }
    Category category;
    ItemObject item;

	// Use this for initialization
	override public void Start () {
        base.Start();
        if(GetComponent<NorbeVex.StaticY>() == null)
        {
            gameObject.AddComponent<NorbeVex.StaticY>();
        }

        item = GetComponent<ItemObject>();
        // The category stays at Item, the enum's default first value, when the item is neither
        // weapon type or is missing.
        if (item is RangedWeapon)
        {
            category = Category.RangedWeapon;
        }
        else
        if (item is MeleeWeapon)
        {
            category = Category.MeleeWeapon;
        }
    }

    override public void OnHighlighted(int playerIndex)
    {
        base.OnHighlighted(playerIndex);

        Vector3 offset = new Vector3(0, 0.4f, 0);
        switch (category)
        {
            case Category.Item:
                {
                    // Plain items show no info panel, only the base highlight.
                    base.OnHighlighted(playerIndex);
                    break;
                }
            case Category.RangedWeapon:
                {
                    var weapon = item as RangedWeapon;
                    PanelUIManager.SharedInstance.ShowRangedWeaponPanel(weapon, gameObject, playerIndex, InfoPanelPos + offset);
                    break;
                }
            case Category.MeleeWeapon:
                {
                    var meleeWeapon = item as MeleeWeapon;
                    PanelUIManager.SharedInstance.ShowMeleeWeaponPanel(meleeWeapon, gameObject, playerIndex, InfoPanelPos + offset);
                    break;
                }
            default:
                break;
        }
    }
    override public void OnCancelHighlight()
    {
        base.OnCancelHighlight();
    }
    override public void Interaction(PlayerController target)
    {
        if (target.GetLoot(gameObject))
        {
            Destroy(GetComponent<NorbeVex.StaticY>());
            // Only components are removed, so the GameObject stays for the player that received it
            // through GetLoot.
            Destroy(this);
        }
    }
}
