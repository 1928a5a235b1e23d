/*
 * One-shot explosion area that pushes targets away from its centre with force 8, shakes the camera
 * as it turns on, and destroys its own object when the area ends.
 */
using UnityEngine;
using KID.HPD.Camera;

public class AOEExplosion : AOEDamage
{
    public override void Start()
    {
        base.Start();
        force = 8;
        isExplosionForce = true;
    }

    protected override void EnableAOE()
    {
        base.EnableAOE();
        ShakeCamera.ShakeRandom(this, 0.5f, 0.7f, 20, 90);
    }
    protected override void EndAOE()
    {
        base.EndAOE();
        Destroy(gameObject);
    }
}
