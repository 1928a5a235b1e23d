/*
 * Keeps a pre-spawned, inactive enemy parented under this object and releases it on Generate. The
 * enemy is unparented, activated and tweened in a short jump along the force, with its behavior
 * tree disabled until the jump completes. If CreateEnemy returns null, Generate does nothing.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using DG.Tweening;

public class EnemyDropGenerator : DropGenerator
{
    public EnemyType type;

    GameObject enemy;

    private void Awake()
    {
        enemy = EnemySpawn.CreateEnemy(type, transform.position);
        if (enemy == null)
            return;
        enemy.transform.SetParent(transform);
        enemy.transform.localPosition = Vector3.zero;
        enemy.SetActive(false);
    }
    override public void Generate(Vector2 force)
    {
        if (enemy == null)
            return;
        enemy.transform.SetParent(null);
        enemy.SetActive(true);

        var tree = enemy.GetComponentInChildren<BehaviorTree>();
        tree.DisableBehavior();

        Vector2 direction = force.normalized;
        // The enemy lands two units from this object along the normalized force. A zero force
        // normalizes to zero, so the enemy jumps in place.
        Vector2 endPos = new Vector2(transform.position.x, transform.position.y) + direction * 2;
        enemy.GetComponent<Rigidbody2D>().DOJump(endPos, 0.2f, 2, 0.5f).
            OnComplete(() => {
                tree.EnableBehavior();
            });
    }
}
