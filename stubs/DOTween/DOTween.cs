// Working replacement for the tween library the game uses (namespace DG.Tweening): tweens start
// playing when made and are advanced each frame of the engine loop by a hidden runner object.
// Only the calls the game makes are here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Yoyo
    }

    public enum RotateMode
    {
        LocalAxisAdd
    }

    public class Tween
    {
        internal readonly object target;
        private readonly float duration;
        private readonly Action startup;
        private readonly Action<float> apply;
        private float delay, elapsed;
        private bool started;
        private bool endless;
        private Ease ease = Ease.OutQuad;
        private Action onComplete, onUpdate;
        internal bool killed;

        internal Tween(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        public Tween Play()
        {
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public Tween OnUpdate(Action action)
        {
            onUpdate = action;
            return this;
        }

        public Tween SetEase(Ease value)
        {
            ease = value;
            return this;
        }

        /// <summary>The game only loops endlessly back and forth (-1, Yoyo).</summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            // A count of 2 or more still plays the tween just once here, and loopType is never
            // read, whereas DOTween repeats the tween that many times.
            endless = loops < 0;
            return this;
        }

        public Tween SetDelay(float seconds)
        {
            delay = seconds;
            return this;
        }

        private float Evaluate(float t)
        {
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2 - t);
                case Ease.InBack:
                    return t * t * ((back + 1) * t - back);
                case Ease.OutBack:
                    t -= 1;
                    return 1 + t * t * ((back + 1) * t + back);
                default:
                    return t;
            }
        }

        // Start values are read when the tween starts, after its delay, as the library does.
        private void Start()
        {
            if (!started)
            {
                started = true;
                startup();
            }
        }

        internal void Update(float deltaTime)
        {
            elapsed += deltaTime;
            if (killed || elapsed < delay)
                return;
            Start();
            float t = duration <= 0 ? 1 : (elapsed - delay) / duration;
            if (endless)
            {
                int cycle = (int)t;
                apply(Evaluate(cycle % 2 == 0 ? t - cycle : 1 - (t - cycle)));
            }
            else
            {
                apply(Evaluate(Math.Min(t, 1)));
            }
            if (onUpdate != null)
                onUpdate();
            if (t >= 1 && !endless)
                Finish();
        }

        /// <summary>Jumps to the end and calls OnComplete; endless loops have no end.</summary>
        internal void Complete()
        {
            if (killed || endless)
                return;
            Start();
            apply(Evaluate(1));
            Finish();
        }

        private void Finish()
        {
            killed = true;
            if (onComplete != null)
                onComplete();
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenRunner runner;

        private class TweenRunner : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tween tween in tweens.ToArray())
                    tween.Update(Time.deltaTime);
                tweens.RemoveAll(tween => tween.killed);
            }
        }

        internal static Tween Add(Tween tween)
        {
            // A new world (the runner destroyed) starts with no tweens.
            if (runner == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void ForTarget(object target, bool complete)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target == target)
                {
                    if (complete)
                        tween.Complete();
                    else
                        tween.killed = true;
                }
            }
        }

        public static Tween To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            return Shortcuts.Float(null, duration, () => getter(), value => setter((int)Math.Round(value)), endValue);
        }
    }

    public static class Shortcuts
    {
        internal static Tween Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return DOTween.Add(new Tween(target, duration, () =>
            {
                from = get();
                to = end(from);
            }, t => set(from + (to - from) * t)));
        }

        internal static Tween Float(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return Vector(target, duration, () => new Vector3(get(), 0), value => set(value.x), from => new Vector3(end, 0));
        }

        public static Tween DOFade(this SpriteRenderer renderer, float endValue, float duration)
        {
            return Float(renderer, duration, () => renderer.color.a, a => renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, a), endValue);
        }

        public static Tween DOFade(this Image image, float endValue, float duration)
        {
            return Float(image, duration, () => image.color.a, a => image.color = new Color(image.color.r, image.color.g, image.color.b, a), endValue);
        }

        public static Tween DOFillAmount(this Image image, float endValue, float duration)
        {
            return Float(image, duration, () => image.fillAmount, value => image.fillAmount = value, endValue);
        }

        public static Tween DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            return Vector(transform, duration, () => transform.localScale, value => transform.localScale = value, from => endValue);
        }

        /// <summary>Shakes the scale by punch, dying out, and ends where it started.</summary>
        public static Tween DOPunchScale(this Transform transform, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 from = Vector3.zero;
            // The elasticity argument is never read here, unlike DOTween, where it sets how far
            // the punch swings back past the start. Here the shake is a sine with vibrato
            // half-waves that fades linearly to zero, so a vibrato of 10 gives ten half-waves.
            return DOTween.Add(new Tween(transform, duration, () => from = transform.localScale,
                t => transform.localScale = from + punch * (float)(Math.Sin(t * Math.PI * vibrato) * (1 - t))));
        }

        public static Tween DOLocalMove(this Transform transform, Vector3 endValue, float duration)
        {
            return Vector(transform, duration, () => transform.localPosition, value => transform.localPosition = value, from => endValue);
        }

        public static Tween DOLocalMoveX(this Transform transform, float endValue, float duration)
        {
            return Float(transform, duration, () => transform.localPosition.x, x => transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z), endValue);
        }

        public static Tween DOLocalMoveY(this Transform transform, float endValue, float duration)
        {
            return Float(transform, duration, () => transform.localPosition.y, y => transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z), endValue);
        }

        /// <summary>Adds the angles to the current local rotation (RotateMode.LocalAxisAdd).</summary>
        public static Tween DOLocalRotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode)
        {
            return Vector(transform, duration, () => transform.localEulerAngles, value => transform.localEulerAngles = value, from => from + endValue);
        }

        public static Tween DOAnchorPos(this RectTransform transform, Vector2 endValue, float duration)
        {
            return Vector(transform, duration, () => transform.anchoredPosition, value => transform.anchoredPosition = value, from => endValue);
        }

        public static Tween DOAnchorPos3D(this RectTransform transform, Vector3 endValue, float duration)
        {
            return Vector(transform, duration, () => transform.anchoredPosition3D, value => transform.anchoredPosition3D = value, from => endValue);
        }

        /// <summary>Finishes the target's tweens at once, calling their OnComplete.</summary>
        public static void DOComplete(this Component target)
        {
            // This returns nothing, whereas DOTween's DOComplete returns the number of tweens it
            // completed.
            DOTween.ForTarget(target, true);
        }

        /// <summary>Stops the target's tweens where they are.</summary>
        public static void DOKill(this Component target)
        {
            // This returns nothing and has no complete argument, whereas DOTween's DOKill returns
            // the number of tweens killed.
            DOTween.ForTarget(target, false);
        }
    }
}
