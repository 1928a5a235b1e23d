/*
 * Per-weapon shake settings that Weapon.GetShakeFX uses in place of its defaults.
 */
using UnityEngine;

public class WeaponShakeFX : MonoBehaviour
{
    public float time=0.1f;
    public float strength=0.5f;
    public int vibrato = 4;
}
