// Stand-in for Unity's ParticleSystem (UnityEngine.ParticleSystemModule): emits nothing; keeps play state and module settings, and
// works out from scaled time whether it is still emitting (isPlaying) or still has particles (IsAlive).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public float startDelay;
        public float startLifetime = 5f;
        public Color startColor = Color.white;
        public bool emissionEnabled = true;
        public bool playOnAwake = true;

        bool m_Playing, m_EverPlayed;
        float m_PlayTime, m_StopTime = float.PositiveInfinity, m_ClearTime = float.NegativeInfinity;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        // Awake also runs on an Instantiate copy, which starts fresh.
        void Awake() { m_Playing = m_EverPlayed = false; m_StopTime = float.PositiveInfinity; m_ClearTime = float.NegativeInfinity; }
        void OnEnable() { if (playOnAwake) Play(false); }
        void OnDisable() { Stop(false); Clear(false); }

        float EmitEnd
        {
            get
            {
                float end = loop ? float.PositiveInfinity : m_PlayTime + startDelay + duration;
                return System.Math.Min(end, m_StopTime);
            }
        }
        public bool isEmitting { get { return m_Playing && emissionEnabled && Time.time < EmitEnd; } }
        public bool isPlaying { get { return PlayingNow(); } }
        bool PlayingNow() { return m_Playing && Time.time < EmitEnd + (emissionEnabled ? startLifetime : 0f); }

        public void Play(bool withChildren = true)
        {
            if (!PlayingNow()) m_PlayTime = Time.time;
            m_Playing = m_EverPlayed = true;
            m_StopTime = float.PositiveInfinity;
            if (withChildren) foreach (var ps in Children()) ps.Play(false);
        }
        public void Stop(bool withChildren = true)
        {
            if (m_Playing && m_StopTime > Time.time) m_StopTime = Time.time;
            m_Playing = false;
            if (withChildren) foreach (var ps in Children()) ps.Stop(false);
        }
        public void Clear(bool withChildren = true)
        {
            // Nothing is emitted, so Clear only records the time, which IsAlive compares with the
            // end of emission.
            m_ClearTime = Time.time;
            if (withChildren) foreach (var ps in Children()) ps.Clear(false);
        }
        public bool IsAlive(bool withChildren = true)
        {
            bool alive = m_EverPlayed && (isEmitting || (Time.time < EmitEnd + startLifetime && m_ClearTime < EmitEnd && emissionEnabled));
            if (!alive && withChildren) foreach (var ps in Children()) if (ps.IsAlive(false)) return true;
            return alive;
        }

        ParticleSystem[] Children()
        {
            var all = GetComponentsInChildren<ParticleSystem>();
            return System.Array.FindAll(all, p => p != this);
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            /// <summary>
            /// The duration changes even while the system plays, unlike Unity, which refuses that
            /// change with an error until the system is stopped.
            /// </summary>
            public float duration { get { return m_System.duration; } set { m_System.duration = value; } }
            public bool loop { get { return m_System.loop; } set { m_System.loop = value; } }
            public float startDelayMultiplier { get { return m_System.startDelay; } set { m_System.startDelay = value; } }
            public float startLifetimeMultiplier { get { return m_System.startLifetime; } set { m_System.startLifetime = value; } }
            public MinMaxGradient startColor { get { return new MinMaxGradient(m_System.startColor); } set { m_System.startColor = value.color; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get { return m_System.emissionEnabled; } set { m_System.emissionEnabled = value; } }
        }

        /// <summary>
        /// Only one color is kept, unlike Unity's MinMaxGradient, which also has gradient and
        /// two-value modes.
        /// </summary>
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}
