/*
 * Fires one pooled bullet per Emit from its own position, copying the stored owner, damage, speed,
 * range, force and buffs into it. Aim comes from the emitter's rotation or from a given direction.
 * Division mode gives later bullets a set remaining split count, and the volley emitters reuse
 * InitSetBullet.
 */
using UnityEngine;

public class BulletEmitter : DamageEmitter
{
    public float speed;
    public float range;
    public float force;
    public string buffs;

    public GameObject emitParticle;

    private bool isDivisionMode;
    private int remainTimes;

    public void Init(int ownerID, float damage, float speed, float range, float force, string buffs)
    {
        this.Init(ownerID);
        this.damage = damage;
        this.speed = speed;
        this.range = range;
        this.force = force;
        this.buffs = buffs;
    }

    protected GameObject InitSetBullet()
    {
        // Bullets come from the shared pool keyed by the damageEntity prefab, so Init and Setup
        // reset the fields a previous use changed; crit is passed as false.
        GameObject bulletObj = PoolManager.SharedInstance.GetEntity(damageEntity);
        Bullet bullet = bulletObj.GetComponent<Bullet>();
        bullet.Init(ownerID, damage, force, buffs, false);
        bullet.Setup(speed, range);

        // Only BulletDivision bullets take the count, and once SetDivisionMode has run, the flag
        // stays set for every later emit from this emitter.
        if (isDivisionMode && bullet is BulletDivision)
        {
            BulletDivision division = bullet as BulletDivision;
            division.SetRemainTime(remainTimes);
        }

        return bulletObj;
    }
    public override void Emit(Vector2? direction = null)
    {
        base.Emit(direction);

        if (emitParticle != null)
        {
            var particle = PoolManager.SharedInstance.GetEntity(emitParticle);
            particle.transform.position = transform.position;
        }

        GameObject entity = InitSetBullet();
        entity.transform.position = transform.position;
        if (direction == null)
        {
            entity.transform.rotation = transform.rotation;
        }
        else
        {
            // Atan2 turns the direction into a z rotation in degrees; e.g. (0, 1) gives 90,
            // pointing the bullet's right axis upward.
            float angle = Mathf.Atan2(direction.Value.y, direction.Value.x) * Mathf.Rad2Deg;
            entity.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }
    }
    
    public void SetDivisionMode(int times)
    {
        this.isDivisionMode = true;
        this.remainTimes = times;
    }
}
