// Stand-in for Unity's Animator and its info types (UnityEngine.AnimationModule): animates nothing; keeps parameters, triggers and the
// current state (the last state played or triggered; states listed in oneShotStates fall back to defaultState after clipLength seconds).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Prefab data: the controller's parameter names, its entry state, the clip length, and states that return to the entry state.
        public List<string> parameterNames = new List<string>();
        public string defaultState = "idle";
        public float clipLength = 1f;
        public List<string> oneShotStates = new List<string>();
        public float speed = 1f;

        // Runtime state, fresh for each instance (an Instantiate copy starts from the controller's defaults, as in Unity).
        public sealed class State
        {
            public readonly List<string> triggerHistory = new List<string>();
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public string name;
            public float enterTime;
        }
        State m_Runtime;
        int m_RuntimeFor;
        public State runtime
        {
            get
            {
                if (m_Runtime == null || m_RuntimeFor != GetInstanceID()) { m_Runtime = new State(); m_RuntimeFor = GetInstanceID(); }
                return m_Runtime;
            }
        }
        public List<string> triggerHistory { get { return runtime.triggerHistory; } }

        public static int StringToHash(string name)
        {
            // FNV-1a: a stable hash of the name.
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public AnimatorControllerParameter[] parameters
        {
            get { return parameterNames.ConvertAll(n => new AnimatorControllerParameter { name = n }).ToArray(); }
        }

        public string currentState
        {
            get
            {
                var r = runtime;
                if (r.name == null) return defaultState;
                if (oneShotStates.Contains(r.name) && Time.time - r.enterTime >= clipLength / (speed == 0f ? 1f : speed)) r.name = defaultState;
                return r.name;
            }
        }
        void EnterState(string state) { runtime.name = state; runtime.enterTime = Time.time; }

        public void SetTrigger(string name) { runtime.triggerHistory.Add(name); EnterState(name); }
        public void SetBool(string name, bool value) { runtime.bools[name] = value; }
        public bool GetBool(string name) { bool v; return runtime.bools.TryGetValue(name, out v) && v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string s = currentState;
            return new AnimatorStateInfo(StringToHash(s), clipLength, (Time.time - runtime.enterTime) / (clipLength > 0f ? clipLength : 1f));
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = new AnimationClip { length = clipLength };
            clip.name = currentState;
            return new[] { new AnimatorClipInfo(clip, 1f) };
        }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; }
        public float length { get; }
        public float normalizedTime { get; }
        public AnimatorStateInfo(int shortNameHash, float length, float normalizedTime)
        {
            this.shortNameHash = shortNameHash; this.length = length; this.normalizedTime = normalizedTime;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; }
        public float weight { get; }
        public AnimatorClipInfo(AnimationClip clip, float weight) { this.clip = clip; this.weight = weight; }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }
}
