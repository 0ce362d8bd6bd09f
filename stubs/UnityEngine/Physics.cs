// A stand-in for Unity's physics and camera that lets the scripts run here: box colliders, ray queries, rigid bodies that fall and land, triggers, and a perspective camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// Any collider that is not a BoxCollider is a single point here, while in Unity each
        /// collider shape has its own real extent.
        /// </summary>
        internal virtual Vector3 Min => transform.position;
        internal virtual Vector3 Max => transform.position;
    }

    /// <summary>An axis-aligned box around the object's position; the object's rotation is ignored.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Unlike Unity, where a box collider grows with the transform's scale, the box here uses
        /// only size and center, so a scaled object keeps its unscaled box.
        /// </summary>
        internal override Vector3 Min => transform.position + center - size / 2;
        internal override Vector3 Max => transform.position + center + size / 2;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag, mass = 1;
        public bool useGravity = true;
        /// <summary>
        /// Interpolation and the collision detection mode are only stored here; they change nothing
        /// in the stepping below, unlike Unity.
        /// </summary>
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        Vector3 acceleration, velocityChange;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / mass; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocityChange += force / mass; break;
                case ForceMode.VelocityChange: velocityChange += force; break;
            }
        }

        internal void Step(float dt)
        {
            velocity += velocityChange + (acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= Math.Max(0, 1 - drag * dt);
            acceleration = velocityChange = Vector3.zero;
            transform.position += velocity * dt;
            // Only landing on another solid box's top is resolved; unlike Unity, a body passes
            // through sides and undersides, and mass plays no part in contacts.
            foreach (Collider own in gameObject.GetComponents<Collider>().Where(c => c.enabled && !c.isTrigger))
            {
                foreach (Collider other in Physics.Live().Where(c => !c.isTrigger && c.gameObject != gameObject))
                {
                    Vector3 a = own.Min, b = own.Max, oa = other.Min, ob = other.Max;
                    // Resting on or sunk into the other's top: lifted onto it, with no downward speed left.
                    if (a.x < ob.x && b.x > oa.x && a.z < ob.z && b.z > oa.z && a.y < ob.y + 0.001f && (a.y + b.y) / 2 >= ob.y)
                    {
                        transform.position += new Vector3(0, Math.Max(0, ob.y - a.y), 0);
                        if (velocity.y < 0) { velocity.y = 0; }
                    }
                }
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static List<Collider> Live() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, DefaultRaycastLayers);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return start != end && Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in Live().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0))
            {
                Vector3 min = c.Min, max = c.Max, o = ray.origin, d = ray.direction;
                if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z) { continue; }
                float enter = 0, exit = float.PositiveInfinity;
                Vector3 normal = Vector3.zero;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float oi = Get(o, axis), di = Get(d, axis), lo = Get(min, axis), hi = Get(max, axis);
                    if (Math.Abs(di) < 1e-9f) { miss = oi < lo || oi > hi; continue; }
                    float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                    if (t1 > t2) { (t1, t2) = (t2, t1); }
                    if (t1 > enter) { enter = t1; normal = Vector3.zero; Set(ref normal, axis, di > 0 ? -1 : 1); }
                    exit = Math.Min(exit, t2);
                    miss = enter > exit;
                }
                if (!miss && enter <= best)
                {
                    best = enter;
                    hitInfo = new RaycastHit { point = o + d * enter, normal = normal, distance = enter, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        static void Set(ref Vector3 v, int axis, float value) { if (axis == 0) { v.x = value; } else if (axis == 1) { v.y = value; } else { v.z = value; } }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) { body.Step(dt); }
            List<Collider> live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
                    // Unlike Unity, a trigger event needs no Rigidbody on either object, and only
                    // OnTriggerEnter is ever sent: there is no OnTriggerStay, OnTriggerExit or
                    // OnCollisionEnter.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
                        && amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z)
                    {
                        now.Add((a, b));
                        if (touching.Contains((a, b))) { continue; }
                        foreach (Component c in a.gameObject.components.ToList()) { if (c is MonoBehaviour m && m.enabled) { Host.Send(c, "OnTriggerEnter", b); } }
                        foreach (Component c in b.gameObject.components.ToList()) { if (c is MonoBehaviour m && m.enabled) { Host.Send(c, "OnTriggerEnter", a); } }
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }

    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        /// <summary>Called for each enabled camera after every LateUpdate of the frame.</summary>
        public static CameraCallback onPreCull;
        public float fieldOfView = 60;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        float Tan => (float)Math.Tan(fieldOfView * Math.PI / 360);
        float Aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// The ray starts at the camera's position, whereas in Unity it starts on the near clip
        /// plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (2 * pos.x / Screen.width - 1) * Tan * Aspect, y = (2 * pos.y / Screen.height - 1) * Tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (p.z * Tan * Aspect) + 1) * Screen.width / 2, (p.y / (p.z * Tan) + 1) * Screen.height / 2, p.z);
        }
    }
}
