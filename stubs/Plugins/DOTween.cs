// Stand-in for Demigiant's DOTween: tweens that advance with the engine's frames (Time.deltaTime), eased, with update callbacks.
using System;
using UnityEngine;
using UnityEngine.UI;
using StandIns;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum DOTweenAnimationType { Scale, Fade }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutBack }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate;
        internal Action start;
        internal Action<float> apply;
        internal bool started, killed;

        /// <summary>Reads the start value on its first step, then applies the eased position each frame until the duration has passed.</summary>
        internal bool Step(float dt)
        {
            if (killed) return true;
            if (!started) { started = true; start(); }
            elapsed += dt;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            apply(Evaluate(ease, t));
            onUpdate?.Invoke();
            return t >= 1f;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.OutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
                default: return t;
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Play(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Play(getter, setter, endValue, duration, (a, b, e) => (int)Math.Round(a + (b - a) * e));

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Play(getter, setter, endValue, duration, Vector3.LerpUnclamped);

        static Tweener Play<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T from = default;
            var tween = new Tweener { duration = duration };
            tween.start = () => from = getter();
            tween.apply = e => setter(lerp(from, endValue, e));
            PluginDriver.Run(() => tween.Step(Time.deltaTime));
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration);
    }

    /// <summary>A tween set up on the object (scale of its Transform, or alpha of its Graphic) and played on request.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public Vector3 endValueV3 = Vector3.one;
        public float endValueFloat;

        Tween tween;
        Vector3 startScale;
        float startAlpha;

        /// <summary>Plays the tween from the current values the first time; later calls leave it running or finished, as the real auto-killed tween does.</summary>
        public void DOPlay()
        {
            if (tween == null) DORestart(true);
        }

        /// <summary>Puts the object back at the start values (or, fromHere, takes the current ones as the start) and plays again.</summary>
        public void DORestart(bool fromHere = false)
        {
            var graphic = GetComponent<Graphic>();
            if (tween == null || fromHere)
            {
                startScale = transform.localScale;
                if (graphic != null) startAlpha = graphic.color.a;
            }
            if (tween != null) tween.killed = true;
            if (animationType == DOTweenAnimationType.Scale)
            {
                transform.localScale = startScale;
                tween = transform.DOScale(endValueV3, duration).SetEase(easeType);
            }
            else
            {
                SetAlpha(graphic, startAlpha);
                tween = DOTween.To(() => graphic.color.a, a => SetAlpha(graphic, a), endValueFloat, duration).SetEase(easeType);
            }
        }

        static void SetAlpha(Graphic graphic, float a)
        {
            Color c = graphic.color;
            c.a = a;
            graphic.color = c;
        }
    }
}
