using UnityEngine;

/// <summary>
/// Sound of an object: Play picks one of the clips at random and plays it at this position.
/// </summary>
public class SoundMod : MonoBehaviour
{
    public AudioClip[] clips;
    public float volume = 1f;
    public float pitchMin = 1f;
    public float pitchMax = 1f;

    public void Play()
    {
        if (clips == null || clips.Length == 0)
            return;

        AudioClip clip = clips[Random.Range(0, clips.Length)];
        SFXManager.SharedInstance.PlaySound(clip, volume, Random.Range(pitchMin, pitchMax), transform.position);
    }
}
