/*
 * A creature whose fire starts with its particle 1.1 seconds after StartFire and deals damage,
 * owned by the creature's ID, 0.25 seconds later. EndFire turns both off, and death ends the fire
 * once base Dead has gone through.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonFruit : CreatureController
{
    public SwitchDamage dmg;
    private ParticleSystem particle;

    public override void Setup()
    {
        base.Setup();
        dmg.Init(creature.uniqueID);
        particle = dmg.GetComponent<ParticleSystem>();
    }

    public void StartFire()
    {
        StartCoroutine(DelayShowFire());
    }

    public void EndFire()
    {
        dmg.SwitchOff();
        particle.Stop();
    }

    public override bool Dead()
    {
        // Base Dead's StopAllCoroutines also cancels a fire start still pending.
        if (!base.Dead())
            return false;

        EndFire();
        return true;
    }

    IEnumerator DelayShowFire()
    {
        yield return new WaitForSeconds(1.1f);
        particle.Play();
        yield return new WaitForSeconds(0.25f);
        dmg.SwitchOn();
    }
}
