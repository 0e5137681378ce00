// Stand-in for the engine's physics queries (UnityEngine is not rebuilt): raycasts against the box
// and sphere colliders that are present.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A shape that rays can hit.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>Distance along the ray to the first hit, with the surface normal.</summary>
        internal abstract bool Intersect(Ray ray, out float distance, out Vector3 normal);
    }

    /// <summary>
    /// A box around center with the given size, in the object's space.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            Vector3 origin = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - center - origin;
            Vector3 half = size * 0.5f;
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(direction[i]) < 1E-08f)
                {
                    if (origin[i] < -half[i] || origin[i] > half[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half[i] - origin[i]) / direction[i];
                float t2 = (half[i] - origin[i]) / direction[i];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = Mathf.Min(far, t2);
            }
            if (near > far || far < 0f || near < 0f)
            {
                return false;
            }
            Vector3 localNormal = Vector3.zero;
            localNormal[axis] = -Mathf.Sign(direction[axis]);
            normal = transform.TransformDirection(localNormal).normalized;
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(center + origin + direction * near));
            return true;
        }
    }

    /// <summary>
    /// A sphere around center with the given radius, in the object's space.
    /// </summary>
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 worldCenter = transform.TransformPoint(center);
            float worldRadius = radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Max(Mathf.Abs(transform.lossyScale.y), Mathf.Abs(transform.lossyScale.z)));
            Vector3 offset = ray.origin - worldCenter;
            float b = Vector3.Dot(offset, ray.direction);
            float c = offset.sqrMagnitude - worldRadius * worldRadius;
            float discriminant = b * b - c;
            distance = 0f;
            normal = Vector3.up;
            if (c > 0f && b > 0f || discriminant < 0f)
            {
                return false;
            }
            // When the ray starts inside the sphere (c not above zero), this reports a hit at
            // distance 0. Unity's raycasts do not detect a collider that the ray starts inside.
            distance = Mathf.Max(0f, -b - Mathf.Sqrt(discriminant));
            normal = (ray.GetPoint(distance) - worldCenter).normalized;
            return true;
        }
    }

    /// <summary>
    /// Where a ray hit a collider.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }

        public Transform transform
        {
            // Always the transform of the collider itself. Unity's RaycastHit.transform gives the
            // transform of the Rigidbody the collider is attached to, when there is one.
            get { return collider != null ? collider.transform : null; }
        }
    }

    /// <summary>
    /// Ray queries over the enabled, non-trigger colliders of active objects.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = RaycastAll(ray, maxDistance, layerMask).FirstOrDefault();
            return hitInfo.collider != null;
        }

        /// <summary>Every hit along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && collider.Intersect(ray, out float distance, out Vector3 normal) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = collider, distance = distance, normal = normal, point = ray.GetPoint(distance) });
                }
            }
            // Hits come back sorted nearest first, so Raycast takes the nearest hit, and
            // RaycastNonAlloc keeps the nearest ones when results is short. Unity leaves the order
            // of RaycastAll and RaycastNonAlloc results undefined.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Fills results with the hits along the ray and returns how many it holds.</summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            int count = Mathf.Min(hits.Length, results.Length);
            System.Array.Copy(hits, results, count);
            return count;
        }
    }
}
