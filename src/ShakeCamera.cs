using System.Collections;
using UnityEngine;

/// <summary>
/// Packs shake settings into a notification so the camera listener applies them without a direct
/// reference.
/// </summary>
public class ShakeCamera
{
    /// <summary>
    /// The direction version carries no strength or randomness; both share the OnShakeScreen name
    /// and differ only in keys.
    /// </summary>
    public static void ShakeDirection(Component sender, float time, Vector3 direcion, int vibrato)
    {
        Hashtable info = new Hashtable();
        info.Add("SHAKE_TIME", time);
        info.Add("SHAKE_DIRECTION", direcion);
        info.Add("SHAKE_VIBRATO", vibrato);
        NotificationCenter.SharedInstance.PostNotification(sender, "OnShakeScreen", info);
    }

    public static void ShakeRandom(Component sender, float time, float strength, int vibrato, float randomness)
    {
        Hashtable info = new Hashtable();
        info.Add("SHAKE_TIME", time);
        info.Add("SHAKE_STRENGTH", strength);
        info.Add("SHAKE_VIBRATO", vibrato);
        info.Add("SHAKE_RANDOMNESS", randomness);
        NotificationCenter.SharedInstance.PostNotification(sender, "OnShakeScreen", info);
    }
}
