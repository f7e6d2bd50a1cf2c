// Stand-in for the Unity engine: colliders, rays and raycasts. There is no physics world here:
// colliders hold their settings and a raycast hits the collider said to be under the pointer.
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

        /// <summary>
        /// The collider under the pointer. There are no physics bodies to find it, so whoever plays
        /// the user's part says what the pointer is over; null is nothing.
        /// </summary>
        public static Collider underPointer;

        /// <summary>The ray hits the collider under the pointer, if it is enabled and its object active.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (underPointer == null || !underPointer.enabled || !underPointer.gameObject.activeInHierarchy)
            {
                return false;
            }
            hitInfo.collider = underPointer;
            return true;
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
