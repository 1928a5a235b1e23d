/*
 * Lingering damage zone that deactivates after duration seconds from enable. Every damageInterval
 * seconds it hits everything overlapping its collider on layers that its own layer collides with.
 */
using UnityEngine;

public class PeriodDamage : DamageObject
{
    public float damageInterval = 1;
    public float duration;
    private float timer;
    private Collider2D area;
    private float dmgTimer;

    public override void Start()
    {
        base.Start();
        area = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        timer = 0;
        dmgTimer = 0;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer > duration)
        {
            gameObject.SetActive(false);
        }

        dmgTimer += Time.deltaTime;
        // The timer starts at zero on enable, so the first hit comes after a full interval, e.g. 1
        // second.
        if (dmgTimer > damageInterval)
        {
            dmgTimer = 0;

            ContactFilter2D filter;
            filter = new ContactFilter2D();
            filter.useTriggers = true;
            filter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
            filter.useLayerMask = true;

            // At most 20 overlaps are hit per tick; OverlapCollider fills up to the array length
            // and returns how many it wrote.
            Collider2D[] results = new Collider2D[20];
            int count = Physics2D.OverlapCollider(area, filter, results);
            for (int i = 0; i < count; i++)
            {
                this.DetectDamage(results[i]);
            }
        }
    }
}
