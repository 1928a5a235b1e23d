/*
 * Flags whether anything is inside its trigger; any exit clears the flag, even if other colliders
 * are still inside.
 */
using UnityEngine;

public class CactusSands : MonoBehaviour
{
    public bool isPlayerIn;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        isPlayerIn = true;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        isPlayerIn = false;
    }
}
