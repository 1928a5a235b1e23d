using UnityEngine;

/// <summary>
/// Marks a room that plays no background music; LevelRoom stops the BGM instead.
/// </summary>
public class NoBGM : MonoBehaviour
{
}
