/*
 * Egg that hatches 4 to 6 tiny spiders spawnTime seconds after it is enabled, then breaks itself;
 * breaking it sooner stops the timer so nothing hatches.
 */
using System.Collections;
using UnityEngine;

public class SpiderEgg : BreakableObject
{
    public EnemyType tinySpider;
    public float spawnTime = 10;
    private BossController boss;

    /// <summary>
    /// Must be called before hatching, since every spawned spider subscribes to this boss's death
    /// event.
    /// </summary>
    public void SetBoss(BossController boss)
    {
        this.boss = boss;
    }
    public override void Breaking(Vector2 force)
    {
        base.Breaking(force);
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        StartCoroutine(PrepairSpawn());
    }

    private IEnumerator PrepairSpawn()
    {
        yield return new WaitForSeconds(spawnTime);

        SpawnSpider();

        Breaking(Vector2.zero);
    }

    private void SpawnSpider()
    {
        int totalSpiders = Random.Range(4, 7);
        for (int i = 0; i < totalSpiders; ++i)
        {
            // Each spider lands within one unit of the egg on both axes.
            Vector3 spawnPosition = transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            GameObject monster = EnemySpawn.CreateEnemy(tinySpider, spawnPosition);
            if (monster != null)
            {
                monster.transform.position = spawnPosition;
                monster.AddComponent<BossMinion>().SetBoss(boss);
            }
        }
    }
}
