// Stand-in for DOTween: the path of DOPath and DOLocalPath, and its options.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>
    /// A route from the target's position when the tween starts through the waypoints. PathType
    /// CatmullRom (the only type the scripts ask for) is a Catmull-Rom spline through every point,
    /// sampled at `resolution` points per segment; the target moves along the samples at an even
    /// speed by length and ends exactly on the last waypoint.
    /// </summary>
    public class Path
    {
        private readonly Vector3[] waypoints;
        private readonly int resolution;
        private Vector3[] samples;
        private float[] distances;

        internal float length;

        internal Path(Vector3[] waypoints, int resolution)
        {
            this.waypoints = (Vector3[])waypoints.Clone();
            this.resolution = Math.Max(1, resolution);
        }

        /// <summary>Lays the curve out from the start point through the waypoints.</summary>
        internal void Build(Vector3 start)
        {
            Vector3[] points = new Vector3[waypoints.Length + 1];
            points[0] = start;
            Array.Copy(waypoints, 0, points, 1, waypoints.Length);
            int segments = points.Length - 1;
            samples = new Vector3[segments * resolution + 1];
            samples[0] = start;
            for (int s = 0; s < segments; s++)
            {
                Vector3 p0 = points[Math.Max(0, s - 1)];
                Vector3 p1 = points[s];
                Vector3 p2 = points[s + 1];
                Vector3 p3 = points[Math.Min(points.Length - 1, s + 2)];
                for (int j = 1; j <= resolution; j++)
                {
                    float t = (float)j / resolution;
                    samples[s * resolution + j] = j == resolution ? p2 : CatmullRom(p0, p1, p2, p3, t);
                }
            }
            distances = new float[samples.Length];
            for (int i = 1; i < samples.Length; i++)
            {
                distances[i] = distances[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
            }
            length = distances[distances.Length - 1];
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        /// <summary>The point at a fraction of the length (clamped to the ends).</summary>
        internal Vector3 PointAt(float fraction)
        {
            if (fraction >= 1f || length <= 0f)
            {
                return samples[samples.Length - 1];
            }
            if (fraction <= 0f)
            {
                return samples[0];
            }
            float wanted = fraction * length;
            int i = Array.BinarySearch(distances, wanted);
            if (i >= 0)
            {
                return samples[i];
            }
            i = ~i;
            float span = distances[i] - distances[i - 1];
            return Vector3.LerpUnclamped(samples[i - 1], samples[i], span > 0f ? (wanted - distances[i - 1]) / span : 1f);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>The options of a path tween: only the path mode, kept as given.</summary>
    public struct PathOptions
    {
        internal PathMode mode;
    }
}
