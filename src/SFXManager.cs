using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton that plays sound effects through one AudioSource and survives scene
/// loads. Named sounds are loaded from Resources/Sound/ once and cached; a name with no asset plays
/// no clip. Every sound played while not muted is kept in PlayedSounds, newest last, and its clip,
/// when there is one, is in the AudioSource's one-shots.
/// </summary>
public class SFXManager : MonoBehaviour
{
    static SFXManager instance;
    static bool applicationIsQuitting = false;

    public static SFXManager SharedInstance
    {
        get
        {
            // Returns null once the manager has been destroyed, so shutdown code must check it.
            if (applicationIsQuitting)
                return null;

            if (instance == null)
            {
                var go = new GameObject("SFXManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SFXManager>();
                instance.Init();
            }
            return instance;
        }
    }

    public struct PlayedSound
    {
        public string name;
        public Vector3 position;
        public bool is2D;
    }

    const int historyMax = 64;

    AudioSource source;
    Dictionary<string, AudioClip> clipCache;
    List<PlayedSound> playedSounds;
    bool isMute;

    public bool IsMute { get { return isMute; } }
    public IList<PlayedSound> PlayedSounds { get { return playedSounds.AsReadOnly(); } }

    void Init()
    {
        source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        clipCache = new Dictionary<string, AudioClip>();
        playedSounds = new List<PlayedSound>();
    }

    void OnDestroy()
    {
        applicationIsQuitting = true;
    }

    AudioClip GetClip(string name)
    {
        AudioClip clip;
        if (!clipCache.TryGetValue(name, out clip))
        {
            clip = Resources.Load<AudioClip>("Sound/" + name);
            clipCache.Add(name, clip);
        }
        return clip;
    }

    public void PlayGlobalSound(string name)
    {
        Play(name, GetClip(name), 1, 1, Vector3.zero, true);
    }

    public void PlayGlobalSound(string name, Vector3 pos)
    {
        Play(name, GetClip(name), 1, 1, pos, false);
    }

    public void PlaySound(AudioClip clip)
    {
        PlaySound(clip, 1, 1, transform.position);
    }

    public void PlaySound(AudioClip clip, float volume, float pitch, Vector3 pos)
    {
        if (clip == null)
            return;
        Play(clip.name, clip, volume, pitch, pos, false);
    }

    public void PlaySound2D(AudioClip clip)
    {
        if (clip == null)
            return;
        Play(clip.name, clip, 1, 1, Vector3.zero, true);
    }

    /// <summary>
    /// While muted nothing is played or recorded.
    /// </summary>
    public void MuteSoundFX(bool isMute)
    {
        this.isMute = isMute;
        source.mute = isMute;
    }

    void Play(string name, AudioClip clip, float volume, float pitch, Vector3 pos, bool is2D)
    {
        if (isMute)
            return;

        if (clip != null)
        {
            source.pitch = pitch;
            source.PlayOneShot(clip, volume);
        }

        if (playedSounds.Count >= historyMax)
            playedSounds.RemoveAt(0);
        playedSounds.Add(new PlayedSound() { name = name, position = pos, is2D = is2D });
    }
}
