/*
 * Test driver for ranged weapons: it collects every RangedWeapon in the scene when it starts, and
 * its public methods switch all of them between firing rightward whenever each can attack, staying
 * idle, or reloading.
 */
using UnityEngine;

public class GunTest : MonoBehaviour
{

    RangedWeapon[] guns;
    bool isFired;

    void Start()
    {
        guns = FindObjectsOfType<RangedWeapon>();

        // Sets up the shared queue pool before any gun fires.
        PoolManager.SharedInstance.CreateQueuePool();
    }

    void Update()
    {
        foreach (RangedWeapon gun in guns)
        {
            // Each gun fires only while firing is on and its own CanAttack allows it, so each
            // keeps its own fire rate.
            if (isFired && gun.CanAttack())
            {
                gun.Attack(gun.damage, Vector2.right);
            }
        }
    }

    public void SetGunStatusIdle()
    {
        isFired = false;
    }

    public void SetGunStatusFire()
    {
        isFired = true;
    }

    public void SetGunStatusReloadMagazine()
    {
        foreach (RangedWeapon gun in guns)
        {
            gun.Reload(null);
        }
    }
}
