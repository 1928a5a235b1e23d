// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (DG.Tweening): chained settings and control of a tween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        // true: the tween runs on unscaled time (ignores Time.timeScale).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active && t != null && t.active && !t.isSequenced && !s.startedUp) s.AddTween(s.duration, t);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && callback != null && !s.startedUp) s.AddCallback(s.duration, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween; with complete it first jumps to the end (values set, OnComplete fired).
        // A tween nested in a sequence is controlled by its sequence and is left alone, as in DOTween.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced) return;
            if (complete && !t.isComplete) t.Goto(t.duration);
            TweenManager.Despawn(t);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isSequenced) t.isPlaying = true;
            return t;
        }
    }
}
