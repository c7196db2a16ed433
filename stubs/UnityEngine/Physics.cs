// Stand-in for the Unity engine's 3D physics queries (UnityEngine): Collider, BoxCollider, Physics.Raycast/RaycastAll, RaycastHit.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            // Here a ray that starts inside the box hits it at distance 0, while Unity's raycasts
            // do not detect colliders that contain the ray's origin.
            if (!bounds.IntersectRay(ray, out var d) || d > maxDistance) return false;
            hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var w = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++) w.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
                return w;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        /// <summary>
        /// This stub sorts hits nearest first, while Unity's RaycastAll returns hits in no
        /// guaranteed order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Engine.AllObjects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled)
                .Select(c => c.Raycast(ray, out var h, maxDistance) ? h : default).Where(h => h.collider != null)
                .OrderBy(h => h.distance).ToArray();
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
    }
}
