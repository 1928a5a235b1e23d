/*
 * Base for pooled damage spawners: Start warms the pool with one damageEntity, Init sets the
 * owner, and Create calls Emit with no direction.
 */
using UnityEngine;

public class DamageEmitter : MonoBehaviour, IEntityCreater
{
    public int ownerID;

    public GameObject damageEntity;

    public float damage;

    public virtual void Start()
    {
        PoolManager.SharedInstance.CreateEntity(damageEntity, 1);
    }

    public virtual void Init(int id)
    {
        this.ownerID = id;
    }

    public virtual void Emit(Vector2? direction = null)
    {

    }

    public void Create(int ownerID = 0)
    {
        Emit();
    }
}
