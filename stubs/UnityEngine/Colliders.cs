// Stand-in for the Unity engine's colliders (Collider, BoxCollider, SphereCollider, CapsuleCollider).
// Shapes are kept plain: boxes are oriented boxes, spheres are spheres, capsules are treated as their bounding box.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger;

        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();

        // world axis-aligned box around the shape
        public Bounds bounds
        {
            // The box is computed even when the collider is disabled; Unity gives an empty box for
            // a disabled collider or an inactive object.
            get
            {
                GetBox(out Vector3 c, out Quaternion r, out Vector3 h);
                Vector3 e = new Vector3(
                    Math.Abs((r * Vector3.right).x) * h.x + Math.Abs((r * Vector3.up).x) * h.y + Math.Abs((r * Vector3.forward).x) * h.z,
                    Math.Abs((r * Vector3.right).y) * h.x + Math.Abs((r * Vector3.up).y) * h.y + Math.Abs((r * Vector3.forward).y) * h.z,
                    Math.Abs((r * Vector3.right).z) * h.x + Math.Abs((r * Vector3.up).z) * h.y + Math.Abs((r * Vector3.forward).z) * h.z);
                return new Bounds(c, e * 2f);
            }
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            if (this is SphereCollider s)
            {
                s.GetSphere(out Vector3 sc, out float sr);
                Vector3 d = position - sc;
                return d.magnitude <= sr ? position : sc + d.normalized * sr;
            }
            GetBox(out Vector3 c, out Quaternion r, out Vector3 h);
            Vector3 l = Quaternion.Inverse(r) * (position - c);
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return c + r * l;
        }

        // oriented box in world space: centre, rotation, half extents
        internal virtual void GetBox(out Vector3 center, out Quaternion rotation, out Vector3 halfExtents)
        {
            center = transform.position; rotation = transform.rotation; halfExtents = Vector3.zero;
        }

        internal static Vector3 LossyScale(Transform t)
        {
            Vector3 s = Vector3.one;
            for (; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
            return s;
        }
        internal Vector3 WorldPoint(Vector3 local) => transform.position + transform.rotation * Vector3.Scale(LossyScale(transform), local);
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        // ray hit against the shape; distance from the ray origin; a ray starting inside does not hit
        internal virtual bool Raycast(Ray ray, out float distance)
        {
            GetBox(out Vector3 c, out Quaternion r, out Vector3 h);
            Quaternion inv = Quaternion.Inverse(r);
            Ray local = new Ray(inv * (ray.origin - c), inv * ray.direction);
            var box = new Bounds(Vector3.zero, h * 2f);
            distance = 0;
            return !box.Contains(local.origin) && box.IntersectRay(local, out distance); // like Unity: not from inside
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override void GetBox(out Vector3 c, out Quaternion r, out Vector3 h)
        {
            c = WorldPoint(center); r = transform.rotation; h = Vector3.Scale(Abs(LossyScale(transform)), size) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal void GetSphere(out Vector3 c, out float r)
        {
            Vector3 s = Abs(LossyScale(transform));
            c = WorldPoint(center); r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
        }
        internal override void GetBox(out Vector3 c, out Quaternion r, out Vector3 h)
        {
            GetSphere(out c, out float rad); r = Quaternion.identity; h = new Vector3(rad, rad, rad);
        }
        internal override bool Raycast(Ray ray, out float distance)
        {
            GetSphere(out Vector3 c, out float r);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            distance = 0;
            if (q <= 0) return false; // like Unity: not from inside
            float disc = b * b - q;
            if (b > 0 || disc < 0) return false;
            distance = -b - (float)Math.Sqrt(disc);
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1; // 0 x, 1 y, 2 z
        /// <summary>
        /// A capsule counts as its box here, so ClosestPoint and Raycast reach the box corners,
        /// beyond the rounded ends that Unity's capsule has.
        /// </summary>
        internal override void GetBox(out Vector3 c, out Quaternion r, out Vector3 h)
        {
            c = WorldPoint(center); r = transform.rotation;
            Vector3 local = new Vector3(radius, radius, radius);
            local[direction] = Math.Max(height * 0.5f, radius);
            h = Vector3.Scale(Abs(LossyScale(transform)), local);
        }
    }
}
