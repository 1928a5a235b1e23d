/*
 * Bullet that leaves a pooled residue damage object where it stops. The residue deals a quarter of
 * the bullet's damage rounded up, e.g. 10 gives 3.
 */
using UnityEngine;

public class BulletResidue : Bullet
{
    public GameObject residue;
    public override void Start()
    {
        base.Start();

        PoolManager.SharedInstance.CreateEntity(residue, 1);
    }
    public override void DamageOver()
    {
        base.DamageOver();

        GameObject res = PoolManager.SharedInstance.GetEntity(residue);
        res.transform.position = this.transform.position;

        DamageObject dmg = res.GetComponent<DamageObject>();
        dmg.damage = Mathf.Ceil(damage / 4);
    }
}
