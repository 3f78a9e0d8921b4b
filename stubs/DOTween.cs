// Small working replacement for DOTween (DG.Tweening), written from the game's calls: tweens of a
// float, a position, a scale, an anchored position and a size, with the eases, endless yoyo loops
// and unscaled time that the scripts use. A MonoBehaviour of its own advances them once a frame.
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        InQuad,
        InSine
    }

    public enum LoopType
    {
        Yoyo
    }

    public class Tween
    {
        internal object target;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 endValue;
        internal float duration;
        Vector3 startValue;
        float elapsed;
        bool started, endless, unscaled;
        Ease ease = Ease.OutQuad;

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// loops -1 with Yoyo goes back and forth for ever.
        /// </summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            endless = loops == -1;
            return this;
        }

        /// <summary>
        /// true runs on unscaled time, so the tween goes on while timeScale is 0.
        /// </summary>
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        /// <summary>
        /// Returns false once the tween is over or its target destroyed.
        /// </summary>
        internal bool Advance()
        {
            if (target is UnityEngine.Object targetObject && !targetObject)
            {
                return false;
            }
            if (!started)
            {
                startValue = getter();
                started = true;
            }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = duration > 0 ? elapsed / duration : 1;
            if (endless)
            {
                t %= 2;
                t = t > 1 ? 2 - t : t;
            }
            t = Math.Min(t, 1);
            float eased = ease == Ease.InQuad ? t * t : ease == Ease.InSine ? 1 - (float)Math.Cos(t * Math.PI / 2) : 1 - (1 - t) * (1 - t);
            setter(startValue + (endValue - startValue) * eased);
            return endless || t < 1;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(null, () => new Vector3(getter(), 0), v => setter(v.x), new Vector3(endValue, 0), duration);
        }

        public static void Kill(object target)
        {
            tweens.RemoveAll(t => t.target == target);
        }

        /// <summary>
        /// Makes the runner on first use, or again once a reset engine has destroyed it.
        /// </summary>
        internal static Tween Add(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            if (!runner)
            {
                tweens.Clear();
                var runnerObject = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                runner = runnerObject.AddComponent<TweenRunner>();
            }
            var tween = new Tween { target = target, getter = getter, setter = setter, endValue = endValue, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        internal static void Advance()
        {
            foreach (var tween in tweens.ToList())
            {
                if (!tween.Advance())
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Advance();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y), new Vector3(endValue, target.anchoredPosition.y), duration);
        }

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v.y), new Vector3(target.anchoredPosition.x, endValue), duration);
        }

        public static Tween DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Add(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }
    }
}
