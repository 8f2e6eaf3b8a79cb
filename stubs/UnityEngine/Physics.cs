// Stand-in for the Unity engine's physics (Physics queries, RaycastHit, Collision) and its simulation step.
// Kept plain: Step moves rigid bodies by their velocity, then finds overlapping colliders (boxes, spheres, capsules as boxes),
// raises OnTriggerEnter/OnTriggerExit and OnCollisionEnter like Unity (a pair needs a rigid body) and pushes dynamic bodies out of solids.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only collider, point and distance are carried; Unity's RaycastHit also has a surface normal,
    /// rigid body and more.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>
    /// Only the other collider is carried; Unity's Collision also gives contact points, relative
    /// velocity and impulse.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (a == null || b == null) return;
            if (ignore) { ignoredPairs.Add((a, b)); ignoredPairs.Add((b, a)); }
            else { ignoredPairs.Remove((a, b)); ignoredPairs.Remove((b, a)); }
        }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
            else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
        }

        static IEnumerable<Collider> Active(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (var c in Active(layerMask))
            {
                if (c.Raycast(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                    found = true;
                }
            }
            return found;
        }

        // colliders whose world bounds touch the box (orientation taken as given by the caller: identity)
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = AllLayers)
        {
            // The orientation argument is ignored and colliders are tested only by their world
            // bounds; Unity tests the rotated box against each collider's real shape.
            var box = new Bounds(center, halfExtents * 2f);
            int n = 0;
            foreach (var c in Active(layerMask))
            {
                if (n >= results.Length) break;
                if (Touch(box, c.bounds)) results[n++] = c;
            }
            return n;
        }

        // one simulation step; called by Engine.Step after FixedUpdate
        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt);

            var colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var boxes = colliders.Select(c => c.bounds).ToArray();
            var newTriggers = new HashSet<(Collider, Collider)>();
            var newContacts = new HashSet<(Collider, Collider)>();
            var enterTriggers = new List<(Collider, Collider)>();
            var enterContacts = new List<(Collider, Collider)>();

            for (int i = 0; i < colliders.Length; i++)
            {
                if (bodies[i] == null) continue;                   // static pairs never touch: every pair has a body in a
                for (int j = 0; j < colliders.Length; j++)
                {
                    if (j == i || (bodies[j] != null && j < i)) continue;
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == rb) continue;                        // parts of one body
                    if (!Touch(boxes[i], boxes[j]) || !Overlap(a, b)) continue;
                    if (ignoredPairs.Contains((a, b)) || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    var key = Key(a, b);
                    if (a.isTrigger || b.isTrigger)
                    {
                        newTriggers.Add(key);
                        if (!triggerPairs.Contains(key)) enterTriggers.Add(key);
                        continue;
                    }
                    bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
                    if (!dynA && !dynB) continue;
                    newContacts.Add(key);
                    if (!contactPairs.Contains(key)) enterContacts.Add(key);
                    PushApart(a, dynA ? ra : null, b, dynB ? rb : null);
                }
            }

            var exits = triggerPairs.Where(p => !newTriggers.Contains(p) && Alive(p.Item1) && Alive(p.Item2)).ToList();
            triggerPairs = newTriggers;
            contactPairs = newContacts;

            // Only enter messages and trigger exits are sent; Unity also sends OnTriggerStay,
            // OnCollisionStay and OnCollisionExit.
            foreach (var (a, b) in enterTriggers) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
            foreach (var (a, b) in exits) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
            foreach (var (a, b) in enterContacts)
            {
                Send(a, "OnCollisionEnter", new Collision { collider = b });
                Send(b, "OnCollisionEnter", new Collision { collider = a });
            }
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.GetHashCode() <= b.GetHashCode() ? (a, b) : (b, a);
        static bool Alive(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        // to the collider's object and, like Unity, to the object of its rigid body when that is a parent
        static void Send(Collider c, string message, object arg)
        {
            if (!Alive(c)) return;
            c.gameObject.SendMessage(message, arg);
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(message, arg);
        }

        // the boxes share some volume (faces that only touch do not count)
        const float Skin = 1e-4f;
        static bool Touch(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            for (int i = 0; i < 3; i++) if (amin[i] >= bmax[i] - Skin || bmin[i] >= amax[i] - Skin) return false;
            return true;
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                sa.GetSphere(out Vector3 ca, out float ra); sb.GetSphere(out Vector3 cb, out float rb);
                return (ca - cb).sqrMagnitude < (ra + rb) * (ra + rb);
            }
            if (a is SphereCollider s1) return SphereTouches(s1, b);
            if (b is SphereCollider s2) return SphereTouches(s2, a);
            return true; // boxes: the world bounds already overlap
        }
        static bool SphereTouches(SphereCollider s, Collider other)
        {
            s.GetSphere(out Vector3 c, out float r);
            return (other.ClosestPoint(c) - c).sqrMagnitude < r * r;
        }

        // smallest axis-aligned move that separates the world bounds, shared between the dynamic bodies
        static void PushApart(Collider a, Rigidbody ra, Collider b, Rigidbody rb)
        {
            // Separation uses the axis-aligned world bounds even for spheres and rotated boxes;
            // Unity's solver resolves against the exact shapes.
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 best = Vector3.zero;
            float bestDepth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float up = bb.max[i] - ba.min[i], down = ba.max[i] - bb.min[i];
                float depth = Math.Min(up, down);
                if (depth <= Skin) return;
                if (depth < bestDepth) { bestDepth = depth; best = Vector3.zero; best[i] = up < down ? depth : -depth; }
            }
            if (ra != null && rb != null) { Move(ra, best * 0.5f); Move(rb, -best * 0.5f); }
            else if (ra != null) Move(ra, best);
            else Move(rb, -best);
        }
        static void Move(Rigidbody body, Vector3 delta)
        {
            if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0) delta.x = 0;
            if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) delta.y = 0;
            if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) delta.z = 0;
            body.transform.position += delta;
            Vector3 n = delta.normalized;
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0) body.velocity -= n * into;
        }
    }
}
