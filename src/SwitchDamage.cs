/*
 * Damage zone that can be switched on and off: its collider starts disabled, and SwitchOn enables
 * it and plays an optional sound. Every damageInterval seconds it hits whatever overlaps the
 * collider on layers its own layer collides with.
 */
using UnityEngine;

public class SwitchDamage : DamageObject
{
    public float damageInterval = 1;
    private Collider2D area;
    private float dmgTimer;

    private SoundMod sound;

    public override void Start()
    {
        base.Start();

        area = this.GetComponent<Collider2D>();
        area.enabled = false;
        dmgTimer = 0;

        sound = this.GetComponent<SoundMod>();
    }

    private void Update()
    {
        dmgTimer += Time.deltaTime;
        if (dmgTimer > damageInterval)
        {
            dmgTimer = 0;

            ContactFilter2D filter = new ContactFilter2D();
            filter.useTriggers = true;
            filter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
            filter.useLayerMask = true;

            Collider2D[] res = new Collider2D[20];
            // At most 20 overlaps are hit per tick.
            int cnt = Physics2D.OverlapCollider(area, filter, res);
            for (int i = 0; i < cnt; i++)
            {
                this.DetectDamage(res[i]);
            }
        }
    }

    public void SwitchOn()
    {
        // area is assigned in Start, so SwitchOn and SwitchOff need Start to have run first.
        area.enabled = true;

        if (sound != null)
        {
            sound.Play();
        }
    }

    public void SwitchOff()
    {
        area.enabled = false;
    }
}
