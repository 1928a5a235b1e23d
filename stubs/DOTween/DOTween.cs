// Stand-in for DOTween (DG.Tweening): tweens, sequences and the hidden updater that advances them every frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only some of DOTween's eases exist here. DOTween's own enum also has Unset first and the
    /// InOut kinds, so the same name has a different number here, and an int cast to Ease won't
    /// line up with the library.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, OutCubic, OutQuart, InQuint, OutElastic, OutBounce }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return TweenManager.Register(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.NewTweener(null, getter, setter, endValue, duration, (s, e, t) => s + (e - s) * t);
        }

        // Kills every running tween (not nested in a sequence) whose target is targetOrId; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in TweenManager.Snapshot())
            {
                // DOTween.Kill also kills tweens whose id equals targetOrId. Stub tweens have no
                // id field, so only the target is compared.
                if (!t.active || t.isSequenced || t.target == null || !t.target.Equals(targetOrId)) continue;
                t.Kill(complete);
                count++;
            }
            return count;
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease;
        internal bool isIndependentUpdate;
        internal bool active = true;
        internal bool isSequenced;
        internal bool isPlaying = true;
        internal bool startedUp;
        internal bool isComplete;
        internal TweenCallback onComplete;

        // A target that is a destroyed engine object means the tween must die quietly.
        internal bool TargetMissing
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        internal abstract bool Startup();
        internal abstract bool Apply(float easedFraction);

        // Moves the tween to position (seconds) and applies it; returns false when its target is gone.
        internal bool Goto(float position)
        {
            // Position is clamped to a single run. Tween holds no loop count or loop type, so
            // unlike DOTween a tween here never loops or yoyos.
            elapsed = Math.Max(0f, Math.Min(position, duration));
            if (!startedUp)
            {
                if (TargetMissing || !Startup()) return false;
                startedUp = true;
            }
            float fraction = duration > 0f ? elapsed / duration : 1f;
            if (!Apply(EaseManager.Evaluate(ease, fraction))) return false;
            if (fraction >= 1f && !isComplete && active)
            {
                isComplete = true;
                TweenManager.Fire(onComplete);
            }
            return true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
            ease = Ease.OutQuad;
        }
    }

    // One value tweened from the getter's value at startup to endValue through interpolate(start, end, easedFraction).
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> interpolate;
        T startValue;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(0f, duration);
            this.interpolate = interpolate;
        }

        internal override bool Startup()
        {
            startValue = getter();
            return true;
        }

        internal override bool Apply(float easedFraction)
        {
            if (TargetMissing) return false;
            setter(interpolate(startValue, endValue, easedFraction));
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float at;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool done;
        }

        readonly List<Item> items = new List<Item>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void AddTween(float at, Tween t)
        {
            TweenManager.Unregister(t);
            t.isSequenced = true;
            items.Add(new Item { at = at, tween = t });
            duration = Math.Max(duration, at + t.duration);
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            items.Add(new Item { at = at, callback = callback });
        }

        internal override bool Startup()
        {
            return true;
        }

        // Children start (capture their start values) when the sequence position reaches them, in order.
        internal override bool Apply(float easedFraction)
        {
            float p = easedFraction * duration;
            foreach (Item item in items)
            {
                if (item.done || p < item.at || !active) continue;
                if (item.callback != null)
                {
                    item.done = true;
                    TweenManager.Fire(item.callback);
                    continue;
                }
                if (!item.tween.active) { item.done = true; continue; }
                if (!item.tween.Goto(p - item.at)) return false;
                if (item.tween.isComplete) item.done = true;
            }
            return true;
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;

        internal static T Register<T>(T t) where T : Tween
        {
            if (updater == null)
            {
                foreach (Tween old in tweens) old.active = false;
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static Tweener NewTweener<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate)
        {
            return Register(new TweenerCore<T>(target, getter, setter, endValue, duration, interpolate));
        }

        internal static void Unregister(Tween t)
        {
            tweens.Remove(t);
        }

        internal static List<Tween> Snapshot()
        {
            return new List<Tween>(tweens);
        }

        internal static void Despawn(Tween t)
        {
            t.active = false;
            tweens.Remove(t);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in Snapshot())
            {
                if (!t.active || t.isSequenced || !t.isPlaying) continue;
                float dt = t.isIndependentUpdate ? unscaledDeltaTime : deltaTime;
                if (!t.Goto(t.elapsed + dt) || t.isComplete) Despawn(t);
            }
        }

        // The updater dies only when the engine world is torn down: forget everything.
        internal static void UpdaterDestroyed(DOTweenComponent component)
        {
            if (!ReferenceEquals(updater, component)) return;
            updater = null;
            foreach (Tween t in tweens) t.active = false;
            tweens.Clear();
        }

        // As DOTween's safe mode: an exception inside a callback is logged, not thrown into the updater.
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was taken care of > " + e);
            }
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Only DOTween's normal update is imitated here. DOTween's component also advances late
        /// and fixed update tweens in LateUpdate and FixedUpdate.
        /// </summary>
        void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        void OnDestroy()
        {
            TweenManager.UpdaterDestroyed(this);
        }
    }

    internal static class EaseManager
    {
        internal static float Evaluate(Ease ease, float t)
        {
            const float HalfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InQuad: return t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.OutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutElastic: return OutElastic(t);
                case Ease.OutBounce: return OutBounce(t);
                default: return t * (2f - t); // OutQuad, DOTween's default ease
            }
        }

        // DOTween's OutElastic with its default amplitude (1.70158) and period (0.3 of the duration).
        static float OutElastic(float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            const double Amplitude = 1.70158, Period = 0.3, TwoPi = Math.PI * 2;
            double s = Period / TwoPi * Math.Asin(1 / Amplitude);
            return (float)(Amplitude * Math.Pow(2, -10 * t) * Math.Sin((t - s) * TwoPi / Period) + 1);
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
