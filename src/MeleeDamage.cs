/*
 * Melee hit area that is active for about a tenth of a second after each enable, and it ends any
 * Bullet-category damage object it touches.
 */
using UnityEngine;
using KID.HPD.Camera;

public class MeleeDamage : DamageObject
{
    protected Collider2D dmgArea;

    private float timer;

    private void Awake()
    {
        dmgArea = GetComponent<Collider2D>();
        category = Category.Melee;
    }

    private void OnEnable()
    {
        timer = 0;
        dmgArea.enabled = true;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (dmgArea.enabled && timer > 0.1f)
        {
            timer = 0;
            dmgArea.enabled = false;
        }
    }

    protected override bool IsDamageMutex(DamageObject dmg)
    {
        if (dmg.category == Category.Bullet)
        {
            return true;
        }

        return false;
    }
}
