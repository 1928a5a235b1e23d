/*
 * Player body with hit feedback: Damage also runs the base Hurt directly, and this Hurt makes the
 * body renderer blink.
 */
using UnityEngine;
using System.Collections;

public class PlayerObject : HostObject
{
    public GameObject lastWeapon = null;

    public override void Damage(Vector2 direction, Vector3 position) {
        base.Damage(direction, position);
        base.Hurt(direction, position);
    }

    public override void Hurt(Vector2 direction, Vector3 position) {
        base.Hurt (direction, position);
        StartCoroutine (StartBlinking());
    }

    /// <summary>
    /// Toggles the renderer ten times, 0.1 s apart, then forces it visible whatever state it
    /// started in.
    /// </summary>
    IEnumerator StartBlinking()
    {
        for (int i = 0; i < 10; i++)
        {
            bodyRenderer.enabled = !bodyRenderer.enabled;
            yield return new WaitForSeconds(0.1f);
        }

        bodyRenderer.enabled = true;
    }
}
