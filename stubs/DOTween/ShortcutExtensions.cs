// Stand-in for DOTween's shortcut extensions (DG.Tweening): Transform (core), Rigidbody2D/SpriteRenderer (module 43) and UI (module 46) tweens.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.NewTweener(target, () => target.position, x => target.position = x, endValue, duration, (s, e, t) => Tw.Lerp(s, e, t, snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.NewTweener(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, (s, e, t) => Tw.Lerp(s, e, t, snapping));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.NewTweener(target, () => target.localScale, x => target.localScale = x, endValue, duration, (s, e, t) => Tw.Lerp(s, e, t, false));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // The position goes in a straight line from start to end while numJumps parabolic hops of height jumpPower are added on y.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Tweener hop = TweenManager.NewTweener(target, () => target.position, x => target.position = x, endValue, duration,
                (s, e, t) => Tw.Lerp(Tw.Add(Tw.Lerp(s, e, t, false), new Vector3(0f, Tw.Hop(t, jumpPower, numJumps), 0f)), e, 0f, snapping));
            return Tw.JumpSequence(target, hop);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Tw.Shake(target, () => target.localPosition, x => target.localPosition = x, duration, new Vector3(strength, strength, strength), vibrato, randomness, true, false, fadeOut, snapping);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Tw.Shake(target, () => target.localPosition, x => target.localPosition = x, duration, strength, vibrato, randomness, false, true, fadeOut, snapping);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Tw.Shake(target, () => target.localRotation.eulerAngles, x => target.localRotation = Quaternion.Euler(x), duration, new Vector3(strength, strength, strength), vibrato, randomness, false, false, fadeOut, false);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Tw.Shake(target, () => target.localRotation.eulerAngles, x => target.localRotation = Quaternion.Euler(x), duration, strength, vibrato, randomness, false, true, fadeOut, false);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Tw.Shake(target, () => target.localScale, x => target.localScale = x, duration, strength, vibrato, randomness, false, true, fadeOut, false);
        }
    }

    public static class ShortcutExtensions43
    {
        // Rigidbody2D tweens move the body through MovePosition, as DOTween's physics module does.
        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenManager.NewTweener(target, () => target.position, x => target.MovePosition(x), endValue, duration, (s, e, t) => Tw.Lerp(s, e, t, snapping));
        }

        public static Sequence DOJump(this Rigidbody2D target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Tweener hop = TweenManager.NewTweener(target, () => target.position, x => target.MovePosition(x), endValue, duration,
                (s, e, t) => { Vector2 p = Tw.Lerp(s, e, t, false); return Tw.Lerp(new Vector2(p.x, p.y + Tw.Hop(t, jumpPower, numJumps)), e, 0f, snapping); });
            return Tw.JumpSequence(target, hop);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return TweenManager.NewTweener(target, () => target.color, x => target.color = x, endValue, duration, Tw.Lerp);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenManager.NewTweener(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, (s, e, t) => Tw.Lerp(s, e, t, snapping));
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Tw.Shake(target, () => (Vector3)target.anchoredPosition, x => target.anchoredPosition = new Vector2(x.x, x.y), duration, new Vector3(strength, strength, 0f), vibrato, randomness, true, false, fadeOut, snapping);
        }

        // Only the alpha is tweened; the colour's rgb is read back at every step.
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenManager.NewTweener(target, () => target.color.a, a => { Color c = target.color; target.color = new Color(c.r, c.g, c.b, a); }, endValue, duration, (s, e, t) => s + (e - s) * t);
        }

        // Types endValue over the start text: the first round(t * length) characters are the new ones.
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return TweenManager.NewTweener(target, () => target.text ?? string.Empty, x => target.text = x, endValue ?? string.Empty, duration, (s, e, t) =>
            {
                // Every character is counted here, markup included, so a rich-text tag can show
                // half-typed. DOTween's DOText, with its default richTextEnabled, treats each tag
                // as a whole.
                int n = Math.Max(0, Math.Min(e.Length, (int)Math.Round(t * e.Length)));
                return e.Substring(0, n) + (s.Length > n ? s.Substring(n) : string.Empty);
            });
        }
    }

    // Shared helpers of the shortcuts: interpolation, jump hops, shake offsets.
    internal static class Tw
    {
        static float Snap(float v, bool snapping)
        {
            return snapping ? (float)Math.Round(v) : v;
        }

        internal static Vector3 Lerp(Vector3 s, Vector3 e, float t, bool snapping)
        {
            return new Vector3(Snap(s.x + (e.x - s.x) * t, snapping), Snap(s.y + (e.y - s.y) * t, snapping), Snap(s.z + (e.z - s.z) * t, snapping));
        }

        internal static Vector2 Lerp(Vector2 s, Vector2 e, float t, bool snapping)
        {
            return new Vector2(Snap(s.x + (e.x - s.x) * t, snapping), Snap(s.y + (e.y - s.y) * t, snapping));
        }

        internal static Color Lerp(Color s, Color e, float t)
        {
            return new Color(s.r + (e.r - s.r) * t, s.g + (e.g - s.g) * t, s.b + (e.b - s.b) * t, s.a + (e.a - s.a) * t);
        }

        internal static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        // Height above the straight line at fraction t: numJumps parabolas of height jumpPower, zero at start and end.
        internal static float Hop(float t, float jumpPower, int numJumps)
        {
            if (t <= 0f || t >= 1f) return 0f;
            int n = Math.Max(1, numJumps);
            float u = t * n;
            float f = u - (float)Math.Floor(u);
            return jumpPower * 4f * f * (1f - f);
        }

        // DOJump is a sequence (eased with DOTween's default ease) holding one linear hop tween.
        internal static Sequence JumpSequence(object target, Tweener hop)
        {
            hop.ease = Ease.Linear;
            Sequence seq = DOTween.Sequence();
            seq.target = target;
            seq.ease = Ease.OutQuad;
            seq.AddTween(0f, hop);
            return seq;
        }

        // The value visits vibrato * duration random offsets (at least 2) from the start value, shrinking when fadeOut,
        // each direction turned about 180 degrees (+- randomness) from the previous one; the last offset is zero.
        internal static Tweener Shake(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength,
            int vibrato, float randomness, bool ignoreZ, bool vectorBased, bool fadeOut, bool snapping)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var offsets = new Vector3[n];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < n - 1; i++)
            {
                float decay = fadeOut ? (n - i) / (float)n : 1f;
                angle = angle - 180f + UnityEngine.Random.Range(-randomness, randomness);
                double rad = angle * Math.PI / 180.0;
                float x = (float)Math.Cos(rad), y = (float)Math.Sin(rad);
                if (ignoreZ)
                    offsets[i] = new Vector3(x * strength.x * decay, y * strength.y * decay, 0f);
                else
                {
                    float z = UnityEngine.Random.Range(-1f, 1f);
                    float len = (float)Math.Sqrt(x * x + y * y + z * z);
                    float k = vectorBased ? decay : decay / len;
                    offsets[i] = new Vector3(x * strength.x * k, y * strength.y * k, z * strength.z * k);
                }
            }
            offsets[n - 1] = new Vector3(0f, 0f, 0f);
            Tweener tw = TweenManager.NewTweener(target, getter, setter, new Vector3(0f, 0f, 0f), duration, (s, e, t) =>
            {
                float u = Math.Max(0f, Math.Min(1f, t)) * n;
                int k = Math.Min(n - 1, (int)u);
                Vector3 from = k == 0 ? new Vector3(0f, 0f, 0f) : offsets[k - 1];
                return Lerp(s, Add(s, Lerp(from, offsets[k], u - k, false)), 1f, snapping);
            });
            tw.ease = Ease.Linear;
            return tw;
        }
    }
}
