/*
 * A ranged weapon that fires up to bulletsPerAttack rounds per attack, never more than remain.
 * Each round gets its own random angle within accuracy and is pushed out from the muzzle by a
 * random 0.1 to positionOffset units along that angle.
 */
using UnityEngine;

public class SpreadRangedWeapon : RangedWeapon
{
    public int bulletsPerAttack = 2;
    public float positionOffset=1.5f;
    private int amount;

    public override void Attack(float base_crit, Vector2 direction)
    {
        // BaseAttack is used instead of base.Attack, so Fire runs exactly once per round.
        BaseAttack(base_crit);

        amount = bullet_remains <= bulletsPerAttack ? bullet_remains: bulletsPerAttack;
        for(int i = 0;i< amount; i++)
        {            
            Fire(direction);
        }
    }

    public override void SetDamageDirection(GameObject entity, Vector2 direction)
    {
        float angle = Random.Range(-accuracy, accuracy) + Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        Vector3 offset = rotation * Vector3.right;
        Vector3 position = FirePosition() + offset * Random.Range(0.1f,positionOffset);
        entity.transform.position = position;
        entity.transform.rotation = rotation;
    }
}
