// Stand-in for DOTween's punch and shake tweens: offsets that oscillate around the start and end on it.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>An offset of punch * sin(p * vibrato * pi) that fades out linearly: it swings
    /// to both sides vibrato times and is zero at the start and the end.</summary>
    sealed class PunchTween : Tween
    {
        readonly Vector3 punch;
        readonly int vibrato;
        readonly Action begin;
        readonly Action<Vector3> apply;

        internal PunchTween(UnityEngine.Object target, float duration, Vector3 punch, int vibrato,
            Action begin, Action<Vector3> apply) : base(target, duration)
        {
            this.punch = punch;
            this.vibrato = Math.Max(1, vibrato);
            this.begin = begin;
            this.apply = apply;
        }

        protected override void Begin() => begin();

        protected override void Apply(float p)
        {
            float k = p >= 1 ? 0 : (1 - p) * MathF.Sin(p * vibrato * MathF.PI);
            apply(new Vector3(punch.x * k, punch.y * k, punch.z * k));
        }
    }

    /// <summary>Moves through round(vibrato * duration) random offsets (at least 2) in the x-y
    /// plane, then back to zero. Each offset points roughly opposite the last one, turned by up to
    /// randomness degrees; its length is strength, shrinking to nothing with fadeOut. Snapping
    /// rounds the offsets to whole units. Randomness comes from UnityEngine.Random.</summary>
    sealed class ShakeTween : Tween
    {
        readonly float strength;
        readonly int count;
        readonly float randomness;
        readonly bool snapping;
        readonly bool fadeOut;
        readonly Action begin;
        readonly Action<Vector3> apply;
        Vector3[] points;

        internal ShakeTween(UnityEngine.Object target, float duration, float strength, int vibrato, float randomness,
            bool snapping, bool fadeOut, Action begin, Action<Vector3> apply) : base(target, duration)
        {
            this.strength = strength;
            count = Math.Max(2, (int)MathF.Round(vibrato * duration));
            this.randomness = randomness;
            this.snapping = snapping;
            this.fadeOut = fadeOut;
            this.begin = begin;
            this.apply = apply;
        }

        protected override void Begin()
        {
            begin();
            // points[0] and points[count] are the start; the ones between are the shakes.
            points = new Vector3[count + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < count; i++)
            {
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                float length = fadeOut ? strength * (count - i) / count : strength;
                float rad = angle * MathF.PI / 180f;
                float x = MathF.Cos(rad) * length;
                float y = MathF.Sin(rad) * length;
                if (snapping)
                {
                    x = MathF.Round(x);
                    y = MathF.Round(y);
                }
                points[i] = new Vector3(x, y, 0);
            }
        }

        protected override void Apply(float p)
        {
            if (p >= 1)
            {
                apply(Vector3.zero);
                return;
            }
            float f = p * count;
            int i = (int)f;
            float k = f - i;
            Vector3 a = points[i];
            Vector3 b = points[i + 1];
            apply(new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, 0));
        }
    }
}
