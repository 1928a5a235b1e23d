/*
 * Chest that picks its loot in Start and releases it in DropLoot. Start asks the game for one item
 * at the current loot level, parents the item to the container's show point, and hides it. Pro
 * chests get one level higher and 40 to 74 coins. Interaction only triggers the open animation and
 * removes the chest from its interaction area. DropLoot reveals stored items with a jump tween,
 * makes them lootable on landing, and drops coinDrop coins. Damage plays the hited reaction only
 * while the chest is idle.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TreasureChest : InteractiveObject, IDamageable {
    public enum ChestQuality {
		Normal, 
		Pro, 
		Random
	};
	public ChestQuality quality;
	public CenterShow container;

	protected int coinDrop;
	private int hashIdle = Animator.StringToHash("idle");
	private List<GameObject> lootList = new List<GameObject>();

	protected override GameObject HighlightGO { get { return container.gameObject; } }

	public override void Start() {
		base.Start();
		int lootLevel = GameController.SharedInstance.LootLevel;
		switch(quality) {
			case ChestQuality.Normal: default: break;
			case ChestQuality.Pro:
				lootLevel += 1;
				coinDrop = Random.Range(40, 75);
				break;
		}
		GameObject item = GameController.SharedInstance.GenerateLevelLoot(lootLevel);
		container.SetupShow(item.transform);
		var staticY = item.AddComponent<NorbeVex.StaticY>();
		staticY.isBaseParent = true;
		staticY.yOffset = 1;		
		// SetParent keeps world scale by default by adjusting local scale; resetting it makes the
		// item take the container's scale.
		item.transform.localScale = Vector3.one;
		item.SetActive(false);
		lootList.Add(item);
	}

	public override void Interaction(PlayerController target) {
		GetComponent<Animator>().SetTrigger("open");
		area.RemoveInteractiveObject(this);
	}

	public virtual void DropLoot() {
		for(int i = 0; i < lootList.Count; i++) {
			GameObject item = lootList[i];
			item.SetActive(true);
			var render = item.GetComponent<Renderer>();
			// Items draw on the Top layer during the jump, and Default is restored when they land.
			render.sortingLayerName = "Top";
			// The jump ends where it started: power 1.5, one bounce, 1 second.
			item.transform.DOJump(item.transform.position, 1.5f, 1, 1.0f).SetEase(Ease.OutSine)
				.OnComplete(() => {
					item.AddComponent<LootObject>();
					render.sortingLayerName = "Default";
				});
		}

		// Normal chests never set coinDrop, so they pass 0 coins here.
		GameController.SharedInstance.DropCoin(coinDrop, container.ShowPositionInWorld);
	}

    public void Damage(DamageInfo damageInfo)
    {
        var animator = GetComponent<Animator>();
        if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash == hashIdle)
        {
            animator.SetTrigger("hited");
        }
    }
}
