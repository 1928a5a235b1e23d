/*
 * Every interval seconds, checks whether the child creature's position lies on a terrain tile and
 * kills it if not; the tilemap comes from the object tagged Terrain.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemyOutMapCheck : MonoBehaviour
{
    public float interval = 0.1f;

    private float timer;

    private CreatureController enemy;
    private Tilemap tilemap;

    // Start is called before the first frame update
    void Start()
    {
        enemy = GetComponentInChildren<CreatureController>();

        GameObject terrain = GameObject.FindGameObjectWithTag("Terrain");
        tilemap = terrain.GetComponentInChildren<Tilemap>();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > interval)
        {
            // Resetting to zero drops the overshoot, so at 60 frames per second an interval of 0.1
            // checks about every seventh frame.
            timer = 0;
            Check();
        }
    }

    void Check()
    {
        Vector3Int tilePosition = tilemap.WorldToCell(enemy.transform.position);
        if (!tilemap.HasTile(tilePosition))
        {
            // Dead returns early once dead, so later checks change nothing.
            enemy.Dead();
        }
    }
}
