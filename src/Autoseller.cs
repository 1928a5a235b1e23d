/*
 * Sells one item for coins: highlighting shows the price, interaction charges the player and plays
 * an animation, and DropNewItem tosses the generated loot out of the machine.
 */
using UnityEngine;
using DG.Tweening;

public class Autoseller : InteractiveObject
{
    public Item sellItem;
    public GameObject outPosition;
    public int price = 50;

    public override void OnHighlighted(int playerIndex)
    {
        base.OnHighlighted(playerIndex);
        PanelUIManager.SharedInstance.ShowCostPanel(price, gameObject, playerIndex, InfoPanelPos + new Vector3(0, 0.5f, 0));
    }

    /// <summary>
    /// UseCoin decides the branch; when the coins are taken the "Sell" trigger fires and
    /// RemoveInteractionObject is called, otherwise only the "NoMoney" trigger fires.
    /// </summary>
    public override void Interaction(PlayerController target)
    {
        base.Interaction(target);
        if (target.UseCoin(price))
        {
            GetComponent<Animator>().SetTrigger("Sell");
            RemoveInteractionObject();
        }
        else
        {
            GetComponent<Animator>().SetTrigger("NoMoney");
        }
    }

    /// <summary>
    /// The loot jumps 1.5 units down from outPosition in one hop of height 1.5 over one second,
    /// drawn on the "Top" layer while in flight; LootObject is attached only after it lands.
    /// </summary>
    public void DropNewItem()
    {
        GameObject newLoot = GameController.SharedInstance.GenerateLoot(sellItem.id);
        newLoot.transform.position = outPosition.transform.position;
        Vector3 lootTargetPos = newLoot.transform.position + new Vector3(0, -1.5f, 0);
        Renderer render = newLoot.GetComponent<Renderer>();
        render.sortingLayerName = "Top";
        newLoot.transform.DOJump(lootTargetPos, 1.5f, 1, 1f, false).SetEase(Ease.OutSine).OnComplete(() =>
        {
            render.sortingLayerName = "Default";
            newLoot.AddComponent<LootObject>();
        });
    }
}
