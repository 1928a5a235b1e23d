/*
 * Random chest whose DropLoot passes enemyRate, lootRate and moneyRate to GlobalFunction.Choose
 * and switches on the returned index: 1 to 3 random enemies flung from the chest, the normal
 * stored-loot drop, or 5 to 14 coins. Each call adds one to the random-chest achievement progress.
 */
using UnityEngine;

public class TreasureChestRandom : TreasureChest, IDamageable {

	public float enemyRate = 40;
	public float lootRate = 30;
	public float moneyRate = 30;

	public GameObject[] enemyList;

	public override void DropLoot() {
		float[] rateList = new float[3]{ enemyRate, lootRate, moneyRate };
		int type = GlobalFunction.Choose(rateList);
		switch(type) {
			case 0:
				// With no enemy prefabs, the enemy outcome drops nothing.
				if(enemyList.Length == 0) {
					break;
				}
				int count = Random.Range(1, 4);
				for(int i = 0; i < count; ++i) {	
					GameObject prefab = enemyList[Random.Range(0, enemyList.Length)];			
					GameObject enemyObj = Instantiate(prefab);
					enemyObj.transform.position = transform.position;
					Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0.0f);
					var drop = enemyObj.AddComponent<DropObject>();
					drop.angularSpeedMin = 0;
					drop.angularSpeedMax = 0;
					drop.SetDirection(dir);
				}				
				break;
			case 1: base.DropLoot(); break;
			case 2: 
				coinDrop = Random.Range(5, 15);
				GameController.SharedInstance.DropCoin(coinDrop, container.ShowPositionInWorld);
				break;
		}
		GameController.SharedInstance.MakeAchievementProgress("loot_random_chest", 1);
	}
}
