// Stand-in for Unity's physics and camera: trigger overlaps of Sphere/Box colliders, Physics.Raycast and a pinhole camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// isTrigger starts true here, where Unity's starts false, and Step never reads it nor
        /// needs a Rigidbody: any two overlapping colliders on different objects get trigger
        /// messages, which Unity sends only with a trigger and a Rigidbody.
        /// </summary>
        public bool isTrigger = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        internal bool Live => m_Enabled && !destroyed && gameObject.activeInHierarchy;
        internal virtual (Vector3 min, Vector3 max) Box() => (transform.position, transform.position);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 Center => transform.TransformPoint(center);
        internal float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override (Vector3, Vector3) Box() => (Center - Vector3.one * Radius, Center + Vector3.one * Radius);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override (Vector3, Vector3) Box()
        {
            var c = transform.TransformPoint(center);
            var s = Vector3.Scale(size, transform.lossyScale) / 2;
            var r = transform.rotation; // the rotated box's world bounds, as Collider.bounds gives them
            s = Abs(r * new Vector3(s.x, 0, 0)) + Abs(r * new Vector3(0, s.y, 0)) + Abs(r * new Vector3(0, 0, s.z));
            return (c - s, c + s);
        }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
                return (sa.Center - sb.Center).magnitude <= sa.Radius + sb.Radius;
            if (b is SphereCollider) (a, b) = (b, a);
            var (bmin, bmax) = b.Box();
            if (a is SphereCollider s)
            {
                var c = s.Center;
                var p = new Vector3(Mathf.Clamp(c.x, bmin.x, bmax.x), Mathf.Clamp(c.y, bmin.y, bmax.y), Mathf.Clamp(c.z, bmin.z, bmax.z));
                return (p - c).magnitude <= s.Radius;
            }
            // Boxes are tested by the axis-aligned world bounds of the rotated box, for overlaps
            // and rays alike, where Unity uses the oriented box.
            var (amin, amax) = a.Box();
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        /// <summary>One fixed step: raises OnTriggerEnter/Stay/Exit on both objects of each overlapping pair.</summary>
        internal static void Step()
        {
            var live = Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    if (live[i].gameObject != live[j].gameObject && Overlap(live[i], live[j]))
                        now.Add(live[i].GetInstanceID() < live[j].GetInstanceID() ? (live[i], live[j]) : (live[j], live[i]));
            foreach (var p in contacts.ToArray())
                if (!now.Contains(p)) { contacts.Remove(p); Raise(p, "OnTriggerExit"); }
            foreach (var p in now)
                if (p.Item1.Live && p.Item2.Live) Raise(p, contacts.Add(p) ? "OnTriggerEnter" : "OnTriggerStay");
        }

        static void Raise((Collider a, Collider b) p, string message)
        {
            Send(p.a, p.b, message);
            Send(p.b, p.a, message);
        }

        static void Send(Collider self, Collider other, string message)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy) return;
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Engine.Call(mb, message, other);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float best = maxDistance;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // A ray starting inside a collider hits it here, at distance 0 for a box and at
                // the far side for a sphere, whereas Unity's Raycast does not detect colliders the
                // ray starts inside.
                float d = c is SphereCollider s ? HitSphere(ray, s.Center, s.Radius) : HitBox(ray, c.Box());
                if (d >= 0 && d <= best) { best = d; hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c }; }
            }
            return hit.collider != null;
        }

        static float HitSphere(Ray r, Vector3 c, float rad)
        {
            var oc = r.origin - c;
            float b = Vector3.Dot(oc, r.direction), disc = b * b - (oc.sqrMagnitude - rad * rad);
            if (disc < 0) return -1;
            float t = -b - Mathf.Sqrt(disc);
            return t >= 0 ? t : -b + Mathf.Sqrt(disc);
        }

        static float HitBox(Ray r, (Vector3 min, Vector3 max) b)
        {
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(r.direction[i]) < 1e-8f) { if (r.origin[i] < b.min[i] || r.origin[i] > b.max[i]) return -1; continue; }
                float t1 = (b.min[i] - r.origin[i]) / r.direction[i], t2 = (b.max[i] - r.origin[i]) / r.direction[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax ? tmin : -1;
        }
    }

    /// <summary>A pinhole camera looking along its forward axis; screen origin bottom-left, as in Unity.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
        float Focal => Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
            return new Vector3(Screen.width / 2f + v.x / z * Focal, Screen.height / 2f + v.y / z * Focal, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            var dir = new Vector3((s.x - Screen.width / 2f) / Focal, (s.y - Screen.height / 2f) / Focal, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }
}
