using UnityEngine;

/// <summary>
/// Weapon sounds by action; an action without a clip is silent.
/// </summary>
public class WeaponSound : MonoBehaviour
{
    public AudioClip fireSound;
    public AudioClip reloadSound;
    public AudioClip outAmmoSound;
    public float volume = 1f;

    public void PlaySound(RangedWeapon.ActionCategory category)
    {
        AudioClip clip = null;
        switch (category)
        {
            case RangedWeapon.ActionCategory.Fire:
                clip = fireSound;
                break;
            case RangedWeapon.ActionCategory.Reload:
                clip = reloadSound;
                break;
            case RangedWeapon.ActionCategory.OutAmmo:
                clip = outAmmoSound;
                break;
        }

        // SFXManager skips a null clip, so an action without one stays silent.
        SFXManager.SharedInstance.PlaySound(clip, volume, 1f, transform.position);
    }
}
