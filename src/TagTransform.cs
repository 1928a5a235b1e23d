/*
 * Attaches a string key, empty by default, to a GameObject.
 */
using UnityEngine;

public class TagTransform : MonoBehaviour
{
    public string key = string.Empty;
}
