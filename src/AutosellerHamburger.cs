/*
 * Coin-operated dispenser that instantiates a prefab: a paid interaction squashes the machine and
 * drops the item when the squash finishes, while an unpaid one only plays the squash.
 */
using UnityEngine;
using DG.Tweening;

public class AutosellerHamburger : InteractiveObject
{
    public GameObject sellItem;
    public GameObject outPosition;
    public int price = 50;

    public override void OnHighlighted(int playerIndex)
    {
        base.OnHighlighted(playerIndex);
        PanelUIManager.SharedInstance.ShowCostPanel(price, gameObject, playerIndex, InfoPanelPos + new Vector3(0, 0.5f, 0));
    }

    public override void Interaction(PlayerController target)
    {
        base.Interaction(target);
        // The squash shrinks height to 0.9 over 0.1 s, then springs back elastically over 0.6 s,
        // so the item appears about 0.7 s after payment.
        if (target.UseCoin(price))
        {
            RemoveInteractionObject();
            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOScale(new Vector3(1, 0.9f, 1), 0.1f));
            seq.Append(transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutElastic).OnComplete(() => {
                DropNewItem();
            }));
        }
        else
        {
            // Same squash without a drop, as feedback when the player lacks the price.
            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOScale(new Vector3(1, 0.9f, 1), 0.1f));
            seq.Append(transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutElastic));
        }
    }

    /// <summary>
    /// The new instance starts at outPosition, jumps 1.5 units down over one second on the "Top"
    /// layer, and returns to "Default" and gains LootObject only when the jump completes.
    /// </summary>
    public void DropNewItem()
    {
        GameObject newLoot = Instantiate(sellItem);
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
