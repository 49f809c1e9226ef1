// Stand-in for the Unity engine (not Unity's code): plain physics. Box and sphere colliders,
// ray casts, rigidbodies moved by their velocity with gravity, and the trigger and collision
// messages of overlapping colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }

        /// <summary>Distance along the ray to the entry point, or -1; a ray that starts inside misses.</summary>
        internal virtual float Cast(Ray ray, out Vector3 normal)
        {
            // The ray is tested against the axis-aligned bounds, so a rotated box is hit as its
            // larger enclosing box; Unity tests the oriented box itself.
            Bounds b = bounds;
            float tmin = 0, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) { normal = Vector3.zero; return -1; } continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { normal = Vector3.zero; return -1; }
            }
            normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            return axis < 0 ? -1 : tmin;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f, ext = Vector3.zero;
                Quaternion r = transform.rotation;
                foreach (var axis in new[] { Vector3.right * half.x, Vector3.up * half.y, Vector3.forward * half.z })
                {
                    Vector3 a = r * axis;
                    ext += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
                }
                return new Bounds(transform.TransformPoint(center), ext * 2);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2); } }
        internal override float Cast(Ray ray, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            normal = Vector3.zero;
            if (q <= 0 || disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0) return -1;
            normal = (ray.GetPoint(t) - c).normalized;
            return t;
        }
    }

    /// <summary>
    /// Only VelocityChange exists here; Unity's ForceMode also has Force, Acceleration and Impulse.
    /// </summary>
    public enum ForceMode { VelocityChange }

    /// <summary>
    /// Bodies have no mass or drag and are never pushed apart, so non-trigger colliders pass
    /// through one another; Unity's rigidbodies are stopped and resolved at contacts.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct LayerMask
    {
        /// <summary>
        /// A fixed table of layer names; Unity takes them from the project's tag and layer
        /// settings.
        /// </summary>
        static readonly string[] mLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Player", "Enemy", "EnemyBoss", "Environment", "EnemyWeaponShootable" };
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
        /// <summary>-1 for a name the table does not hold.</summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(mLayers, layerName); }
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed here; in Unity, Physics.gravity is a property that scripts can set.
        /// </summary>
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly HashSet<(Collider, Collider)> mContacts = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

        /// <summary>The nearest enabled collider of an active object on a layer in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c.Cast(ray, out Vector3 normal);
                if (t >= 0 && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = normal, distance = t, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var go in Scene.mGameObjects)
                if (go.InScene && go.activeInHierarchy)
                    foreach (var c in go.m_Components) if (c is Collider col && col.enabled && !c.m_Destroyed) list.Add(col);
            return list;
        }

        internal static void Step(float dt)
        {
            foreach (var go in Scene.mGameObjects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                var body = go.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                go.transform.position += body.velocity * dt;
            }
            var colliders = Colliders();
            var bounds = colliders.ConvertAll(c => c.bounds);
            var bodies = colliders.ConvertAll(c => c.attachedRigidbody);
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || ra == rb || !bounds[i].Intersects(bounds[j])) continue;
                    touching.Add((a, b));
                }
            // Pairs that stop touching are dropped with no message; Unity sends OnTriggerExit or
            // OnCollisionExit for them, and also sends OnCollisionStay each frame, which this stub
            // never does.
            mContacts.RemoveWhere(p => !touching.Contains(p));
            foreach (var (a, b) in touching)
            {
                if (a.m_Destroyed || b.m_Destroyed) continue;
                bool entered = mContacts.Add((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    if (entered) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                    Send(a, "OnTriggerStay", b); Send(b, "OnTriggerStay", a);
                }
                else if (entered)
                {
                    Bounds x = a.bounds, y = b.bounds;
                    var contact = new ContactPoint { point = (Vector3.Max(x.min, y.min) + Vector3.Min(x.max, y.max)) * 0.5f };
                    Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = new[] { contact } });
                    Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = new[] { contact } });
                }
            }
        }

        static void Send(Collider to, string message, object value)
        {
            if (!to.m_Destroyed && to.gameObject.InScene) to.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
