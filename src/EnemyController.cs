/*
 * Enemy form of the host controller: puts the creature on the Enemy layer, faces its target every
 * frame before aiming, and in LateUpdate reloads the current weapon when it needs it and can.
 */
using UnityEngine;

public class EnemyController : HostController
{
    public override void Setup()
    {
        base.Setup();
        creature.gameObject.layer = LayerMask.NameToLayer("Enemy");
    }

    public override bool UpdateLogic()
    {
        if(!base.UpdateLogic())
        {
            return false;
        }

        if (target != null)
        {
            faceDirection = target.position - transform.position;
            FlipX(faceDirection);
        }
        else
        {
            // With no target, Aim runs with a zero direction.
            faceDirection = Vector3.zero;
        }

        Aim();

        return true;
    }

    private void LateUpdate()
    {
        if (!IsActive)
        {
            return;
        }
        if (CurrentWeapon == null)
        {
            return;
        }
        if (CurrentWeapon.NeedReload())
        {
            if (CurrentWeapon.CanReload())
            {
                Reload();
            }
        }
    }
}
