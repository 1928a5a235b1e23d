using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton that loops one background track and survives scene loads. Level music
/// is loaded from Resources/Sound/ by level, e.g. Sound/BGM_Forest; a level with no asset keeps its
/// track's name as CurrentBGM with no clip on the AudioSource.
/// </summary>
public class BGMManager : MonoBehaviour
{
    static BGMManager instance;
    static bool applicationIsQuitting = false;

    public static BGMManager SharedInstance
    {
        get
        {
            // Returns null once the manager has been destroyed, so shutdown code must check it.
            if (applicationIsQuitting)
                return null;

            if (instance == null)
            {
                var go = new GameObject("BGMManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BGMManager>();
                instance.Init();
            }
            return instance;
        }
    }

    AudioSource source;
    Dictionary<LevelType, AudioClip> levelClips;
    string currentBGM;
    bool isPlaying;
    bool isPaused;

    /// <summary>
    /// Name of the track playing or paused, null when stopped.
    /// </summary>
    public string CurrentBGM { get { return currentBGM; } }
    public bool IsPlaying { get { return isPlaying; } }
    public bool IsPaused { get { return isPaused; } }

    void Init()
    {
        source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = true;
        levelClips = new Dictionary<LevelType, AudioClip>();
    }

    void OnDestroy()
    {
        applicationIsQuitting = true;
    }

    /// <summary>
    /// Rooms of the same level call this again on every load; the running track then keeps
    /// playing instead of starting over.
    /// </summary>
    public void PlayBGM(LevelType level)
    {
        AudioClip clip;
        if (!levelClips.TryGetValue(level, out clip))
        {
            clip = Resources.Load<AudioClip>("Sound/BGM_" + level.ToString());
            levelClips.Add(level, clip);
        }
        Play("BGM_" + level.ToString(), clip);
    }

    public void PlayBGM(AudioClip clip)
    {
        if (clip == null)
            return;
        Play(clip.name, clip);
    }

    void Play(string name, AudioClip clip)
    {
        if (isPlaying && currentBGM == name)
        {
            ResumeBGM();
            return;
        }

        source.Stop();
        source.clip = clip;
        if (clip != null)
            source.Play();

        currentBGM = name;
        isPlaying = true;
        isPaused = false;
    }

    public void StopBGM()
    {
        source.Stop();
        source.clip = null;
        currentBGM = null;
        isPlaying = false;
        isPaused = false;
    }

    public void PauseBGM()
    {
        if (!isPlaying || isPaused)
            return;
        source.Pause();
        isPaused = true;
    }

    public void ResumeBGM()
    {
        if (!isPaused)
            return;
        // Play on a paused source resumes it from where it was paused.
        if (source.clip != null)
            source.Play();
        isPaused = false;
    }
}
