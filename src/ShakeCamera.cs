/*
 * Posts screen-shake requests as "OnShakeScreen" notifications whose Hashtable carries the
 * parameters under fixed keys. A directional shake sends time, direction and vibrato, while a
 * random shake sends time, strength, vibrato and randomness, so the two kinds differ only in which
 * keys the table holds.
 */
using System.Collections;
using UnityEngine;

public class ShakeCamera
{
    public static void ShakeDirection(Component sender, float time, Vector3 direction, int vibrato)
    {
        Hashtable info = new Hashtable();
        info.Add("SHAKE_TIME", time);
        info.Add("SHAKE_DIRECTION", direction);
        info.Add("SHAKE_VIBRATO", vibrato);
        NotificationCenter.SharedInstance.PostNotification(sender, "OnShakeScreen", info);
    }

    public static void ShakeRandom(Component sender, float time = 0.5f, float strength = 1f, int vibrato = 10, float randomness = 90)
    {
        Hashtable info = new Hashtable();
        info.Add("SHAKE_TIME", time);
        info.Add("SHAKE_STRENGTH", strength);
        info.Add("SHAKE_VIBRATO", vibrato);
        info.Add("SHAKE_RANDOMNESS", randomness);
        NotificationCenter.SharedInstance.PostNotification(sender, "OnShakeScreen", info);
    }
}
