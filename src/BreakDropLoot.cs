/*
 * On break, picks one outcome by weight: coins, one random item prefab, or nothing.
 */
using UnityEngine;

public class BreakDropLoot : RemainGenerator {
    public GameObject[] itemList;
    public int coinAmount = 1;
    public float coinRate = 50f;
    public float itemRate = 40f;
    public float noDropRate = 100f;

    public override void Generate(Quaternion rotation, Vector3 scale) {

        // Weights are relative; with the defaults 50, 40 and 100 the chances are about 26%, 21%
        // and 53%.
        float[] probs = { coinRate, itemRate, noDropRate };
        int choice = GlobalFunction.Choose(probs);
        switch (choice) {
            case 0:
                int randomAmount = 0;
                // Random.Range on ints excludes its maximum, so coinAmount 3 rolls 1 or 2 coins;
                // each coin is worth 5 with 15% chance and 1 otherwise, e.g. rolls 0.1 and 0.6
                // give 6.
                for (int i = 0, count = Random.Range(1, coinAmount); i < count; ++i) {
                    float random = Random.Range(0f, 1f);
                    if (random < 0.15f) {
                        randomAmount += 5;
                    } else {
                        randomAmount++;
                    }
                }

                GameController.SharedInstance.DropCoin(randomAmount, transform.position);
                break;
            case 1:
                // With an empty list the item outcome drops nothing.
                if (itemList.Length == 0) {
                    return;
                }
                GameObject itemPrefab = itemList[Random.Range(0, itemList.Length)];
                GameObject item = GameObject.Instantiate(itemPrefab);
                item.transform.position = transform.position;
                // The item is placed at this object's position and given LootObject.
                item.AddComponent<LootObject>();
                break;
            default:
                break;
        }
    }
}
