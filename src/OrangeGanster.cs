/*
 * Lets its damage collider be toggled from outside. After it dies, it spawns minions of the
 * configured enemy type around its position.
 */
using UnityEngine;

public class OrangeGanster : CreatureController
{
    public Collider2D DamageCollider;

    public void ActiveDamage(bool value)
    {
        DamageCollider.enabled = value;
    }

    public EnemyType minion;

    protected override void DeadCallback()
    {
        base.DeadCallback();

        // The integer Random.Range excludes its maximum, so 3, 4 or 5 minions spawn, each offset
        // up to 0.7 sideways and 0 to 0.8 upward.
        var minionCount = Random.Range(3, 6);
        for(int i = 0; i < minionCount; i++)
        {
            var spawnPos = new Vector3(Random.Range(-0.7f, 0.7f), Random.Range(0f, 0.8f), 0) + transform.position;
            var go = EnemySpawn.CreateEnemy(minion, spawnPos);
            if (go != null)
            {
                go.transform.position = spawnPos;
            }
        }
    }
}
