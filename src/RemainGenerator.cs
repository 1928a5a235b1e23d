/*
 * Base class with an empty Generate, taking a rotation and scale, for subclasses to override.
 */
using UnityEngine;

public class RemainGenerator : MonoBehaviour
{
    virtual public void Generate(Quaternion rotation, Vector3 scale)
    {
    }
}
