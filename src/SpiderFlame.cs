/*
 * Mushroom trap that, when hit by the player, plays a flame effect and turns on damage for 1.5
 * seconds. It then shrinks and disables its collider for 60 seconds before regrowing.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class SpiderFlame : MonoBehaviour, IDamageable
{
    public Transform mushroom;
    public SwitchDamage flame;
    private ParticleSystem particle;
    private Collider2D area;
    private bool isFiring = false;
    /// <summary>
    /// Static, so every flame shares it: each trigger anywhere turns the next flame a further 90
    /// degrees.
    /// </summary>
    private static Vector3 flameRotation = Vector3.zero;

    private void Awake()
    {
        particle = flame.GetComponent<ParticleSystem>();
        area = GetComponent<Collider2D>();
    }

    public void Damage(DamageInfo damageInfo)
    {
        if (!GameController.SharedInstance.IsPlayer(damageInfo.sourceId))
        {
            return;
        }
        // isFiring blocks new triggers for the whole sequence, including the regrow.
        if (!isFiring)
        {
            flameRotation.z = flameRotation.z + 90;
            flame.transform.rotation = Quaternion.Euler(flameRotation);
            StartCoroutine(Firing());
        }
    }

    private IEnumerator Firing()
    {
        isFiring = true;

        particle.Play();

        yield return new WaitForSeconds(0.25f);

        flame.SwitchOn();

        yield return new WaitForSeconds(1.5f);
        flame.SwitchOff();
        particle.Stop();

        mushroom.DOScale(0.1f, 1f);
        area.enabled = false;

        yield return new WaitForSeconds(60);
        area.enabled = true;
        mushroom.DOScale(1f, 1f);

        isFiring = false;
    }
}
