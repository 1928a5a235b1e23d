/*
 * Poison trap that deals no direct damage. It gives each solid collider entering it a poison buff
 * built from damage, tick and duration, and with the one-second refresh the entry repeats about
 * every second.
 */
using UnityEngine;

public class TrapPoison : TrapDamage
{
    public float tick;
    public float duration;

    private void Awake()
    {
        type = DamageType.Poison;
    }

    public override void Start()
    {
        base.Start();

        refreshDuration = 1;
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.isTrigger)
        {
            return;
        }

        CreatureController target = collision.GetComponentInChildren<CreatureController>();
        if (target != null)
        {
            target.AddBuff(new BuffDOTPoison(damage, tick, duration));
        }
    }
}
