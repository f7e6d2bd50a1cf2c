// Stand-in for the Unity engine: colliders, rays and raycasts. There is no physics world here:
// colliders hold their settings and a raycast hits nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>No collider shape is held here, so no point lies inside one.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public struct Ray
    {
        private Vector3 rayOrigin;
        private Vector3 rayDirection;

        public Ray(Vector3 origin, Vector3 direction)
        {
            rayOrigin = origin;
            rayDirection = direction.normalized;
        }

        public Vector3 origin
        {
            get { return rayOrigin; }
        }

        public Vector3 direction
        {
            get { return rayDirection; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity);
        }

        /// <summary>There are no physics bodies: the ray hits nothing.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>The index of a built-in layer; -1 for any other name, as for an unknown layer.</summary>
        public static int NameToLayer(string layerName)
        {
            int index = System.Array.IndexOf(BuiltinLayers, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : index;
        }
    }
}
