/*
 * Summons random enemies around itself, up to a per-instance limit that is rolled in Setup. A
 * successful summon attaches a SummonDeadCallback pointing back here, raises summonCount and
 * places a pooled smoke effect. SummonDeadCallback lowers the count again, so IsSummonMAX reflects
 * how many summons are currently counted.
 */
using UnityEngine;

public class PeachMinister : CreatureController, ISummonControl
{
    public EnemyType[] summonList;
    public GameObject summonSmoke;

    private int summonCount;
    public int summonMAX = 3;

    public override void Setup()
    {
        base.Setup();

        PoolManager.SharedInstance.CreateEntity(summonSmoke, 1);
        // The integer Random.Range excludes its maximum, so an inspector value of 3 becomes 1, 2
        // or 3.
        summonMAX = Random.Range(1, summonMAX + 1);
    }

    public bool IsSummonMAX()
    {
        return summonCount >= summonMAX;
    }

    public void Summon()
    {
        var index = Random.Range(0, summonList.Length);
        var enemyType = summonList[index];
        var pos = transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
        var enemy = EnemySpawn.CreateEnemy(enemyType, pos);
        if (enemy != null)
        {
            enemy.transform.position = pos;

            var callback = enemy.AddComponent<SummonDeadCallback>();
            callback.SetTarget(this);
            // The count only rises when the enemy was actually created.
            summonCount++;


            var smokeObj = PoolManager.SharedInstance.GetEntity(summonSmoke);
            smokeObj.transform.position = pos;
        }
    }

    public void SummonDeadCallback()
    {
        summonCount--;
    }
}
