/*
 * Per-collider damage multiplier: DamageObject multiplies a hit's damage by power, so 0.5 halves
 * it.
 */
using UnityEngine;

public class DamageConvert : MonoBehaviour
{
    public float power;
}
