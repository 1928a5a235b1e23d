/*
 * Interaction is overridden with an empty body that skips the base call, so interacting does
 * nothing here.
 */
using UnityEngine;


public class Altar : InteractiveObject
{
    public override void Interaction(PlayerController target)
    {
    }
}
