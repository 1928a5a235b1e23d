/*
 * Straight-moving projectile: Setup sets speed and range, FixedUpdate moves it along its local
 * right axis and totals the distance, and once past the range OutRange plays the hit particle and
 * deactivates it. A hit goes through the base damage check, then to Penetration or DamageOver.
 */
using UnityEngine;

public class Bullet : DamageObject
{
    public bool isPenetration;

    private float speed;
    private float range;
    private float distance;

    protected virtual void Awake()
    {
        category = Category.Bullet;
    }

    public virtual void Setup(float shotSpeed, float range, bool penetration = false)
    {
        this.speed = shotSpeed;
        this.range = range;
        // Resetting distance gives a pooled bullet its full range again.
        distance = 0;
        this.isPenetration = penetration;
    }

    public virtual void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step; e.g. speed 10 and range 5 end the
        // flight after about 0.5 seconds.
        float dist = speed * Time.deltaTime;
        transform.Translate(Vector3.right * dist);
        distance += dist;
        if (distance > range)
        {
            OutRange();
        }
    }

    public override bool DetectDamage(Collider2D other)
    {
        if (!base.DetectDamage(other)) return false;
        // ThroughObject colliders return false here even though the base check has already applied
        // damage, so the bullet keeps flying.
        if (other.GetComponent<ThroughObject>()) return false;

        if (isPenetration)
        {
            Penetration();
        }
        else
        {
            DamageOver();
        }

        return true;
    }

    public override void DamageOver()
    {
        gameObject.SetActive(false);
    }

    public virtual void Penetration()
    {
    }

    public virtual void OutRange()
    {
        // A default DamageInfo is passed because no target was hit.
        DamageInfo emptyInfo = new DamageInfo();
        DamageParticle particle = this.GetComponent<DamageParticle>();
        if (particle != null)
        {
            particle.Damage(emptyInfo);
        }

        DamageOver();
    }
}
