/*
 * Contact damage from a creature's body that keeps hitting whatever stays in its trigger every
 * half second, with the parent creature's id as owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureContinuesDamage : DamageObject
{
    private Dictionary<Collider2D, float> timers = new Dictionary<Collider2D, float>();
    private float interval = .5f;

    public override void Start()
    {
        base.Start();
        CreatureObject c = GetComponentInParent<CreatureObject>();
        if (c != null)
        {
            Init(c.uniqueID, damage, buffs);
        }
    }

    private void OnEnable()
    {
        // Clearing on enable starts every collider at zero for each activation, so the first hit
        // comes after a full interval.
        timers.Clear();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Each touching collider has its own timer, so each is hit every interval.
        float timer;
        // A missing key leaves timer at 0.
        timers.TryGetValue(collision, out timer);
        timer += Time.deltaTime;
        if (timer > interval)
        {
            DetectDamage(collision);
            timer = 0;
        }
        timers[collision] = timer;
    }

}
