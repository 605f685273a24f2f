// Stand-in for DOTween's tweens: a value moved over game time by the frame hook, with ease, delay, From and onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>A running animation. It advances each frame by Time.deltaTime, waits out its
    /// delay, ends exactly on its target and then calls onComplete once. A tween whose target
    /// object is destroyed is dropped without calling onComplete.</summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal Ease ease = Ease.OutQuad;
        internal float delay;
        internal readonly UnityEngine.Object target;
        readonly float duration;
        float elapsed;
        bool started;
        internal bool finished;

        protected Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        /// <summary>Takes the start values, when the delay has run out.</summary>
        protected abstract void Begin();

        /// <summary>Applies the state at linear progress p (0..1); p = 1 must land exactly on the end.</summary>
        protected abstract void Apply(float p);

        internal void Step(float dt)
        {
            if (finished)
            {
                return;
            }
            if (target == null)
            {
                finished = true;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            float p = duration <= 0 ? 1 : Math.Min(1f, (elapsed - delay) / duration);
            Apply(p);
            if (p >= 1)
            {
                finished = true;
                onComplete?.Invoke();
            }
        }
    }

    /// <summary>A tween of one value of type T from its value at the start (or a From value) to an end value.</summary>
    public class Tweener<T> : Tween
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        T startValue;
        readonly T endValue;
        bool isFrom;

        internal Tweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        /// <summary>Sets the start value: the tween runs from value to its end value instead of
        /// from the current value (MUIGetSkin sets rareText white, then tweens its colour
        /// From(white) to the rarity colour). With setImmediately the value is applied at once,
        /// else when the tween starts.</summary>
        public Tweener<T> From(T value, bool setImmediately = false)
        {
            startValue = value;
            isFrom = true;
            if (setImmediately)
            {
                setter(value);
            }
            return this;
        }

        protected override void Begin()
        {
            if (!isFrom)
            {
                startValue = getter();
            }
        }

        protected override void Apply(float p)
        {
            setter(p >= 1 ? endValue : lerp(startValue, endValue, Easing.Evaluate(ease, p)));
        }
    }

    /// <summary>SetEase, SetDelay and OnComplete, returning the same tween so that chains keep their type.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    /// <summary>Runs every live tween once a frame from the host's frame hook.</summary>
    static class TweenRunner
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween tween)
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.OnFrame += Update;
            }
            active.Add(tween);
        }

        /// <summary>Stops every live tween on target without calling onComplete; returns how many.</summary>
        internal static int Kill(UnityEngine.Object target)
        {
            int killed = 0;
            foreach (Tween tween in active)
            {
                if (!tween.finished && tween.target == target)
                {
                    tween.finished = true;
                    killed++;
                }
            }
            return killed;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            // Tweens made by an onComplete start on the next frame.
            foreach (Tween tween in active.ToArray())
            {
                try
                {
                    tween.Step(dt);
                }
                catch (Exception e)
                {
                    // As in Unity, an error in one tween is logged and the others go on.
                    tween.finished = true;
                    Debug.LogError(e.ToString());
                }
            }
            active.RemoveAll(t => t.finished);
        }
    }
}
