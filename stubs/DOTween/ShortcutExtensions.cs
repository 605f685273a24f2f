// Stand-in for DOTween's shortcut extension methods: the DO... tweens the game calls on Transform, Image, CanvasGroup, AudioSource and Text, and DOKill.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Unclamped, so that Back eases can overshoot.
        static float LerpF(float a, float b, float t) => a + (b - a) * t;

        static Vector3 LerpV3(Vector3 a, Vector3 b, float t) =>
            new Vector3(LerpF(a.x, b.x, t), LerpF(a.y, b.y, t), LerpF(a.z, b.z, t));

        static Color LerpColor(Color a, Color b, float t) =>
            new Color(LerpF(a.r, b.r, t), LerpF(a.g, b.g, t), LerpF(a.b, b.b, t), LerpF(a.a, b.a, t));

        // Shortest way from angle a to angle b, in -180..180.
        static float DeltaAngle(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        // Fast: each Euler axis takes its shortest way. FastBeyond360: the Euler values are
        // interpolated literally, so 360 * 6 spins six full turns.
        static Tweener<Vector3> Rotate(Transform t, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            System.Func<Vector3, Vector3, float, Vector3> lerp = LerpV3;
            if (mode == RotateMode.Fast)
            {
                lerp = (a, b, k) => new Vector3(a.x + DeltaAngle(a.x, b.x) * k,
                    a.y + DeltaAngle(a.y, b.y) * k, a.z + DeltaAngle(a.z, b.z) * k);
            }
            if (local)
            {
                return new Tweener<Vector3>(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, lerp);
            }
            return new Tweener<Vector3>(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, lerp);
        }

        public static Tweener<Vector3> DOMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener<Vector3>(t, () => t.position, v => t.position = v, endValue, duration, LerpV3);

        public static Tweener<float> DOMoveZ(this Transform t, float endValue, float duration) =>
            new Tweener<float>(t, () => t.position.z, z =>
            {
                Vector3 p = t.position;
                p.z = z;
                t.position = p;
            }, endValue, duration, LerpF);

        public static Tweener<float> DOLocalMoveX(this Transform t, float endValue, float duration) =>
            new Tweener<float>(t, () => t.localPosition.x, x =>
            {
                Vector3 p = t.localPosition;
                p.x = x;
                t.localPosition = p;
            }, endValue, duration, LerpF);

        /// <summary>Rotates to the world Euler angles endValue.</summary>
        public static Tweener<Vector3> DORotate(this Transform t, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast) => Rotate(t, false, endValue, duration, mode);

        /// <summary>Rotates to the local Euler angles endValue.</summary>
        public static Tweener<Vector3> DOLocalRotate(this Transform t, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast) => Rotate(t, true, endValue, duration, mode);

        public static Tweener<Vector3> DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener<Vector3>(t, () => t.localScale, v => t.localScale = v, endValue, duration, LerpV3);

        public static Tweener<float> DOScaleY(this Transform t, float endValue, float duration) =>
            new Tweener<float>(t, () => t.localScale.y, y =>
            {
                Vector3 s = t.localScale;
                s.y = y;
                t.localScale = s;
            }, endValue, duration, LerpF);

        /// <summary>Swings the local scale by punch and back, vibrato half-swings, ending where it began.</summary>
        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10)
        {
            Vector3 start = Vector3.zero;
            return new PunchTween(t, duration, punch, vibrato,
                () => start = t.localScale, offset => t.localScale = start + offset);
        }

        /// <summary>Swings the local rotation by the Euler angles punch and back, ending where it began.</summary>
        public static Tween DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10)
        {
            Quaternion start = Quaternion.identity;
            return new PunchTween(t, duration, punch, vibrato,
                () => start = t.localRotation, offset => t.localRotation = start * Quaternion.Euler(offset));
        }

        /// <summary>Swings the local position by punch and back, ending where it began.</summary>
        public static Tween DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10)
        {
            Vector3 start = Vector3.zero;
            return new PunchTween(t, duration, punch, vibrato,
                () => start = t.localPosition, offset => t.localPosition = start + offset);
        }

        /// <summary>Shakes the local position in its x-y plane, ending where it began. See ShakeTween.</summary>
        public static Tween DOShakePosition(this Transform t, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            Vector3 start = Vector3.zero;
            return new ShakeTween(t, duration, strength, vibrato, randomness, snapping, fadeOut,
                () => start = t.localPosition, offset => t.localPosition = start + offset);
        }

        public static Tweener<float> DOFade(this Image image, float endValue, float duration) =>
            new Tweener<float>(image, () => image.color.a, a =>
            {
                Color c = image.color;
                c.a = a;
                image.color = c;
            }, endValue, duration, LerpF);

        public static Tweener<float> DOFade(this CanvasGroup group, float endValue, float duration) =>
            new Tweener<float>(group, () => group.alpha, a => group.alpha = a, endValue, duration, LerpF);

        /// <summary>Fades the volume.</summary>
        public static Tweener<float> DOFade(this AudioSource source, float endValue, float duration) =>
            new Tweener<float>(source, () => source.volume, v => source.volume = v, endValue, duration, LerpF);

        public static int DOKill(this Component target) => TweenRunner.Kill(target);

        public static Tweener<Color> DOColor(this Text text, Color endValue, float duration) =>
            new Tweener<Color>(text, () => text.color, c => text.color = c, endValue, duration, LerpColor);
    }
}
