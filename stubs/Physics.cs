// Stand-in of the Unity engine: Rigidbody integration (mass 1, gravity -9.81 y), colliders and
// Physics.Raycast against MeshCollider triangles and BoxCollider boxes. No collision response:
// the host sends contacts. Own code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum PhysicMaterialCombine { Average, Minimum }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public PhysicMaterialCombine frictionCombine;
        public PhysicMaterialCombine bounceCombine;
    }

    public class Rigidbody : Component
    {
        [SerializeField] private bool gravity = true;

        public Vector3 velocity { get; set; }
        public bool useGravity { get => gravity; set => gravity = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// There is no mass, so this matches Unity with mass 1: Force acts as Acceleration and
        /// Impulse as VelocityChange, while Unity divides Force and Impulse by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            bool continuous = mode == ForceMode.Force || mode == ForceMode.Acceleration;
            velocity += continuous ? force * Time.fixedDeltaTime : force;
        }

        internal void Integrate(float dt)
        {
            // Gravity is fixed at -9.81 on y here, where Unity reads the settable Physics.gravity,
            // and no drag is applied.
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            transform.position += velocity * dt;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public abstract class Collider : Component
    {
        [SerializeField] private bool colliderEnabled = true;
        [SerializeField] private PhysicMaterial material;

        public bool enabled { get => colliderEnabled; set => colliderEnabled = value; }
        public PhysicMaterial sharedMaterial { get => material; set => material = value; }

        /// <summary>The entering hit nearest to the ray's origin, in world distance.</summary>
        internal abstract bool Raycast(Ray ray, float maxDistance, out RaycastHit hit);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 boxCenter;
        [SerializeField] private Vector3 boxSize = Vector3.one;

        public Vector3 center { get => boxCenter; set => boxCenter = value; }
        public Vector3 size { get => boxSize; set => boxSize = value; }

        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 localOrigin = transform.InverseTransformPoint(ray.origin);
            Vector3 o = localOrigin - boxCenter;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - localOrigin;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = Along(o, i);
                float di = Along(d, i);
                float half = Along(boxSize, i) / 2;
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < -half || oi > half) return false;
                    continue;
                }
                float t1 = (-half - oi) / di, t2 = (half - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                if (t2 < far) far = t2;
                if (near > far) return false;
            }
            // A ray that starts inside the box does not hit it, as in Unity.
            if (axis < 0 || near < 0 || near > maxDistance) return false;
            Vector3 local = Vector3.zero;
            float sign = Along(d, axis) > 0 ? -1 : 1;
            if (axis == 0) local.x = sign / transform.localScale.x;
            else if (axis == 1) local.y = sign / transform.localScale.y;
            else local.z = sign / transform.localScale.z;
            hit = new RaycastHit
            {
                point = ray.origin + ray.direction * near,
                normal = (transform.rotation * local).normalized,
                distance = near,
                collider = this,
            };
            return true;
        }

        private static float Along(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    public class MeshCollider : Collider
    {
        [SerializeField] private Mesh mesh;
        private Vector3[] world;
        private (Vector3, Quaternion, Vector3, Mesh) cachedFor;

        public Mesh sharedMesh { get => mesh; set => mesh = value; }

        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            if (mesh == null) return false;
            var key = (transform.position, transform.rotation, transform.localScale, mesh);
            if (world == null || !key.Equals(cachedFor))
            {
                world = mesh.vertices.Select(v => transform.TransformPoint(v)).ToArray();
                cachedFor = key;
            }
            int[] tris = mesh.triangles;
            float best = maxDistance;
            bool found = false;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = world[tris[i]], b = world[tris[i + 1]], c = world[tris[i + 2]];
                Vector3 e1 = b - a, e2 = c - a;
                Vector3 p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                if (det > -1e-9f && det < 1e-9f) continue;
                Vector3 s = ray.origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(ray.direction, q) / det;
                if (v < 0 || u + v > 1) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t < 0 || t > best) continue;
                // Triangles are hit from either side and the normal is turned to face the ray,
                // whereas Unity by default does not hit the back faces of a mesh collider.
                Vector3 n = Vector3.Cross(e1, e2).normalized;
                best = t;
                found = true;
                hit = new RaycastHit
                {
                    point = ray.origin + ray.direction * t,
                    normal = Vector3.Dot(n, ray.direction) > 0 ? -n : n,
                    distance = t,
                    collider = this,
                };
            }
            return found;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        private readonly ContactPoint[] contacts;

        internal Collision(Collider other, Vector3 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint { point = point } };
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        /// <summary>
        /// Only one contact exists, at index 0, while Unity's Collision can hold several.
        /// </summary>
        public ContactPoint GetContact(int index) => contacts[index];
    }

    public static class Physics
    {
        private const int IgnoreRaycastLayer = 2;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
            => Raycast(ray, out hitInfo, maxDistance, ~(1 << IgnoreRaycastLayer));

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Engine.components.OfType<Collider>())
            {
                if (!c.enabled || c.destroyed || !c.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, best, out RaycastHit hit) && hit.distance <= best)
                {
                    best = hit.distance;
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.components.OfType<Rigidbody>())
                if (!rb.destroyed && rb.gameObject.activeInHierarchy) rb.Integrate(dt);
        }
    }
}
