/*
 * Spawns the loot prefab at this object's position; in random mode it drops only when a 0–1 roll
 * is below spDropRate, which means 20% of the time by default.
 */
using UnityEngine;

public class BossLootList : MonoBehaviour
{
    public GameObject spLoot;
    public float spDropRate = 0.2f;

    public void DropLoot(bool isRandom = true)
    {
        if (isRandom)
        {
            var roll = Random.Range(0.0f, 1.0f);
            if (roll >= spDropRate)
            {
                return;
            }
        }

        var loot = Instantiate(spLoot);
        loot.transform.position = transform.position;
    }
}
