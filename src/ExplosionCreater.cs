/*
 * Holds explosion settings and, on Create, clones its own object at its position with z zeroed and
 * no rotation, then adds an AOEExplosion that carries the owner, type, damage, buffs and force. It
 * also shows a pooled particle and plays a sound. Init lets a bullet hand over its stats before
 * Create.
 */
using UnityEngine;

public class ExplosionCreater : MonoBehaviour, IEntityCreater
{
    public DamageType type;
    public float damage;
    public string buffs;
    public float force;

    public GameObject explosionParticle;
    public SoundMod explosionSound;

    private void Awake()
    {
        PoolManager.SharedInstance.CreateEntity(explosionParticle, 1);
        this.gameObject.AddComponent<ThroughObject>();
    }

    public void Init(DamageType type, float damage, string buffs, float force)
    {
        this.type = type;
        this.damage = damage;
        this.buffs = buffs;
        this.force = force;
    }

    public void Create(int ownerID = 0)
    {
        // The clone has no parent and is destroyed by its AOEExplosion when the area ends.
        GameObject exp = GameObject.Instantiate(this.gameObject);
        var pos = transform.position;
        pos.z = 0;
        exp.transform.position = pos;
        exp.transform.rotation = Quaternion.identity;
        AOEExplosion bomb = exp.AddComponent<AOEExplosion>();
        bomb.ownerID = ownerID;
        bomb.type = type;
        bomb.damage = damage;
        bomb.buffs = buffs;
        bomb.force = force;

        if (explosionParticle != null)
        {
            var p = PoolManager.SharedInstance.GetEntity(explosionParticle);
            p.transform.position = transform.position;
        }

        if (explosionSound != null)
        {
            explosionSound.Play();
        }
    }
}
