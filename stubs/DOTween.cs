// Stand-in for DOTween (DG.Tweening): the DO… shortcuts the game uses, DOTween.To for long values,
// and Tweener with OnUpdate, OnComplete, Kill and DOKill. Tweens advance each frame by
// Time.deltaTime with DOTween's default ease, OutQuad; a hidden MonoBehaviour made on first use
// drives them, and a tween whose target was destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool active = true;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal Func<Action<float>> begin;
        private Action<float> apply;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            active = false;
            if (complete) Finish();
        }

        void Finish()
        {
            (apply ?? begin())(1f);
            onComplete?.Invoke();
        }

        internal void Tick(float deltaTime)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                active = false;
                return;
            }
            if (apply == null) apply = begin();
            elapsed += deltaTime;
            float t = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
            apply(1f - (1f - t) * (1f - t));
            onUpdate?.Invoke();
            if (t < 1f) return;
            active = false;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        internal static void Reset()
        {
            tweens.Clear();
            driver = null;
        }

        internal static Tweener Add(object target, float duration, Func<Action<float>> begin)
        {
            if (driver == null) driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            var tween = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active) continue;
                try
                {
                    tween.Tick(deltaTime);
                }
                catch (Exception e)
                {
                    tween.active = false;
                    Engine.ReportException(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Kill(object target, bool complete)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.target == target) tween.Kill(complete);
            }
        }

        /// <summary>
        /// This stub uses the setter delegate's Target as the tween's target, so the tween stops
        /// when that object is destroyed and DOKill on that object kills it. Real DOTween.To sets
        /// no target unless SetTarget is called.
        /// </summary>
        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration) =>
            Add(setter.Target, duration, () =>
            {
                long start = getter();
                return e => setter(start + (long)Math.Round((endValue - start) * (double)e));
            });
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T OnUpdate<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onUpdate = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => a + (b - a) * e;

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                var start = target.localScale;
                return e => target.localScale = Lerp(start, endValue, e);
            });

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                var start = target.localPosition;
                return e => target.localPosition = Lerp(start, endValue, e);
            });

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                Vector2 start = target.anchoredPosition;
                return e => target.anchoredPosition = start + (endValue - start) * e;
            });

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                float start = target.anchoredPosition.x;
                return e => target.anchoredPosition = new Vector2(start + (endValue - start) * e, target.anchoredPosition.y);
            });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                float start = target.anchoredPosition.y;
                return e => target.anchoredPosition = new Vector2(target.anchoredPosition.x, start + (endValue - start) * e);
            });

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                float start = target.color.a;
                return e => target.color = new Color(target.color.r, target.color.g, target.color.b, start + (endValue - start) * e);
            });

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                float start = target.volume;
                return e => target.volume = start + (endValue - start) * e;
            });

        /// <summary>
        /// This stub always returns 0, whereas real DOTween's DOKill returns the number of tweens
        /// it killed.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target, complete);
            return 0;
        }
    }
}
