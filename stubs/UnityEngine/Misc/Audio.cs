// Stand-in for Unity's AudioClip, AudioSource (UnityEngine.AudioModule) and AudioMixer (UnityEngine.Audio): silent; keep what plays and the values set.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public List<AudioClip> oneShots = new List<AudioClip>();
        bool m_Playing;
        float m_StartTime;

        void Awake() { m_Playing = false; oneShots = new List<AudioClip>(); }
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { m_Playing = false; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && clip != null && Time.time - m_StartTime >= clip.length / (pitch == 0f ? 1f : System.Math.Abs(pitch))) m_Playing = false;
                return m_Playing;
            }
        }
        public float time { get { return m_Playing ? Time.time - m_StartTime : 0f; } }
        public void Play() { m_Playing = clip != null; m_StartTime = Time.time; }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        /// <summary>
        /// volumeScale is ignored and the clip is only recorded in oneShots; Unity plays it at the
        /// scaled volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Always returns true here; Unity returns false for a name the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
