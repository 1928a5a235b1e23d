/*
 * Trap that damages solid, non-trigger colliders. Every refreshDuration seconds it turns its
 * collider off for one frame, because the next Update finds the timer still past the limit and
 * turns it back on, so targets still inside enter the trigger again.
 */
using UnityEngine;

public class TrapDamage : DamageObject
{
    private Collider2D area;
    private float timer;
    protected float refreshDuration = 0.5f;

    public override void Start()
    {
        base.Start();
        isIgnoreTrigger = true;
        area = this.GetComponent<Collider2D>();
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer > refreshDuration)
        {
            if (area.enabled)
            {
                area.enabled = false;
            }
            else
            {
                area.enabled = true;
                timer = 0;
            }
        }
    }
}
