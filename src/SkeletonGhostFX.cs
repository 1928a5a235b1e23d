using UnityEngine;

/// <summary>
/// Ghost trail behind the player's skeleton while ghostingEnabled is set, for example during a
/// dodge. The trail itself is only drawn, so this keeps the flag.
/// </summary>
public class SkeletonGhostFX : MonoBehaviour
{
    public bool ghostingEnabled;
}
