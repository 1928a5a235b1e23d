/*
 * Swallows ice cubes that enter its trigger, destroying each and putting the cake into weak
 * status.
 */
using UnityEngine;

public class VacuumCleaner : MonoBehaviour
{
    public Cakebase cake;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        IceCube iceCube = collision.GetComponent<IceCube>();
        if (iceCube == null)
        {
            return;
        }

        Destroy(collision.gameObject);
        cake.EnterWeakStatus();
    }
}
