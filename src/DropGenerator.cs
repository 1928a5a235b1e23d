/*
 * Base class with an empty Generate that subclasses override to spawn drops pushed by a force.
 */
using UnityEngine;

public class DropGenerator : MonoBehaviour
{
    virtual public void Generate(Vector2 force)
    {
    }
}
