/*
 * A gun with a magazine and reserve ammo. Each Fire spends one round, plays sound and muzzle
 * effects, may eject casings, and launches a pooled damage entity from the fire point as a bullet
 * or laser. It then tests the muzzle for an overlapping collider at once. Reload plays its effects
 * immediately and, after reload_time, moves rounds from the reserve into the magazine before
 * invoking the callback. Awake charges 100%, so a new gun starts full. Subclasses replace
 * GetDamageEntity and SetDamageDirection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangedWeapon : Weapon
{
    public enum ActionCategory {Fire, Reload, OutAmmo}
    public enum DropCasingTime { OnFire, OnReload, NoDrop }
    public enum DropMagazineTime { OnReload, NoDrop }

    public int magazine_capacity;
    /// <summary>
    /// An ammo_capacity of -1 makes CanCharge false, and 0 makes Charge refill the magazine
    /// directly.
    /// </summary>
    public int ammo_capacity;
    public int shot_speed;
    public float accuracy;

    /// <summary>
    /// Rounds in the magazine; Fire decrements it and CanAttack requires it to be above zero.
    /// </summary>
    public int bullet_remains;
    public int ammo_remains;
    
    public GameObject fireParticlePrefab;
    public Vector3 firePosition;
    /// <summary>
    /// Casings ejected per fire or per reload, depending on dropCasingTime.
    /// </summary>
    public int dropCasingAmount = 1;

    public GameObject[] magazineList;
    public Vector3 magazinePosition;
    /// <summary>
    /// Degrees, relative to the weapon's rotation, at which magazines are thrown.
    /// </summary>
    public float magazineDropAngle;

    public GameObject[] casingList;
    public Vector3 casingPosition;

    public DropCasingTime dropCasingTime;
    public DropMagazineTime dropMagazineTime;

    public GameObject soundParticlePrefab;
    public Vector3 soundPosition;
    protected ParticleSystem soundParticle;
    protected WeaponSound sfx;

    public override void Awake()
    {
        base.Awake();
        sfx = GetComponent<WeaponSound>();
        Charge(100);
    }

    public override void Start()
    {
        base.Start();
        PoolManager.SharedInstance.CreateEntity(damageEntity, 3);
        PoolManager.SharedInstance.CreateEntity(fireParticlePrefab);

        if(soundParticlePrefab != null)
        {
            GameObject soundObject = Instantiate<GameObject>(soundParticlePrefab);
            soundObject.transform.SetParent(transform);
            soundObject.transform.localRotation = Quaternion.identity;
            soundObject.transform.localPosition = soundPosition;
            soundParticle = soundObject.GetComponent<ParticleSystem>();
        }
    }  

    public override bool OnLoot(HostController host)
    {
        if(sfx != null)
            sfx.PlaySound(ActionCategory.Reload);
        return base.OnLoot(host);
    }

    public override bool CanCharge()
    {
        // Charging is refused for capacity -1 or when both the magazine and the reserve are full.
        if (ammo_capacity == -1 || (bullet_remains == magazine_capacity && ammo_remains == ammo_capacity))
            return false;
        return true;
    }

    public override void Charge(float percent)
    {
        base.Charge(percent);
        // For example, capacity 90 at 25% adds ceil(22.5) = 23 rounds, clamped to capacity.
        ammo_remains += Mathf.CeilToInt(ammo_capacity * percent / 100);
        if (ammo_remains > ammo_capacity)
            ammo_remains = ammo_capacity;

        // Only a full charge also refills the magazine.
        if (percent == 100)
        {
            bullet_remains = magazine_capacity;
        }

        // Weapons without reserve ammo charge the magazine by the percentage instead; for example,
        // magazine 10 at 25% adds 3.
        if (ammo_capacity == 0)
        {
            bullet_remains += Mathf.CeilToInt(magazine_capacity * percent / 100);
            if (bullet_remains > magazine_capacity) bullet_remains = magazine_capacity;
        }
    }

    public override bool CanAttack()
    {
        bool isCool = true;
        if (attackTimer < attack_interval)
            isCool = false;
        // Firing needs at least one round and attackTimer at or above attack_interval.
        return (bullet_remains > 0) && isCool;
    }

    public override  void Attack(float base_crit, Vector2 direction)
    {
        base.Attack(base_crit, direction);
        Fire(direction);
    }

    protected virtual void Fire(Vector2 direction)
    {
        if (sfx != null)
            sfx.PlaySound(ActionCategory.Fire);
        if (soundParticle != null)
            soundParticle.Play();

        if (fireParticlePrefab != null)
        {
            GameObject fireParticle = PoolManager.SharedInstance.GetEntity(fireParticlePrefab);
            fireParticle.transform.rotation = transform.rotation;
            fireParticle.transform.position = FirePosition();
        }

        if (dropCasingTime == DropCasingTime.OnFire)
            DropCasing(dropCasingAmount);

        // The round is spent before the entity is fetched, so overrides of GetDamageEntity see the
        // reduced count.
        bullet_remains--;
        GameObject entity = GetDamageEntity();

        SetDamageDirection(entity, direction);

        DamageObject dmg = entity.GetComponent<DamageObject>();
        dmg.Init(ownerID, attackDamage, force, attackBuff,isCrit);

        if (dmg is Bullet)
        {
            (dmg as Bullet).Setup(shot_speed, range, false);
        }
        else if(dmg is LaserBeam)
        {
            (dmg as LaserBeam).StartLaser();
        }
        OnDamageCreated(this, dmg);

        //detect weapon damage at the same time
        int mask = Physics2D.GetLayerCollisionMask(LayerMask.NameToLayer("Damage"));
        // Any collider on a layer that collides with the Damage layer within 0.25 of the muzzle is
        // passed straight to DetectDamage, covering targets already overlapping when the shot is
        // fired.
        Collider2D other = Physics2D.OverlapCircle(FirePosition(), 0.25f, mask);
        if (other != null)
            dmg.DetectDamage(other);
    }

    public virtual GameObject GetDamageEntity()
    {
        return PoolManager.SharedInstance.GetEntity(damageEntity);
    }

    public virtual void SetDamageDirection(GameObject entity, Vector2 direction)
    {
        entity.transform.position = FirePosition();
        // Adds a uniform random spread; for example, accuracy 5 aiming right gives an angle
        // between -5 and 5 degrees.
        float angle = Random.Range(-accuracy, accuracy) + Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        entity.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public override bool CanReload()
    {
        // Reload is refused with an empty reserve or a full magazine.
        if (ammo_remains == 0 || bullet_remains == magazine_capacity)
            return false;
        return true;
    }

    public override bool NeedReload()
    {
        if (bullet_remains == 0)
            return true;
        return false;
    }

    public override void Reload(System.Action callback = null)
    {
        if (sfx != null)
            sfx.PlaySound(ActionCategory.Reload);

        if (dropCasingTime == DropCasingTime.OnReload)
            DropCasing(dropCasingAmount);

        if (dropMagazineTime == DropMagazineTime.OnReload)
            DropMagazine();

        // Rounds move only after the coroutine's delay, so bullet_remains is unchanged during
        // reload_time.
        StartCoroutine(Reloading(callback));
    }

    IEnumerator Reloading(System.Action callback)
    {
        yield return new WaitForSeconds(reload_time);
        // The missing rounds are limited by the reserve. For example, a capacity of 30 with 10
        // loaded and 12 in reserve moves 12, leaving 22 and 0.
        int value = magazine_capacity - bullet_remains;
        if (ammo_remains > 0 && ammo_remains < value)
            value = ammo_remains;
        ammo_remains -= value;
        bullet_remains += value;
        if (callback != null)
            callback();
    }

    public void DropCasing(int count)
    {
        if (casingList.Length == 0) return;
        // One prefab is picked per call and reused for every casing in that call.
        int index = Random.Range(0, casingList.Length);
        GameObject casing = casingList[index];

        if (casing == null)
            return;

        for(int i=0;i<count;i++){
            GameObject newCasing = Instantiate<GameObject>(casing);
            newCasing.transform.position = transform.TransformPoint(casingPosition);
            
            PoolManager.SharedInstance.EnqueueFragment(newCasing);
            // Casings are thrown backwards along the weapon's local x axis and drawn one sorting
            // order above the weapon.
            Vector3 direction = transform.rotation * new Vector3(1, 0, 0) * -1;

            int order = GetComponent<Renderer>().sortingOrder;
            newCasing.GetComponent<DropObject>().SetDirection(direction, order + 1);
        }
    }

    public void DropMagazine()
    {
        if (magazineList.Length == 0) return;
        int index = Random.Range(0, magazineList.Length);
        GameObject magazine = magazineList[index];

        if (magazine == null)
            return;

        GameObject newMagazine = Instantiate<GameObject>(magazine);
        newMagazine.transform.position = transform.TransformPoint(magazinePosition);
        PoolManager.SharedInstance.EnqueueFragment(newMagazine);
        // Magazines travel along local x rotated by magazineDropAngle, at the weapon's own sorting
        // order.
        Vector3 direction = transform.rotation* Quaternion.Euler(0, 0, magazineDropAngle) * new Vector3(1, 0, 0);

        int order = GetComponent<Renderer>().sortingOrder;
        newMagazine.GetComponent<DropObject>().SetDirection(direction, order);
    }

    public Vector3 FirePosition()
    {
        return transform.TransformPoint(firePosition);
    }

    /// <summary>
    /// Editor markers for the local offsets: red for fire, yellow for magazine, cyan for casing and
    /// white for sound.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.TransformPoint(firePosition), 0.1f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.TransformPoint(magazinePosition),0.1f);

        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(transform.TransformPoint(casingPosition), 0.1f);

        Gizmos.color = Color.white;
        Gizmos.DrawSphere(transform.TransformPoint(soundPosition), 0.1f);
    }
}
