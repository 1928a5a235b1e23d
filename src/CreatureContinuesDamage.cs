using UnityEngine;

/// <summary>
/// Damage that repeats every half second while a collider stays in the trigger, owned by the parent
/// creature.
/// </summary>
public class CreatureContinuesDamage : DamageObject
{
    private float timer;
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
        timer = 0;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // One timer is shared by all touching colliders, so with several inside each tick hits
        // only the one that crosses the interval.
        timer += Time.deltaTime;
        if (timer > interval)
        {
            DetectDamage(collision);
            timer = 0;
        }
    }

}
