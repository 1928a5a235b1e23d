/*
 * Holds the spawnRate read by its group and, on StartSpawn, triggers each active EnemySpawn in its
 * hierarchy.
 */
using NorbeVex;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemySpawnLayer : MonoBehaviour
{
    [SerializeField]
    public float spawnRate = 50;

    public void StartSpawn()
    {
        EnemySpawn[] enemySpawns = GetComponentsInChildren<EnemySpawn>();
        foreach(var spawn in enemySpawns)
        {
            spawn.Spawn();
        }
    }
}
