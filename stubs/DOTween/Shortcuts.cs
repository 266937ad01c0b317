// Stand-in for DOTween's shortcut extensions (Transform, Material, uGUI Graphic) and its path plugin.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // setup runs when the tween starts: it reads the start value and returns the setter for an eased 0..1 (may overshoot).
        static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> setup) =>
            DOTween.Add(new Tweener { target = target, duration = duration, setup = setup });

        static Tweener Move(Transform t, Vector3 end, float d, bool local) => To(t, d, () =>
        {
            var s = local ? t.localPosition : t.position;
            return k => { var p = s + (end - s) * k; if (local) t.localPosition = p; else t.position = p; };
        });

        static Tweener MoveAxis(Transform t, int axis, float end, float d) => To(t, d, () =>
        {
            float s = t.localPosition[axis];
            return k => { var p = t.localPosition; p[axis] = s + (end - s) * k; t.localPosition = p; };
        });

        static Tweener Rotate(Transform t, Vector3 end, float d, RotateMode mode, bool local) => To(t, d, () =>
        {
            var q = local ? t.localRotation : t.rotation;
            var s = q.eulerAngles;
            var c = end - s;
            for (int i = 0; i < 3; i++) { c[i] %= 360; if (c[i] > 180) c[i] -= 360; else if (c[i] < -180) c[i] += 360; }
            return k =>
            {
                var r = mode == RotateMode.LocalAxisAdd ? q * Quaternion.Euler(end * k) : Quaternion.Euler(s + c * k);
                if (local) t.localRotation = r; else t.rotation = r;
            };
        });

        static Tweener Path(Transform t, Vector3[] path, float d, PathType type, int resolution, bool local)
        {
            var waypoints = (Vector3[])path.Clone();
            return To(t, d, () =>
            {
                var p = new PathPlugin(local ? t.localPosition : t.position, waypoints, type, resolution);
                return k => { if (local) t.localPosition = p.At(k); else t.position = p.At(k); };
            });
        }

        /// <summary>
        /// The snapping argument is ignored in this stub for all the move shortcuts, so positions
        /// are never rounded to whole numbers as DOTween does when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, endValue, duration, false);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, endValue, duration, true);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => MoveAxis(target, 0, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) => MoveAxis(target, 1, endValue, duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => To(target, duration, () =>
        {
            var s = target.localScale;
            return k => target.localScale = s + (endValue - s) * k;
        });
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, endValue, duration, mode, false);
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, endValue, duration, mode, true);
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Path(target, path, duration, pathType, resolution, false);
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Path(target, path, duration, pathType, resolution, true);

        public static Tweener DOColor(this Material target, Color endValue, float duration) => To(target, duration, () =>
        {
            var s = target.color;
            return k => target.color = Lerp(s, endValue, k);
        });
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) => To(target, duration, () =>
        {
            var s = target.color;
            return k => target.color = Lerp(s, endValue, k);
        });

        static Color Lerp(Color a, Color b, float k) => new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);
    }
}

namespace DG.Tweening.Plugins
{
    /// <summary>A path from the start through the waypoints, walked at constant speed by length.</summary>
    internal sealed class PathPlugin
    {
        readonly List<Vector3> points = new List<Vector3>();
        readonly List<float> lengths = new List<float> { 0 };

        internal PathPlugin(Vector3 start, Vector3[] waypoints, PathType type, int resolution)
        {
            var w = new List<Vector3> { start };
            w.AddRange(waypoints);
            points.Add(start);
            for (int i = 0; i + 1 < w.Count; i++)
            {
                Vector3 p1 = w[i], p2 = w[i + 1];
                Vector3 p0 = i > 0 ? w[i - 1] : p1 * 2 - p2, p3 = i + 2 < w.Count ? w[i + 2] : p2 * 2 - p1;
                int steps = type == PathType.CatmullRom ? Math.Max(resolution, 1) : 1;
                for (int s = 1; s <= steps; s++)
                {
                    float u = (float)s / steps;
                    points.Add(type != PathType.CatmullRom ? p2 :
                        0.5f * (p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (u * u) + (p3 - p0 + (p1 - p2) * 3) * (u * u * u)));
                }
            }
            for (int i = 1; i < points.Count; i++) lengths.Add(lengths[i - 1] + (points[i] - points[i - 1]).magnitude);
        }

        internal Vector3 At(float k)
        {
            float d = Mathf.Clamp01(k) * lengths[lengths.Count - 1];
            int i = 1;
            while (i < points.Count - 1 && lengths[i] < d) i++;
            if (points.Count == 1) return points[0];
            float seg = lengths[i] - lengths[i - 1];
            return seg <= 0 ? points[i] : points[i - 1] + (points[i] - points[i - 1]) * ((d - lengths[i - 1]) / seg);
        }
    }
}
