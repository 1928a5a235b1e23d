/*
 * Fires one pooled laser beam per Emit at the emitter's position and rotation and hands it this
 * emitter's owner, damage and buffs before starting it. It also spawns an optional pooled muzzle
 * particle, and a passed direction is not used for aiming.
 */
using UnityEngine;

public class LaserEmitter : DamageEmitter
{
    public string buffs;

    public GameObject emitParticle;

    public override void Start()
    {
        base.Start();

        PoolManager.SharedInstance.CreateEntity(emitParticle, 1);
    }

    public override void Emit(Vector2? direction = null)
    {
        base.Emit(direction);

        if (emitParticle != null)
        {
            var particle = PoolManager.SharedInstance.GetEntity(emitParticle);
            particle.transform.position = transform.position;
        }

        GameObject beam = PoolManager.SharedInstance.GetEntity(damageEntity);
        beam.transform.position = transform.position;
        beam.transform.rotation = transform.rotation;
        DamageObject laser = beam.GetComponent<DamageObject>();
        laser.Init(ownerID, damage, buffs);
        beam.GetComponent<LaserBeam>().StartLaser();
    }
}
