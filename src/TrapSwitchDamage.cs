using UnityEngine;

/// <summary>
/// Trap damage that is switched on and off from outside (SpikeArea). While on, the collider
/// flickers like TrapDamage so targets standing in it are hit again; while off it stays disabled.
/// </summary>
public class TrapSwitchDamage : DamageObject
{
    private Collider2D area;
    private bool isEnable;
    private float timer;
    protected float refreshDuration = 0.5f;

    public bool IsEnable
    {
        get { return isEnable; }
        set
        {
            isEnable = value;
            timer = 0;
            Area.enabled = value;
        }
    }

    Collider2D Area
    {
        get
        {
            if (area == null)
                area = GetComponent<Collider2D>();
            return area;
        }
    }

    public override void Start()
    {
        base.Start();
        // Traps skip trigger colliders and hit solid bodies.
        isIgnoreTrigger = true;
        Area.enabled = isEnable;
    }

    private void Update()
    {
        if (!isEnable)
            return;

        timer += Time.deltaTime;
        // Off for one frame once refreshDuration passes, then back on with a fresh timer.
        if (timer > refreshDuration)
        {
            if (Area.enabled)
            {
                Area.enabled = false;
            }
            else
            {
                Area.enabled = true;
                timer = 0;
            }
        }
    }
}
