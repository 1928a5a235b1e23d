// Stand-in for Unity's Timeline package (UnityEngine.Timeline): a TimelineAsset held as data (tracks of clips by class name with field values),
// whose playable activates each clip in its time range (weight 1 inside, eased in/out if it blends; 0 outside) under the track's mixer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps { None = 0, Extrapolation = 2, Blending = 16 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    /// <summary>
    /// Empty in this stub, while Unity's IPropertyCollector declares methods such as
    /// PushActiveGameObject and AddFromName for registering animated properties.
    /// </summary>
    public interface IPropertyCollector
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b, 1f); }
        public Color color { get; }
    }

    // One value for a clip asset's field; `name` may be a dotted path ("animation.name", "startLocation.exposedName").
    [Serializable]
    public class ClipField
    {
        public string name;
        public string value;
        public Object reference;
    }

    [Serializable]
    public class TimelineClip
    {
        public double start;
        public double duration = 1.0;
        // Ease in/out times: a clip that can blend (ClipCaps.Blending) weighs in and out through Timeline's default ease-in-out curve.
        public double easeInDuration, easeOutDuration;
        // The clip asset: either `asset` directly, or built from the class name `type` and `fields`.
        public string type;
        public List<ClipField> fields = new List<ClipField>();
        PlayableAsset m_Asset;

        public double end { get { return start + duration; } }
        internal float Weight(double t)
        {
            var caps = asset as ITimelineClipAsset;
            if (caps == null || (caps.clipCaps & ClipCaps.Blending) == 0) return 1f;
            return Ease(easeInDuration > 0 ? (t - start) / easeInDuration : 1) * Ease(easeOutDuration > 0 ? (end - t) / easeOutDuration : 1);
        }
        static float Ease(double x) { float f = Mathf.Clamp01((float)x); return f * f * (3f - 2f * f); }
        public Object asset
        {
            get { if (m_Asset == null && !string.IsNullOrEmpty(type)) m_Asset = TimelineData.Build<PlayableAsset>(type, fields); return m_Asset; }
            set { m_Asset = value as PlayableAsset; }
        }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        public bool muted;
        internal List<TimelineClip> m_Clips = new List<TimelineClip>();

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) { return Playable.Create(graph, inputCount); }
        public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver) { }
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) { return Playable.Null; }
        public override double duration
        {
            get { double end = 0; foreach (var c in m_Clips) end = Math.Max(end, c.end); return end; }
        }
    }

    // Timeline's generic track of script clips (PlayableAsset clips), bound to nothing.
    public class PlayableTrack : TrackAsset { }

    public class TimelineAsset : PlayableAsset
    {
        [Serializable]
        public class Track
        {
            public string type;
            public string name;
            public bool muted;
            public List<TimelineClip> clips = new List<TimelineClip>();
        }

        // Prefab/asset data: the tracks in order (their index is the director's trackBindings index).
        public List<Track> tracks = new List<Track>();
        List<TrackAsset> m_Built;

        internal int IndexOfTrack(TrackAsset track) { return track == null ? -1 : Built().IndexOf(track); }

        List<TrackAsset> Built()
        {
            if (m_Built != null && m_Built.Count == tracks.Count) return m_Built;
            m_Built = new List<TrackAsset>();
            foreach (var t in tracks)
            {
                var track = TimelineData.Build<TrackAsset>(t.type, null);
                track.name = string.IsNullOrEmpty(t.name) ? t.type : t.name;
                track.muted = t.muted;
                track.m_Clips = t.clips;
                m_Built.Add(track);
            }
            return m_Built;
        }

        public override double duration
        {
            get { double end = 0; foreach (var t in Built()) end = Math.Max(end, t.duration); return end; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var root = ScriptPlayable<TimelinePlayable>.Create(graph);
            var timeline = root.GetBehaviour();
            var director = graph.GetResolver() as PlayableDirector;
            foreach (var track in Built())
            {
                if (track.muted) continue;
                var entry = new TimelinePlayable.TrackRun { clips = track.m_Clips.ToArray() };
                entry.mixer = track.CreateTrackMixer(graph, owner, entry.clips.Length);
                if (!entry.mixer.IsValid()) continue;
                if (entry.mixer.GetInputCount() < entry.clips.Length) entry.mixer.SetInputCount(entry.clips.Length);
                entry.mixer.SetDuration(track.duration);
                entry.clipPlayables = new Playable[entry.clips.Length];
                for (int i = 0; i < entry.clips.Length; i++)
                {
                    var asset = entry.clips[i].asset as PlayableAsset;
                    var p = asset == null ? Playable.Create(graph) : asset.CreatePlayable(graph, owner);
                    if (!p.IsValid()) p = Playable.Create(graph);
                    p.SetDuration(entry.clips[i].duration);
                    p.Pause();
                    graph.Connect(p, 0, entry.mixer, i);
                    entry.mixer.SetInputWeight(i, 0f);
                    entry.clipPlayables[i] = p;
                }
                graph.Connect(entry.mixer, 0, root, root.GetInputCount());
                root.SetInputWeight(root.GetInputCount() - 1, 1f);
                graph.AddOutput(entry.mixer, Binding(director, track));
                timeline.tracks.Add(entry);
            }
            root.SetDuration(duration);
            return root;
        }

        // The director's binding for the track; a GameObject stands for its component of the track's binding type.
        static Object Binding(PlayableDirector director, TrackAsset track)
        {
            Object b = director == null ? null : director.GetGenericBinding(track);
            var go = b as GameObject;
            var attr = (TrackBindingTypeAttribute)Attribute.GetCustomAttribute(track.GetType(), typeof(TrackBindingTypeAttribute));
            if (go != null && attr != null && typeof(Component).IsAssignableFrom(attr.type)) return go.GetComponent(attr.type);
            return b;
        }
    }

    // The timeline's root behaviour: before the mixers run, it sets each clip's weight and local time and plays or pauses it.
    internal sealed class TimelinePlayable : PlayableBehaviour
    {
        internal sealed class TrackRun
        {
            public TimelineClip[] clips;
            public Playable mixer;
            public Playable[] clipPlayables;
        }
        public readonly List<TrackRun> tracks = new List<TrackRun>();

        public override void PrepareFrame(Playable playable, FrameData info)
        {
            double t = playable.GetTime();
            foreach (var run in tracks)
                for (int i = 0; i < run.clips.Length; i++)
                {
                    var clip = run.clips[i];
                    var p = run.clipPlayables[i];
                    // No extrapolation is applied here: outside [start, end) a clip pauses at
                    // weight 0 whatever its caps, while Unity can hold, loop or ping-pong a clip
                    // that supports extrapolation according to its pre- and post-extrapolation
                    // modes.
                    bool inside = t >= clip.start && t < clip.end;
                    run.mixer.SetInputWeight(i, inside ? clip.Weight(t) : 0f);
                    if (inside)
                    {
                        p.SetTime(t - clip.start);
                        p.Play();
                    }
                    else p.Pause();
                }
        }
    }

    internal static class TimelineData
    {
        internal static T Build<T>(string typeName, List<ClipField> fields) where T : class
        {
            Type type = FindType(typeName);
            if (type == null || !typeof(T).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("Timeline: no " + typeof(T).Name + " class named '" + typeName + "'");
            object obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type);
            if (fields != null)
                foreach (var f in fields)
                    if (f != null && !string.IsNullOrEmpty(f.name)) obj = SetPath(obj, f.name.Split('.'), 0, f);
            return (T)obj;
        }

        static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name, false);
                if (t != null) return t;
                try { foreach (var c in asm.GetTypes()) if (c.Name == name) return c; }
                catch (ReflectionTypeLoadException) { }
            }
            return null;
        }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Sets target.path[i..] = value and returns target (boxed structs are written back by the caller).
        static object SetPath(object target, string[] path, int i, ClipField f)
        {
            Type type = target.GetType();
            FieldInfo field = null;
            for (Type t = type; t != null && field == null; t = t.BaseType) field = t.GetField(path[i], Flags | BindingFlags.DeclaredOnly);
            PropertyInfo prop = field == null ? type.GetProperty(path[i], Flags) : null;
            if (field == null && (prop == null || !prop.CanWrite))
                throw new ArgumentException("Timeline: " + type.Name + " has no field '" + path[i] + "'");
            Type memberType = field != null ? field.FieldType : prop.PropertyType;
            object value;
            if (i == path.Length - 1) value = Convert(f, memberType);
            else
            {
                object child = field != null ? field.GetValue(target) : prop.GetValue(target);
                if (child == null) child = Activator.CreateInstance(memberType);
                value = SetPath(child, path, i + 1, f);
            }
            if (field != null) field.SetValue(target, value); else prop.SetValue(target, value);
            return target;
        }

        static object Convert(ClipField f, Type t)
        {
            if (f.reference is GameObject go && typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t);
            if (f.reference != null || typeof(Object).IsAssignableFrom(t)) return f.reference;
            string s = f.value ?? "";
            var inv = CultureInfo.InvariantCulture;
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(Color) || t == typeof(Vector2) || t == typeof(Vector3))
            {
                var p = Array.ConvertAll(s.Split(','), x => float.Parse(x.Trim(), inv));
                float Get(int k, float d) => k < p.Length ? p[k] : d;
                if (t == typeof(Color)) return new Color(Get(0, 0f), Get(1, 0f), Get(2, 0f), Get(3, 1f));
                if (t == typeof(Vector2)) return new Vector2(Get(0, 0f), Get(1, 0f));
                return new Vector3(Get(0, 0f), Get(1, 0f), Get(2, 0f));
            }
            return System.Convert.ChangeType(s, t, inv);
        }
    }
}
