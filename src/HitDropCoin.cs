/*
 * Each hit drops 1 to 9 coins (integer Random.Range excludes 10) at a local-space point, drawn in
 * the editor as a translucent red sphere.
 */
using UnityEngine;

public class HitDropCoin : MonoBehaviour, IDamageable
{
    public Vector3 position;

    public void Damage(DamageInfo damageInfo)
    {
        int coinValue = Random.Range(1, 10);
        GameController.SharedInstance.DropCoin(coinValue, transform.TransformPoint(position));
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawSphere(transform.TransformPoint(position), 0.2f);
    }

}
