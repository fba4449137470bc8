// Replacement of DOTween (DG.Tweening): the tweens, eases and shortcuts the game calls; tweens advance on UnityEngine.Player.Tick.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public bool active { get; internal set; } = true;
        internal UnityEngine.Object target;
        internal bool hasTarget, started, isFrom;
        internal float duration, elapsed;
        internal Ease ease = Ease.Unset;

        // Kill(false) stops where it is; Kill(true) jumps to the end and completes.
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !(hasTarget && target == null)) { Finish(); return; }
            active = false;
        }

        internal abstract void Begin();
        internal abstract void Apply(float eased);

        void Finish()
        {
            if (!started) { started = true; Begin(); }
            Apply(1f);
            active = false;
            onComplete?.Invoke();
        }

        internal void Step(float dt)
        {
            if (hasTarget && target == null) { active = false; return; } // target destroyed: killed silently
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            if (elapsed >= duration - 1e-5f) Finish(); // float sums of 1/60 fall just short
            else Apply(Eases.Evaluate(ease, elapsed / duration));
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void MakeFrom();
    }

    // One tweener for every value type: mix(start, end, eased t) gives the value, exact at t = 0 and t = 1.
    sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> mix;
        T start, end;

        internal ValueTweener(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> mix)
        {
            this.target = target; hasTarget = !(target is null);
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.mix = mix;
        }

        internal override void Begin() => start = getter();
        internal override void Apply(float eased) => setter(mix(start, end, eased));

        // The target jumps to the given value now and animates back to its current one.
        internal override void MakeFrom()
        {
            if (started || isFrom) return;
            isFrom = true; started = true;
            start = end; end = getter();
            setter(start);
        }
    }

    static class Mix
    {
        internal static float F(float a, float b, float t) => a * (1 - t) + b * t;
        internal static int I(int a, int b, float t) => (int)Math.Round(F(a, b, t));
        internal static Vector3 V(Vector3 a, Vector3 b, float t) => new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t));
        internal static Color C(Color a, Color b, float t) => new Color(F(a.r, b.r, t), F(a.g, b.g, t), F(a.b, b.b, t), F(a.a, b.a, t));

        // Euler angles along the shortest way per axis.
        internal static Vector3 Euler(Vector3 a, Vector3 b, float t) =>
            new Vector3(a.x + Delta(a.x, b.x) * t, a.y + Delta(a.y, b.y) * t, a.z + Delta(a.z, b.z) * t);
        static float Delta(float a, float b)
        {
            float d = (b - a) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        // Reveals the end text character by character over what remains of the start text.
        internal static string Text(string a, string b, float t)
        {
            a ??= ""; b ??= "";
            if (t >= 1f) return b;
            int n = Math.Clamp((int)(b.Length * t), 0, b.Length);
            return b.Substring(0, n) + (n < a.Length ? a.Substring(n) : "");
        }
    }

    static class Eases
    {
        const float Back = 1.70158f, Period = 0.3f;

        internal static float Evaluate(Ease e, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            if (e == Ease.Linear) return t;
            if (e == Ease.Flash) return t + Flicker(t);
            if (e <= Ease.Unset || e > Ease.InOutFlash) e = Ease.OutQuad; // DOTween's default ease
            int family, kind;
            if (e >= Ease.InFlash) { family = 10; kind = e - Ease.InFlash; }
            else { family = (e - Ease.InSine) / 3; kind = (e - Ease.InSine) % 3; }
            if (kind == 0) return In(family, t);
            if (kind == 1) return 1f - In(family, 1f - t);
            return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
        }

        // The "in" curve of each family; out and in-out are made from it.
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case 1: case 2: case 3: case 4: return MathF.Pow(t, family + 1);
                case 5: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case 6: return 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t));
                case 7:
                    if (t <= 0f || t >= 1f) return t;
                    return -MathF.Pow(2f, 10f * (t - 1f)) * MathF.Sin((t - 1f - Period / 4f) * 2f * MathF.PI / Period);
                case 8: return t * t * ((Back + 1f) * t - Back);
                case 9: return 1f - OutBounce(1f - t);
                default: return t * t + Flicker(t);
            }
        }

        // Parabolic bounces of falling height, landing on 1.
        static float OutBounce(float t)
        {
            const float k = 7.5625f, w = 2.75f;
            if (t < 1f / w) return k * t * t;
            if (t < 2f / w) { t -= 1.5f / w; return k * t * t + 0.75f; }
            if (t < 2.5f / w) { t -= 2.25f / w; return k * t * t + 0.9375f; }
            t -= 2.625f / w; return k * t * t + 0.984375f;
        }

        // Two flickers back and forth around the curve, zero at both ends.
        static float Flicker(float t) => 0.8f * MathF.Sin(4f * MathF.PI * t) * t * (1f - t);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Player.Tick += Update;
            Player.Resetting += () => { foreach (var t in tweens) t.active = false; tweens.Clear(); };
        }

        /// <summary>
        /// DOTween's own To also has overloads for vectors, quaternions, strings and more; here
        /// only float, int and Color exist.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(new ValueTweener<float>(null, getter, setter, endValue, duration, Mix.F));
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Add(new ValueTweener<int>(null, getter, setter, endValue, duration, Mix.I));
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Add(new ValueTweener<Color>(null, getter, setter, endValue, duration, Mix.C));

        internal static Tweener Add(Tweener t) { tweens.Add(t); return t; }

        // Tweens made during this step (e.g. in onComplete) first move on the next frame.
        static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                try { t.Step(dt); }
                catch (Exception e) { t.active = false; Debug.Log("DOTween: tween stopped by an exception: " + e); }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T From<T>(this T t) where T : Tweener { t.MakeFrom(); return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make<T>(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> mix) =>
            DOTween.Add(new ValueTweener<T>(target, getter, setter, end, duration, mix));

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.position, v => target.position = v, endValue, duration, Mix.V);

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration) =>
            Make(target, () => target.position.z, z => { var p = target.position; p.z = z; target.position = p; }, endValue, duration, Mix.F);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Mix.V);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Mix.Euler);

        // Swings about vibrato times a second around the start scale, first toward start + punch, with
        // falling amplitude (elasticity scales the swing below the start) and ends exactly at the start.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            float back = Math.Clamp(elasticity, 0f, 1f), swings = Math.Max(1f, vibrato * duration);
            var tween = Make(target, () => target.localScale, v => target.localScale = v, punch, duration, (s, p, t) =>
            {
                if (t >= 1f) return s;
                float k = MathF.Sin(MathF.PI * swings * t) * (1f - t);
                if (k < 0f) k *= back;
                return new Vector3(s.x + p.x * k, s.y + p.y * k, s.z + p.z * k);
            });
            tween.ease = Ease.Linear; // the falling swing is its own curve
            return tween;
        }

        // numJumps parabolic arcs of height jumpPower on the way from the start to endValue (local position).
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int n = Math.Max(1, numJumps);
            return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, (s, e, t) =>
            {
                var v = Mix.V(s, e, t);
                float f = t * n - MathF.Floor(t * n);
                if (t > 0f && t < 1f) v.y += jumpPower * 4f * f * (1f - f);
                return v;
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Make(target, () => target.color, c => target.color = c, endValue, duration, Mix.C);

        /// <summary>
        /// DOTween's DOText also takes rich-text and scramble options; this one has none and
        /// reveals rich-text tags character by character like any other text.
        /// </summary>
        public static Tweener DOText(this TMP_Text target, string endValue, float duration) =>
            Make(target, () => target.text, s => target.text = s, endValue, duration, Mix.Text);
    }
}
