/*
 * Flies with its collider off so it cannot collide in flight, and turns the collider back on once
 * it has settled.
 */
using UnityEngine;

public class BlowFragment : DropObject
{
    public override void SetDirection(Vector3 direction)
    {
        base.SetDirection(direction);
        GetComponent<Collider2D>().enabled = false;
    }

    public override void Finish()
    {
        base.Finish();
        GetComponent<Collider2D>().enabled = true;
    }
}
