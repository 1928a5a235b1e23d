using UnityEngine;

/// <summary>
/// Area that hits everything inside it every damageInterval seconds and turns off after duration.
/// </summary>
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
        // The object turns off on the same frame a tick may still run, so a last tick can fire.
        if (timer > duration)
        {
            gameObject.SetActive(false);
        }

        dmgTimer += Time.deltaTime;
        if (dmgTimer > damageInterval)
        {
            dmgTimer = 0;

            ContactFilter2D f;
            f = new ContactFilter2D();
            f.useTriggers = true;
            // The query is limited to the layers this object's layer collides with, which matches
            // the trigger rules.
            f.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
            f.useLayerMask = true;

            // Only the first 20 overlaps per tick get damage.
            Collider2D[] res = new Collider2D[20];
            int cnt = Physics2D.OverlapCollider(area, f, res);
            for (int i = 0; i < cnt; i++)
            {
                this.DetectDamage(res[i]);
            }
        }
    }
}
