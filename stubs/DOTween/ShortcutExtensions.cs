// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on transforms, graphics and canvas groups.
// Each reads its start value when the tween starts and writes the interpolated value every frame.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        static Tweener Make(object target, float duration, Action begin, Action<float> apply)
        {
            Tweener t = new Tweener(target, duration, begin, apply);
            TweenRunner.Add(t);
            return t;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return Make(target, duration, () => from = target.localScale, p => target.localScale = Vector3.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return Make(target, duration, () => from = target.position, p => target.position = Snap(Vector3.LerpUnclamped(from, endValue, p), snapping));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.position.x, p =>
            {
                Vector3 v = target.position;
                v.x = Mathf.LerpUnclamped(from, endValue, p);
                target.position = v;
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.position.y, p =>
            {
                Vector3 v = target.position;
                v.y = Mathf.LerpUnclamped(from, endValue, p);
                target.position = v;
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return Make(target, duration, () => from = target.localPosition, p => target.localPosition = Vector3.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.localPosition.x, p =>
            {
                Vector3 v = target.localPosition;
                v.x = Mathf.LerpUnclamped(from, endValue, p);
                target.localPosition = v;
            });
        }

        // Each axis turns the short way round to the end angle.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero, delta = Vector3.zero;
            return Make(target, duration, () =>
            {
                from = target.eulerAngles;
                for (int i = 0; i < 3; i++)
                {
                    float d = (endValue[i] - from[i]) % 360f;
                    if (d > 180f) d -= 360f;
                    if (d < -180f) d += 360f;
                    delta[i] = d;
                }
            }, p => target.eulerAngles = from + delta * p);
        }

        // Moves at constant speed along straight lines from the start position through the waypoints.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            Vector3[] points = new Vector3[path.Length + 1];
            float[] lengths = new float[points.Length];
            return Make(target, duration, () =>
            {
                points[0] = target.position;
                Array.Copy(path, 0, points, 1, path.Length);
                for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            }, p =>
            {
                float total = lengths[lengths.Length - 1];
                float along = Mathf.Clamp01(p) * total;
                int i = 1;
                while (i < points.Length - 1 && lengths[i] < along) i++;
                float seg = lengths[i] - lengths[i - 1];
                target.position = seg > 0f ? Vector3.Lerp(points[i - 1], points[i], (along - lengths[i - 1]) / seg) : points[i];
            });
        }

        // Random offsets in the x/y plane, shrinking to nothing at the end (fadeOut), back at the start value.
        static Vector3 ShakeOffset(float p, float strength, bool fadeOut, float[] angles)
        {
            if (p >= 1f) return Vector3.zero;
            float phase = p * angles.Length;
            int i = Math.Min((int)phase, angles.Length - 1);
            float size = strength * (float)Math.Sin((phase - i) * Math.PI) * (fadeOut ? 1f - p : 1f);
            return new Vector3((float)Math.Cos(angles[i]), (float)Math.Sin(angles[i]), 0f) * size;
        }

        static float[] ShakeAngles(float duration, int vibrato)
        {
            float[] angles = new float[Math.Max(1, (int)Math.Round(duration * vibrato))];
            for (int i = 0; i < angles.Length; i++) angles[i] = (float)(random.NextDouble() * 2 * Math.PI);
            return angles;
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 from = Vector3.zero;
            float[] angles = ShakeAngles(duration, vibrato);
            Tweener t = Make(target, duration, () => from = target.localPosition,
                p => target.localPosition = Snap(from + ShakeOffset(p, strength, fadeOut, angles), snapping));
            return t.SetEase(Ease.Linear);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 from = Vector3.zero;
            float[] angles = ShakeAngles(duration, vibrato);
            Tweener t = Make(target, duration, () => from = target.localScale,
                p => target.localScale = from + ShakeOffset(p, strength, fadeOut, angles));
            return t.SetEase(Ease.Linear);
        }

        // Swings towards punch and back, dying out; ends at the start value.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.zero;
            Tweener t = Make(target, duration, () => from = target.localScale,
                p => target.localScale = p >= 1f ? from : from + punch * ((float)Math.Sin(p * Math.PI * (vibrato + 1)) * (1f - p)));
            return t.SetEase(Ease.Linear);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.color.a, p =>
            {
                Color c = target.color;
                c.a = Mathf.LerpUnclamped(from, endValue, p);
                target.color = c;
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.alpha, p => target.alpha = Mathf.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = Color.white;
            return Make(target, duration, () => from = target.color, p => target.color = Color.Lerp(from, endValue, p));
        }

        // Kills the running tweens whose target is this object; returns how many.
        public static int DOKill(this Component target)
        {
            return TweenRunner.Kill(target);
        }
    }
}
