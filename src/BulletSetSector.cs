/*
 * Emits a fan of bulletCount bullets centred on the given direction and spread over angle degrees,
 * each starting offset units from the emitter along that direction. It reads direction.Value, so a
 * direction is required.
 */
using UnityEngine;

public class BulletSetSector : BulletEmitter
{
    public int bulletCount;
    public float offset;
    public float angle = 70;

    public override void Start()
    {
        base.Start();

        PoolManager.SharedInstance.CreateEntity(damageEntity, bulletCount);
    }

    public override void Emit(Vector2? direction)
    {
        int half = bulletCount / 2;
        int evenShift = bulletCount % 2 != 0 ? 0 : 1;

        float unit = angle / bulletCount;

        for (int i = 0; i < bulletCount; i++)
        {
            int step = (i - half);
            // Steps start at -half, and for even counts the half-unit shift centres the fan. With
            // 70 degrees and 4 bullets, unit is 17.5 and the offsets are -26.25, -8.75, 8.75 and
            // 26.25; with 3 bullets they are about -23.3, 0 and 23.3.
            float angleOffset = unit * step + unit / 2f * evenShift;

            GameObject entity = InitSetBullet();
            Vector2 muzzleOffset = direction.Value.normalized * offset;
            entity.transform.position = transform.position + new Vector3(muzzleOffset.x, muzzleOffset.y);

            float aimAngle = Mathf.Atan2(direction.Value.y, direction.Value.x) * Mathf.Rad2Deg;

            Vector3 eulerAngle = new Vector3(0, 0, aimAngle);
            eulerAngle.z += angleOffset;
            entity.transform.rotation = Quaternion.Euler(eulerAngle);
        }
    }
}
