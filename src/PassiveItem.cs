/*
 * An Item subtype that declares no members of its own.
 */
using UnityEngine;

public class PassiveItem : Item
{
}
