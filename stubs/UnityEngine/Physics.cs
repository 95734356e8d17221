// Stand-in for the Unity engine's physics, cameras and navigation (UnityEngine): box-shaped
// colliders, flat ground at y = 0, rays along the screen's depth, agents that walk straight.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center = Vector3.zero;

        /// <summary>
        /// Every collider here is an axis-aligned box of this size times the local scale, and
        /// rotation is ignored, so a capsule counts as a box, unlike Unity's exact shapes.
        /// </summary>
        protected virtual Vector3 Size { get { return Vector3.one; } }

        internal Vector3 Min { get { return transform.position + center - HalfSize; } }
        internal Vector3 Max { get { return transform.position + center + HalfSize; } }
        private Vector3 HalfSize
        {
            get
            {
                Vector3 s = Vector3.Scale(Size, transform.localScale) / 2f;
                return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 a0 = Min, a1 = Max, b0 = other.Min, b1 = other.Max;
            return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
        }

        internal float DistanceTo(Vector3 p)
        {
            Vector3 a = Min, b = Max;
            Vector3 closest = new Vector3(Mathf.Clamp(p.x, a.x, b.x), Mathf.Clamp(p.y, a.y, b.y), Mathf.Clamp(p.z, a.z, b.z));
            return (closest - p).magnitude;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 Size { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        protected override Vector3 Size { get { return new Vector3(2 * radius, height, 2 * radius); } }
    }

    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

    public class CharacterController : CapsuleCollider
    {
        public bool isGrounded { get; private set; }

        // Moves on flat ground: nothing goes below y = 0, and standing on it is a hit below.
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0f;
            if (isGrounded) p.y = 0f;
            transform.position = p;
            return isGrounded ? CollisionFlags.CollidedBelow : CollisionFlags.None;
        }
    }

    public class Rigidbody : Component
    {
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        // The first enabled collider whose box the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            // Unlike Unity, every enabled collider counts whatever its layer, Ignore Raycast
            // included. A ray that starts inside a box hits it at distance 0, where Unity misses
            // it.
            foreach (Collider c in Live())
            {
                float t;
                if (Meets(ray, c.Min, c.Max, out t) && t < best)
                {
                    best = t;
                    hit = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
                }
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Live().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && c.DistanceTo(position) <= radius).ToArray();
        }

        private static IEnumerable<Collider> Live()
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
        }

        private static bool Meets(Ray ray, Vector3 min, Vector3 max, out float t)
        {
            float near = 0f, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
                if (near > far) return false;
            }
            t = near;
            return true;
        }
    }

    public static class LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };

        // A name seen for the first time gets the next free user layer.
        public static int NameToLayer(string layerName)
        {
            if (!layers.TryGetValue(layerName, out int layer))
            {
                // An unknown name gets a new layer, starting at 8 (Max(7, 5) + 1), where Unity
                // returns -1.
                layer = System.Math.Max(7, layers.Values.Max()) + 1;
                layers[layerName] = layer;
            }
            return layer;
        }
    }

    // Screen x and y are world x and y; the screen looks along +z.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>() != null);
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        /// <summary>
        /// Both conversions return the point unchanged, unlike Unity, which maps through the
        /// camera's position and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, -1000f), Vector3.forward); }
    }

    public class NavMeshPath
    {
        internal bool valid;
        internal Vector3 end;
    }

    // Walks straight to its destination at its speed and stops within stoppingDistance.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 velocity { get; private set; }
        private bool hasDestination;
        private Vector3 destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (!path.valid) return false;
            return SetDestination(path.end);
        }

        public bool CalculatePath(Vector3 target, NavMeshPath path)
        {
            path.valid = true;
            path.end = target;
            return true;
        }

        internal override void EngineUpdate()
        {
            velocity = Vector3.zero;
            if (!hasDestination) return;
            Vector3 toTarget = destination - transform.position;
            toTarget.y = 0f;
            float distance = toTarget.magnitude;
            if (distance <= stoppingDistance || distance < 1e-4f) return;
            // The agent moves at full speed from the first frame, with no acceleration, braking or
            // obstacle avoidance, unlike Unity's agent.
            float step = Mathf.Min(speed * Time.deltaTime, distance);
            velocity = toTarget.normalized * speed;
            transform.position = transform.position + toTarget.normalized * step;
        }
    }
}
