/*
 * Emits a ring of bulletCount bullets at once, evenly spaced around a full circle and turned by
 * rotationZ; the given direction is not used.
 */
using UnityEngine;

public class BulletSetAround : BulletEmitter
{
    public int bulletCount;
    public float rotationZ;

    private float angleUnit;
    
    public override void Start()
    {
        base.Start();
        // E.g. 8 bullets give 45 degree steps: 0, 45 and so on up to 315, each plus rotationZ.
        angleUnit = 360.0f / bulletCount;

        PoolManager.SharedInstance.CreateEntity(damageEntity, bulletCount);
    }

    public override void Emit(Vector2? direction = null)
    {
        for (int i = 0; i < bulletCount; i++)
        {
            GameObject entity = InitSetBullet();
            entity.transform.position = transform.position;
            entity.transform.rotation = Quaternion.Euler(0, 0, i * angleUnit + rotationZ);
        }
    }
}
