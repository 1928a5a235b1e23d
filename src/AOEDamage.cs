/*
 * Area damage that is live for roughly a tenth of a second: enabling the object turns its collider
 * on, and Update turns it off once the timer passes 0.1 seconds. Subclasses hook the virtual start
 * and end steps.
 */
using UnityEngine;

public class AOEDamage : DamageObject
{
    protected Collider2D aoeArea;

    private float timer;

    private void Awake()
    {
        aoeArea = GetComponent<Collider2D>();
        category = Category.AOE;
    }

    private void OnEnable()
    {
        EnableAOE();
    }

    protected virtual void EnableAOE()
    {
        timer = 0;
        aoeArea.enabled = true;
    }

    protected virtual void EndAOE()
    {
        timer = 0;
        aoeArea.enabled = false;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        // The enabled check makes EndAOE run once per activation; the collider then stays off
        // until the next OnEnable.
        if (aoeArea.enabled && timer > 0.1f)
        {
            EndAOE();
        }
    }
}
