using UnityEngine;

/// <summary>
/// Hurt and death sounds of a creature; each call picks one clip of its list at random.
/// </summary>
public class CreatureSound : MonoBehaviour
{
    public AudioClip[] hurtSounds;
    public AudioClip[] deadSounds;
    public float volume = 1f;

    public void PlayHurtSound()
    {
        PlayRandom(hurtSounds);
    }

    public void PlayDeadSound()
    {
        PlayRandom(deadSounds);
    }

    void PlayRandom(AudioClip[] clips)
    {
        if (clips == null || clips.Length == 0)
            return;

        AudioClip clip = clips[Random.Range(0, clips.Length)];
        SFXManager.SharedInstance.PlaySound(clip, volume, 1f, transform.position);
    }
}
