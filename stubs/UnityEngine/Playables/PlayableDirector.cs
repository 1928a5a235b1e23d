// Stand-in for Unity's PlayableDirector (UnityEngine.DirectorModule): plays its playableAsset (a TimelineAsset here) by building the graph on
// Play and evaluating it every frame from a hidden updater, in game time (scaled) or unscaled time, until the end of the asset.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorWrapMode { Hold, Loop, None }
    public enum DirectorUpdateMode { GameTime, UnscaledGameTime, Manual }

    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        [Serializable]
        public class ExposedEntry
        {
            public string name;
            public Object value;
        }

        // Prefab data: playableAsset (property), the object bound to each of its tracks (by track index), and named exposed references.
        PlayableAsset m_PlayableAsset;
        public List<Object> trackBindings = new List<Object>();
        public List<ExposedEntry> exposedReferences = new List<ExposedEntry>();
        public bool playOnAwake;
        public DirectorWrapMode extrapolationMode = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode = DirectorUpdateMode.GameTime;
        public double initialTime;

        // Run-time state: not copied by Instantiate, and kept if Play was called before this director's Awake.
        [NonSerialized] PlayableGraph m_Graph;
        [NonSerialized] Playable m_Root;
        [NonSerialized] double m_Time;
        [NonSerialized] bool m_Playing, m_FirstFrame;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get { return m_PlayableAsset; } set { m_PlayableAsset = value; } }
        public PlayState state { get { return m_Playing ? PlayState.Playing : PlayState.Paused; } }
        public double duration { get { return m_PlayableAsset == null ? 0.0 : m_PlayableAsset.duration; } }
        public double time
        {
            get { return m_Time; }
            set { m_Time = value; if (m_Graph.IsValid()) m_Root.SetTime(value); }
        }

        void Awake()
        {
            if (playOnAwake) Play();
        }
        void OnDestroy() { Stop(); }

        public void Play()
        {
            if (m_PlayableAsset == null) return;
            if (!m_Graph.IsValid()) RebuildGraph();
            if (!m_Playing)
            {
                m_Playing = true;
                m_FirstFrame = true;
                DirectorUpdater.Register(this);
                m_Graph.Play();
                played?.Invoke(this);
            }
        }

        public void RebuildGraph()
        {
            if (m_Graph.IsValid()) m_Graph.Destroy();
            m_Graph = PlayableGraph.Create(name);
            m_Graph.SetResolver(this);
            m_Root = m_PlayableAsset.CreatePlayable(m_Graph, gameObject);
            if (m_Graph.GetOutputCount() == 0 && m_Root.IsValid()) m_Graph.AddOutput(m_Root, null);
            m_Time = initialTime;
            if (m_Root.IsValid()) m_Root.SetTime(m_Time);
        }

        public void Stop()
        {
            if (!m_Graph.IsValid()) return;
            m_Playing = false;
            m_Graph.Destroy();
            m_Graph = default(PlayableGraph);
            m_Time = initialTime;
            stopped?.Invoke(this);
        }

        internal void Tick()
        {
            if (!m_Playing || !m_Graph.IsValid()) return;
            if (timeUpdateMode == DirectorUpdateMode.Manual) return;
            float dt = timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
            if (m_FirstFrame) { m_FirstFrame = false; dt = 0f; }
            m_Time += dt;
            double end = duration;
            if (m_Time >= end)
            {
                switch (extrapolationMode)
                {
                    case DirectorWrapMode.None: Stop(); return;
                    case DirectorWrapMode.Hold: m_Time = end; break;
                    case DirectorWrapMode.Loop: m_Time = end > 0 ? m_Time % end : 0; break;
                }
            }
            m_Root.SetTime(m_Time);
            m_Graph.Evaluate(dt);
        }

        public Object GetGenericBinding(Object key)
        {
            var timeline = m_PlayableAsset as Timeline.TimelineAsset;
            // Unity keeps generic bindings keyed by the binding key for any asset; this stub finds
            // a binding only when the asset is a TimelineAsset and the key is one of its tracks,
            // by that track's index in trackBindings, and gives null otherwise.
            int index = timeline == null ? -1 : timeline.IndexOfTrack(key as Timeline.TrackAsset);
            return index >= 0 && index < trackBindings.Count ? trackBindings[index] : null;
        }

        public Object GetReferenceValue(string id, out bool idValid)
        {
            foreach (var e in exposedReferences)
                if (e != null && e.name == id) { idValid = true; return e.value; }
            idValid = false;
            return null;
        }
        public void SetReferenceValue(string id, Object value)
        {
            foreach (var e in exposedReferences)
                if (e != null && e.name == id) { e.value = value; return; }
            exposedReferences.Add(new ExposedEntry { name = id, value = value });
        }
    }

    // The hidden object that advances playing directors once per frame (in Update).
    internal sealed class DirectorUpdater : MonoBehaviour
    {
        static DirectorUpdater s_Instance;
        static readonly List<PlayableDirector> s_Playing = new List<PlayableDirector>();

        internal static void Register(PlayableDirector director)
        {
            if (s_Instance == null)
            {
                // A fresh engine (EngineLoop.Reset) has no playing directors: the old ones' graphs are not stopped into it.
                s_Playing.Clear();
                var go = new GameObject("[PlayableDirectorUpdater]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<DirectorUpdater>();
            }
            if (!s_Playing.Contains(director)) s_Playing.Add(director);
        }

        void Update()
        {
            foreach (var d in s_Playing.ToArray())
            {
                // A destroyed director ends its graph (OnGraphStop), as Unity's does.
                if (d == null) { d.Stop(); s_Playing.Remove(d); continue; }
                if (d.state != PlayState.Playing) { s_Playing.Remove(d); continue; }
                if (d.isActiveAndEnabled) d.Tick();
            }
        }
    }
}
