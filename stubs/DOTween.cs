// Stand-in for the DOTween tweening plug-in (DG.Tweening): each DO... call moves its property from its
// current value to the end value over the duration, stepped by the engine stand-in each frame; punches
// and shakes end where they began; Sequence places tweens in time; eases are accepted, all run linear.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutFlash }

    public enum ScrambleMode { None }

    public static class DOTween
    {
        /// <summary>New tweens and sequences run on unscaled (real) time when set.</summary>
        public static bool defaultTimeScaleIndependent;

        static readonly List<Tween> live = new List<Tween>();

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>Tweens and sequences that are running (not nested, not finished).</summary>
        public static int TotalPlayingTweens()
        {
            return live.FindAll(t => !t.done && !t.nested).Count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tween.independent = defaultTimeScaleIndependent;
            live.Add(tween);
            return tween;
        }

        /// <summary>Called by the engine stand-in once a frame, after OnGUI.</summary>
        internal static void Step(float scaledDt, float unscaledDt)
        {
            foreach (var t in live.ToArray())
            {
                if (t.done || t.nested)
                    continue;
                t.elapsed += t.independent ? unscaledDt : scaledDt;
                t.Goto(t.elapsed);
                if (!t.done && t.elapsed >= t.duration)
                    t.Finish();
            }
            live.RemoveAll(t => t.done || t.nested);
        }

        internal static void ResetStatics()
        {
            live.Clear();
            defaultTimeScaleIndependent = false;
        }
    }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal bool independent, done, nested;
        /// <summary>
        /// Tweens start with Linear here, while DOTween's default ease is OutQuad.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;

        /// <summary>Sets the tween's state at the given time from its start.</summary>
        internal abstract void Goto(float time);

        internal void Finish()
        {
            done = true;
            onComplete?.Invoke();
        }
    }

    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Action startup;
        readonly Action<float> apply;
        bool started;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Goto(float time)
        {
            // A tween whose target is destroyed stops without completing.
            if (target == null)
            {
                done = true;
                return;
            }
            if (!started)
            {
                started = true;
                startup();
            }
            apply(duration <= 0 ? 1f : Mathf.Clamp01(time / duration));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.nested = true;
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            // Later items at the same time run after earlier ones.
            items.Sort((a, b) => a.Key.CompareTo(b.Key));
            duration = Mathf.Max(duration, atPosition + t.duration);
            return this;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        internal override void Goto(float time)
        {
            foreach (var item in items)
            {
                var t = item.Value;
                if (t.done || time < item.Key)
                    continue;
                t.Goto(time - item.Key);
                if (!t.done && time - item.Key >= t.duration)
                    t.Finish();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Accepted; every tween runs linear.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Tweens play as soon as they are made.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<T>(UnityEngine.Object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            T from = default(T);
            return DOTween.Add(new Tweener(target, duration, () => from = get(), p => set(lerp(from, end, p))));
        }

        /// <summary>Adds offset(progress) to the start value; back at the start value at the end.</summary>
        static Tweener Around(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<float, Vector3> offset)
        {
            Vector3 from = default(Vector3);
            return DOTween.Add(new Tweener(target, duration, () => from = get(), p => set(p >= 1f ? from : from + offset(p))));
        }

        static Tweener Float(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return To(target, duration, get, set, end, Mathf.Lerp);
        }

        static Tweener Vector(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return To(target, duration, get, set, end, Vector3.Lerp);
        }

        static Tweener Tint(UnityEngine.Object target, float duration, Func<Color> get, Action<Color> set, Color end)
        {
            return To(target, duration, get, set, end, Color.Lerp);
        }

        static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        // A decaying swing that is zero at the start and at the end.
        static float Punch(float p, int vibrato)
        {
            return Mathf.Sin(p * Mathf.PI * Mathf.Max(1, vibrato)) * (1f - p);
        }

        // A repeatable jitter in -1..1 on each axis (no use of the game's Random).
        static Vector3 Jitter(float p, int vibrato, bool fadeOut)
        {
            float a = p * Mathf.PI * 2f * Mathf.Max(1, vibrato);
            float k = fadeOut ? 1f - p : 1f;
            return new Vector3(Mathf.Sin(a * 1.3f) * k, Mathf.Cos(a * 1.7f) * k, Mathf.Sin(a * 0.7f) * k);
        }

        // Transform

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored in this stub, both here and in every other shortcut
            // that takes it; DOTween rounds the tweened values to whole numbers when it is true.
            return Vector(t, duration, () => t.position, v => t.position = v, endValue);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Float(t, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue);
        }

        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Float(t, duration, () => t.position.z, z => t.position = new Vector3(t.position.x, t.position.y, z), endValue);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return DOScale(t, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.localScale.x, x => t.localScale = new Vector3(x, t.localScale.y, t.localScale.z), endValue);
        }

        /// <summary>
        /// Elasticity is ignored in this stub, so the swing always follows Punch; in DOTween it
        /// sets how far the punch bounces back past the start.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return Around(t, duration, () => t.localPosition, v => t.localPosition = v, p => punch * Punch(p, vibrato));
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Around(t, duration, () => t.localScale, v => t.localScale = v, p => punch * Punch(p, vibrato));
        }

        /// <summary>
        /// Randomness is ignored here, so the same arguments always give the same path from Jitter;
        /// DOTween shakes in random directions.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Around(t, duration, () => t.localPosition, v => t.localPosition = v, p => Vector3.Scale(strength, Jitter(p, vibrato, fadeOut)));
        }

        /// <summary>
        /// Randomness is ignored here too, unlike in DOTween, where each shake is random.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Around(t, duration, () => t.localScale, v => t.localScale = v, p => Jitter(p, vibrato, fadeOut) * strength);
        }

        /// <summary>Circles outwards around the start in the plane across the axis, speed units a second.</summary>
        public static Tweener DOSpiral(this Transform t, float duration, Vector3? axis = null, float speed = 1, float frequency = 10)
        {
            Vector3 n = (axis ?? Vector3.forward).normalized;
            Vector3 u = Vector3.Cross(n, Mathf.Abs(n.y) > 0.9f ? Vector3.right : Vector3.up).normalized;
            Vector3 w = Vector3.Cross(n, u);
            Vector3 from = default(Vector3);
            return DOTween.Add(new Tweener(t, duration, () => from = t.localPosition, p =>
            {
                float a = p * duration * frequency, r = p * duration * speed;
                t.localPosition = from + (u * Mathf.Cos(a) + w * Mathf.Sin(a)) * r;
            }));
        }

        // RectTransform

        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector2 from = default(Vector2);
            return DOTween.Add(new Tweener(t, duration, () => from = t.anchoredPosition, p =>
            {
                Vector3 j = p >= 1f ? Vector3.zero : Jitter(p, vibrato, fadeOut) * strength;
                t.anchoredPosition = new Vector2(from.x + j.x, from.y + j.y);
            }));
        }

        // Colour, fade, fill and text

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
        {
            return Tint(r, duration, () => r.color, c => r.color = c, endValue);
        }

        public static Tweener DOColor(this Image i, Color endValue, float duration)
        {
            return Tint(i, duration, () => i.color, c => i.color = c, endValue);
        }

        public static Tweener DOColor(this TMP_Text text, Color endValue, float duration)
        {
            return Tint(text, duration, () => text.color, c => text.color = c, endValue);
        }

        public static Tweener DOFade(this TMP_Text text, float endValue, float duration)
        {
            return Float(text, duration, () => text.color.a, a => text.color = WithAlpha(text.color, a), endValue);
        }

        public static Tweener DOFade(this AudioSource source, float endValue, float duration)
        {
            return Float(source, duration, () => source.volume, v => source.volume = v, endValue);
        }

        public static Tweener DOFillAmount(this Image i, float endValue, float duration)
        {
            return Float(i, duration, () => i.fillAmount, v => i.fillAmount = v, Mathf.Clamp01(endValue));
        }

        public static Tweener DOFontSize(this TMP_Text text, float endValue, float duration)
        {
            return Float(text, duration, () => text.fontSize, v => text.fontSize = v, endValue);
        }

        /// <summary>Writes the end text in letter by letter over what the text held.</summary>
        public static Tweener DOText(this TMP_Text text, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // The richTextEnabled and scramble arguments are ignored here, so rich text tags are
            // written in letter by letter like any other text; DOTween, with richTextEnabled set,
            // handles those tags as tags.
            string from = null;
            endValue = endValue ?? string.Empty;
            return DOTween.Add(new Tweener(text, duration, () => from = text.text ?? string.Empty, p =>
            {
                int n = Mathf.RoundToInt(endValue.Length * p);
                text.text = p >= 1f ? endValue : endValue.Substring(0, n) + (from.Length > n ? from.Substring(n) : string.Empty);
            }));
        }
    }
}
