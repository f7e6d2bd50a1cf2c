// Stand-in for DOTween: the shortcuts that tween a Transform (move, scale, rotate, shake, punch,
// path), a Material's alpha, and kill or complete the tweens of a component or material. Each
// tween remembers the object it was made on as its target.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---------------------------------------------------------------- move

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Float(target, () => target.position.y, y => target.position = WithAxis(target.position, 1, y), endValue, duration, snapping);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Float(target, () => target.position.z, z => target.position = WithAxis(target.position, 2, z), endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalAxis(target, 0, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalAxis(target, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalAxis(target, 2, endValue, duration, snapping);
        }

        private static Tweener LocalAxis(Transform target, int axis, float endValue, float duration, bool snapping)
        {
            return Tweener.Float(target, () => target.localPosition[axis], v => target.localPosition = WithAxis(target.localPosition, axis, v), endValue, duration, snapping);
        }

        /// <summary>The vector with one axis replaced, so that tweens of other axes can run alongside.</summary>
        private static Vector3 WithAxis(Vector3 v, int axis, float value)
        {
            return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
        }

        // ---------------------------------------------------------------- scale

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.localScale.z, z => target.localScale = WithAxis(target.localScale, 2, z), endValue, duration, false);
        }

        // ---------------------------------------------------------------- rotate

        /// <summary>Turns the world rotation to the Euler angles given.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, false, endValue, duration, mode);
        }

        /// <summary>Turns the local rotation to the Euler angles given.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, true, endValue, duration, mode);
        }

        private static Tweener Rotation(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion start = Quaternion.identity;
            Vector3 startEuler = Vector3.zero;
            Quaternion end = Quaternion.Euler(endValue);
            Action<Quaternion> set = q =>
            {
                if (local)
                {
                    target.localRotation = q;
                }
                else
                {
                    target.rotation = q;
                }
            };
            return Tweener.Create(new Tweener(), target, duration,
                () =>
                {
                    start = local ? target.localRotation : target.rotation;
                    startEuler = start.eulerAngles;
                    if (mode == RotateMode.LocalAxisAdd)
                    {
                        end = start * Quaternion.Euler(endValue);
                    }
                },
                e =>
                {
                    if (e == 1f)
                    {
                        set(end);
                    }
                    else if (mode == RotateMode.Fast)
                    {
                        set(Slerp(start, end, e));
                    }
                    else if (mode == RotateMode.FastBeyond360)
                    {
                        set(Quaternion.Euler(startEuler + (endValue - startEuler) * e));
                    }
                    else
                    {
                        set(start * Quaternion.Euler(endValue * e));
                    }
                },
                () => mode == RotateMode.Fast ? Angle(start, end) : mode == RotateMode.FastBeyond360 ? (endValue - startEuler).magnitude : endValue.magnitude);
        }

        /// <summary>Spherical interpolation along the shorter arc; the fraction may leave [0, 1].</summary>
        private static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0)
            {
                dot = -dot;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            double wa = 1.0 - t;
            double wb = t;
            if (dot < 0.9995)
            {
                double theta = Math.Acos(dot);
                double sin = Math.Sin(theta);
                wa = Math.Sin((1.0 - t) * theta) / sin;
                wb = Math.Sin(t * theta) / sin;
            }
            Quaternion q = new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m > 1e-6f ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : b;
        }

        private static float Angle(Quaternion a, Quaternion b)
        {
            double dot = Math.Min(1.0, Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w));
            return (float)(2.0 * Math.Acos(dot) * 180.0 / Math.PI);
        }

        // ---------------------------------------------------------------- shake and punch

        /// <summary>
        /// Shakes the local position in the XY plane: about vibrato moves a second, each turned from
        /// the one before by 180 degrees give or take `randomness`, their size fading from `strength`
        /// to nothing; it ends exactly on the start position.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            return Offsets(target, duration, vibrato, snapping, strength, count =>
            {
                Vector3[] offsets = new Vector3[count + 1];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < count; i++)
                {
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                    float size = strength * (1f - (float)i / count);
                    float radians = angle * Mathf.Deg2Rad;
                    offsets[i] = new Vector3(Mathf.Cos(radians) * size, Mathf.Sin(radians) * size, 0f);
                }
                return offsets;
            });
        }

        /// <summary>
        /// Punches the local position out by `punch`, then swings back and forth through the start
        /// (the swings back scaled by `elasticity`), fading, to end exactly on the start position.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            elasticity = Mathf.Clamp01(elasticity);
            return Offsets(target, duration, vibrato, snapping, punch.magnitude, count =>
            {
                Vector3[] offsets = new Vector3[count + 1];
                for (int i = 1; i < count; i++)
                {
                    float size = (float)(count - i) / (count - 1);
                    offsets[i] = punch * (i % 2 == 1 ? size : -size * elasticity);
                }
                return offsets;
            });
        }

        /// <summary>A tween that moves the local position through offsets from the start, the first and last being zero.</summary>
        private static Tweener Offsets(Transform target, float duration, int vibrato, bool snapping, float size, Func<int, Vector3[]> makeOffsets)
        {
            Vector3 start = Vector3.zero;
            Vector3[] offsets = null;
            return Tweener.Create(new Tweener(), target, duration,
                () =>
                {
                    start = target.localPosition;
                    offsets = makeOffsets(Math.Max(2, (int)(vibrato * duration)));
                },
                e =>
                {
                    float f = Mathf.Clamp01(e) * (offsets.Length - 1);
                    int i = Math.Min((int)f, offsets.Length - 2);
                    Vector3 offset = Vector3.LerpUnclamped(offsets[i], offsets[i + 1], f - i);
                    target.localPosition = e >= 1f ? start : Tweener.Snap(start + offset, snapping);
                },
                () => size);
        }

        // ---------------------------------------------------------------- paths

        /// <summary>Moves the position along the path through the waypoints (see Path); the gizmo colour draws nothing here.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return PathTween(target, false, path, duration, pathMode, resolution);
        }

        /// <summary>Moves the local position along the path through the waypoints (see Path).</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return PathTween(target, true, path, duration, pathMode, resolution);
        }

        private static TweenerCore<Vector3, Path, PathOptions> PathTween(Transform target, bool local, Vector3[] waypoints, float duration, PathMode pathMode, int resolution)
        {
            TweenerCore<Vector3, Path, PathOptions> tweener = new TweenerCore<Vector3, Path, PathOptions>();
            tweener.endValue = new Path(waypoints, resolution);
            tweener.plugOptions = new PathOptions { mode = pathMode };
            return Tweener.Create(tweener, target, duration,
                () => tweener.endValue.Build(local ? target.localPosition : target.position),
                e =>
                {
                    Vector3 point = tweener.endValue.PointAt(e);
                    if (local)
                    {
                        target.localPosition = point;
                    }
                    else
                    {
                        target.position = point;
                    }
                },
                () => tweener.endValue.length);
        }

        // ---------------------------------------------------------------- material

        /// <summary>Fades the alpha of the material's colour.</summary>
        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration, false);
        }

        internal static Color WithAlpha(Color c, float alpha)
        {
            return new Color(c.r, c.g, c.b, alpha);
        }

        // ---------------------------------------------------------------- kill and complete by target

        /// <summary>Kills the tweens made on this component (not those nested in sequences), completing them first if asked.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Completes the tweens made on this component, calling their OnComplete.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            // The withCallbacks argument is ignored here, so it makes no difference to how the
            // tweens complete. In DOTween it matters only for sequences, where it decides whether
            // their internal callbacks fire.
            return DOTween.Complete(target);
        }
    }
}
