// Stand-in for Unity's Playables API (UnityEngine.Playables, DirectorModule): a small playable graph of script playables with inputs, weights,
// times and play states; Evaluate runs PrepareFrame and then ProcessFrame (with each output's bound object) like Unity's graph.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    /// <summary>
    /// FrameData has no public members in this stub, so a behaviour cannot read deltaTime, weight
    /// or play state from it, unlike Unity, which exposes them as properties.
    /// </summary>
    public struct FrameData
    {
        internal float m_DeltaTime, m_Weight;
        internal PlayState m_State;
    }

    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() { return MemberwiseClone(); }
    }

    /// <summary>
    /// Unity's table keys references by PropertyName and also has ClearReferenceValue; this one
    /// keys them by plain string and cannot clear an entry.
    /// </summary>
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
        void SetReferenceValue(string id, Object value);
    }

    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && !string.IsNullOrEmpty(exposedName))
            {
                bool valid;
                var v = resolver.GetReferenceValue(exposedName, out valid);
                if (valid) return As(v);
            }
            return As(defaultValue);
        }
        // A GameObject stands for its component of type T.
        static T As(Object o)
        {
            var go = o as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent(typeof(T)) as T;
            return o as T;
        }
    }

    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration { get { return double.PositiveInfinity; } }
    }

    internal sealed class PlayableNode
    {
        public GraphData graph;
        public IPlayableBehaviour behaviour;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();
        public double time, duration = double.PositiveInfinity;
        public PlayState state = PlayState.Playing;
        public bool destroyed;
        public Playable AsPlayable() { return new Playable(this); }
    }

    internal sealed class GraphData
    {
        public IExposedPropertyTable resolver;
        public readonly List<PlayableNode> nodes = new List<PlayableNode>();
        public readonly List<KeyValuePair<PlayableNode, object>> outputs = new List<KeyValuePair<PlayableNode, object>>();
        public bool playing, destroyed;
    }

    public struct PlayableHandle
    {
        internal PlayableNode m_Node;
    }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    public struct PlayableGraph
    {
        internal GraphData m_Data;

        /// <summary>
        /// The name is dropped here, unlike Unity, which keeps it as the graph's editor name.
        /// </summary>
        public static PlayableGraph Create(string name = null) { return new PlayableGraph { m_Data = new GraphData() }; }
        public bool IsValid() { return m_Data != null && !m_Data.destroyed; }
        public IExposedPropertyTable GetResolver() { return m_Data == null ? null : m_Data.resolver; }
        public void SetResolver(IExposedPropertyTable resolver) { m_Data.resolver = resolver; }
        public int GetOutputCount() { return m_Data.outputs.Count; }

        // Stand-in for ScriptPlayableOutput.Create + SetSourcePlayable + SetUserData: `playerData` reaches ProcessFrame of `source` and its inputs.
        public void AddOutput(Playable source, object playerData)
        {
            m_Data.outputs.Add(new KeyValuePair<PlayableNode, object>(source.m_Node, playerData));
        }

        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort)
            where U : struct, IPlayable where V : struct, IPlayable
        {
            var dst = destination.GetHandle().m_Node;
            while (dst.inputs.Count <= destinationInputPort) { dst.inputs.Add(null); dst.weights.Add(0f); }
            dst.inputs[destinationInputPort] = source.GetHandle().m_Node;
            return true;
        }

        public void Play()
        {
            if (!IsValid() || m_Data.playing) return;
            m_Data.playing = true;
            foreach (var n in m_Data.nodes.ToArray()) n.behaviour?.OnGraphStart(n.AsPlayable());
            foreach (var n in m_Data.nodes.ToArray())
                if (n.state == PlayState.Playing) n.behaviour?.OnBehaviourPlay(n.AsPlayable(), new FrameData { m_Weight = 1f, m_State = PlayState.Playing });
        }

        public void Stop()
        {
            if (!IsValid() || !m_Data.playing) return;
            foreach (var n in m_Data.nodes.ToArray())
                if (n.state == PlayState.Playing) n.behaviour?.OnBehaviourPause(n.AsPlayable(), new FrameData { m_State = PlayState.Paused });
            m_Data.playing = false;
            foreach (var n in m_Data.nodes.ToArray()) n.behaviour?.OnGraphStop(n.AsPlayable());
        }

        public void Destroy()
        {
            if (!IsValid()) return;
            Stop();
            foreach (var n in m_Data.nodes.ToArray()) { n.behaviour?.OnPlayableDestroy(n.AsPlayable()); n.destroyed = true; }
            m_Data.destroyed = true;
        }

        // One frame: PrepareFrame from every output's source down its playing inputs, then ProcessFrame the same way with the output's data.
        public void Evaluate(float deltaTime = 0f)
        {
            // No playable's time moves during Evaluate in this stub, unlike Unity, where each
            // playing playable advances by deltaTime; GetTime only changes through SetTime.
            if (!IsValid()) return;
            var roots = new List<PlayableNode>();
            foreach (var o in m_Data.outputs) { var r = Root(o.Key); if (!roots.Contains(r)) roots.Add(r); }
            foreach (var r in roots) Prepare(r, deltaTime, 1f, new HashSet<PlayableNode>());
            foreach (var o in m_Data.outputs) Process(o.Key, deltaTime, 1f, o.Value, new HashSet<PlayableNode>());
        }

        PlayableNode Root(PlayableNode n)
        {
            for (bool found = true; found;)
            {
                found = false;
                foreach (var p in m_Data.nodes)
                    if (p.inputs.Contains(n)) { n = p; found = true; break; }
            }
            return n;
        }

        static void Prepare(PlayableNode n, float dt, float weight, HashSet<PlayableNode> seen)
        {
            if (n == null || n.destroyed || n.state != PlayState.Playing || !seen.Add(n)) return;
            n.behaviour?.PrepareFrame(n.AsPlayable(), new FrameData { m_DeltaTime = dt, m_Weight = weight, m_State = PlayState.Playing });
            for (int i = 0; i < n.inputs.Count; i++) Prepare(n.inputs[i], dt, weight * n.weights[i], seen);
        }

        static void Process(PlayableNode n, float dt, float weight, object playerData, HashSet<PlayableNode> seen)
        {
            if (n == null || n.destroyed || n.state != PlayState.Playing || !seen.Add(n)) return;
            n.behaviour?.ProcessFrame(n.AsPlayable(), new FrameData { m_DeltaTime = dt, m_Weight = weight, m_State = PlayState.Playing }, playerData);
            for (int i = 0; i < n.inputs.Count; i++) Process(n.inputs[i], dt, weight * n.weights[i], playerData, seen);
        }

        internal PlayableNode NewNode(IPlayableBehaviour behaviour, int inputCount)
        {
            var n = new PlayableNode { graph = m_Data, behaviour = behaviour };
            for (int i = 0; i < inputCount; i++) { n.inputs.Add(null); n.weights.Add(0f); }
            m_Data.nodes.Add(n);
            return n;
        }
    }

    public struct Playable : IPlayable
    {
        internal PlayableNode m_Node;
        internal Playable(PlayableNode node) { m_Node = node; }
        public static Playable Null { get { return new Playable(); } }
        public static Playable Create(PlayableGraph graph, int inputCount = 0) { return new Playable(graph.NewNode(null, inputCount)); }
        public PlayableHandle GetHandle() { return new PlayableHandle { m_Node = m_Node }; }
        public bool Equals(Playable other) { return m_Node == other.m_Node; }
    }

    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        internal PlayableNode m_Node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) { return Create(graph, null, inputCount); }
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            // Like Unity, the playable gets its own copy of the template.
            T behaviour = template == null ? new T() : (template is ICloneable c ? (T)c.Clone() : template);
            var p = new ScriptPlayable<T> { m_Node = graph.NewNode(behaviour, inputCount) };
            behaviour.OnPlayableCreate(p);
            return p;
        }
        public T GetBehaviour() { return m_Node == null ? null : m_Node.behaviour as T; }
        public PlayableHandle GetHandle() { return new PlayableHandle { m_Node = m_Node }; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable(playable.m_Node); }
        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.m_Node != null && !(playable.m_Node.behaviour is T))
                throw new InvalidCastException("Incompatible playable cast to ScriptPlayable<" + typeof(T).Name + ">");
            return new ScriptPlayable<T> { m_Node = playable.m_Node };
        }
    }

    public static class PlayableExtensions
    {
        static PlayableNode Node<U>(U playable) where U : struct, IPlayable
        {
            var n = playable.GetHandle().m_Node;
            if (n == null || n.destroyed) throw new InvalidOperationException("The playable is invalid");
            return n;
        }
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable { var n = playable.GetHandle().m_Node; return n != null && !n.destroyed; }
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable { return Node(playable).inputs.Count; }
        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable
        {
            var n = Node(playable);
            while (n.inputs.Count < value) { n.inputs.Add(null); n.weights.Add(0f); }
            while (n.inputs.Count > value) { n.inputs.RemoveAt(n.inputs.Count - 1); n.weights.RemoveAt(n.weights.Count - 1); }
        }
        public static Playable GetInput<U>(this U playable, int inputIndex) where U : struct, IPlayable { return new Playable(Node(playable).inputs[inputIndex]); }
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable { return Node(playable).weights[inputIndex]; }
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable { Node(playable).weights[inputIndex] = weight; }
        public static double GetTime<U>(this U playable) where U : struct, IPlayable { return Node(playable).time; }
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { Node(playable).time = value; }
        public static double GetDuration<U>(this U playable) where U : struct, IPlayable { return Node(playable).duration; }
        public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable { Node(playable).duration = value; }
        public static void Play<U>(this U playable) where U : struct, IPlayable { SetState(Node(playable), PlayState.Playing); }
        public static void Pause<U>(this U playable) where U : struct, IPlayable { SetState(Node(playable), PlayState.Paused); }

        // A state change in a playing graph reaches the behaviour as OnBehaviourPlay / OnBehaviourPause.
        static void SetState(PlayableNode n, PlayState state)
        {
            if (n.state == state) return;
            n.state = state;
            if (n.behaviour == null || !n.graph.playing) return;
            var info = new FrameData { m_Weight = 1f, m_State = state };
            if (state == PlayState.Playing) n.behaviour.OnBehaviourPlay(n.AsPlayable(), info);
            else n.behaviour.OnBehaviourPause(n.AsPlayable(), info);
        }
    }
}
