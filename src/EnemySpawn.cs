/*
 * Spawns enemies from a placed marker and also offers a static factory for enemies at any
 * position. Both entry points first check the starting position against the terrain tilemap. Every
 * enemy is loaded from Resources by its type name, given an EnemyOutMapCheck, and has its HP
 * scaled by the global difficulty.
 */
using NorbeVex;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemySpawn : MonoBehaviour
{
    public EnemyType type;
    public int amount;

    void Start()
    {
        // In play mode the placeholder sprite is removed, so the marker itself is not drawn.
        if(Application.isPlaying)
        {
            SpriteRenderer spriteRender = GetComponent<SpriteRenderer>();
            if(spriteRender != null)
            {
                spriteRender.sprite = null;
            }
        }        
    }

    public static GameObject CreateEnemy(EnemyType enemyType,Vector3 position)
    {
        // Returns null when the position has no terrain tile, so callers must handle a null
        // result.
        if (IsOutMap(position))
            return null;

        GameObject go = CreateEnemy(enemyType);
        go.transform.position = position;
        return go;
    }

    public void Spawn()
    {
        if (IsOutMap(transform.position))
        {           
            Destroy(gameObject);
            return;
        }

        Vector3 pos = transform.position;
        for (int i = 0; i < amount; i++)
        {
            // A single enemy spawns exactly on the marker. With several, each gets a random offset
            // of up to two units on each axis.
            if (amount > 1)
                pos = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0) + transform.position;
            int layerMask = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Terrain")) | (1 << LayerMask.NameToLayer("Obstacle"));
            // A spot that overlaps a Default, Terrain or Obstacle collider within radius 0.64 is
            // skipped, not retried, so fewer than amount enemies may appear.
            bool isBlocked = Physics2D.OverlapCircle(pos,0.64f, layerMask);
            if (isBlocked) continue;

            GameObject go = CreateEnemy(type);
            go.transform.position = pos;
        }

        Destroy(gameObject);
    }

    static bool IsOutMap(Vector3 position)
    {
        Tilemap terrain = GameObject.FindGameObjectWithTag("Terrain").GetComponentInChildren<Tilemap>();
        if (!terrain.HasTile(terrain.WorldToCell(position)))
            return true;

        return false;
    }


    static GameObject CreateEnemy(EnemyType enemyType)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefab/Enemy/"+ enemyType.ToString());
        GameObject go = Instantiate<GameObject>(prefab);
        go.AddComponent<EnemyOutMapCheck>();
        CreatureObject creature = go.GetComponent<CreatureObject>();
        
        int difficulty =GameController.SharedInstance.DifficultyLevel;
        // Difficulty -1 gives 60% of max HP and difficulty 1 gives 150%; for example, 100 becomes
        // 60 or 150.
        if (difficulty == -1)
            creature.HPMax *= 0.6f;
        else if (difficulty == 1)
            creature.HPMax *= 1.5f;

        creature.HP = creature.HPMax;

        return go;
    }
}
