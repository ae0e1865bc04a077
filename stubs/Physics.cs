// Stand-in of the Unity engine, not the engine itself: physics without a simulation. Bodies keep
// the velocity the scripts give them, rays are cast against box colliders as axis-aligned boxes,
// and collisions come from the host (Engine.Contact, Engine.Trigger).
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public override string ToString() => value.ToString();
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public ContactPoint[] contacts { get; }

        /// <summary>What self meets when touching other: one contact at the point of other nearest to self.</summary>
        internal Collision(GameObject self, GameObject other, Vector3? normal)
        {
            gameObject = other;
            var box = other.GetComponent<BoxCollider>();
            Vector3 point = box ? box.ClosestPoint(self.transform.position) : other.transform.position;
            Vector3 away = (self.transform.position - point).normalized;
            contacts = new[] { new ContactPoint { point = point, normal = normal ?? (away == Vector3.zero ? Vector3.up : away) } };
        }
    }

    public class PhysicsMaterial : Object
    {
        public float staticFriction = 0.6f;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public PhysicsMaterial material = new PhysicsMaterial();

        /// <summary>
        /// The box follows only the object's position; unlike Unity, rotation and scale are
        /// ignored, so the box stays axis-aligned at its given size.
        /// </summary>
        private Vector3 Min => transform.position + center - size / 2f;
        private Vector3 Max => transform.position + center + size / 2f;

        public Vector3 ClosestPoint(Vector3 position) => new Vector3(
            Mathf.Clamp(position.x, Min.x, Max.x), Mathf.Clamp(position.y, Min.y, Max.y), Mathf.Clamp(position.z, Min.z, Max.z));

        /// <summary>Where a ray from outside enters the box; a ray starting inside finds nothing, as in Unity.</summary>
        internal bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float low = Min[i] - origin[i], high = Max[i] - origin[i], d = direction[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (low > 0f || high < 0f) return false;
                    continue;
                }
                float enter = Math.Min(low / d, high / d), exit = Math.Max(low / d, high / d);
                if (enter > near)
                {
                    near = enter;
                    float sign = d > 0f ? -1f : 1f;
                    normal = new Vector3(i == 0 ? sign : 0f, i == 1 ? sign : 0f, i == 2 ? sign : 0f);
                }
                far = Math.Min(far, exit);
            }
            distance = near;
            return near <= far && near >= 0f;
        }
    }

    public class CapsuleCollider : Collider
    {
        public float height = 2f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1f;

        /// <summary>
        /// Velocity changes at once here, while Unity gathers forces and applies them at the next
        /// physics step, so a read straight after AddForce already sees the change.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        /// <summary>A sleeping body is at rest.</summary>
        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>The nearest non-trigger box collider of an active object on the mask's layers.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = default;
            if (direction.sqrMagnitude < 1e-12f) return false;
            Vector3 d = direction.normalized;
            bool found = false;
            // Only box colliders are searched and triggers are never hit, while Unity by default
            // hits triggers and every collider shape.
            foreach (var box in Object.FindObjectsByType<BoxCollider>(FindObjectsSortMode.None).Where(b => !b.isTrigger))
            {
                // The default mask of -1 lets every layer through, Ignore Raycast included, unlike
                // Unity's default raycast layers, which leave that layer out.
                if (((1 << box.gameObject.layer) & layerMask) == 0) continue;
                if (!box.Intersect(origin, d, out float distance, out Vector3 normal) || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { point = origin + d * distance, normal = normal, distance = distance, collider = box };
                found = true;
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
    }
}
