// A stand-in for Unity's physics with axis-aligned boxes: colliders, rays, bodies and triggers. It is not Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        int version = -1;
        internal int slot = -1;
        Vector3 min, max;

        internal virtual Vector3 HalfSize => Vector3.zero;
        internal virtual Vector3 Center => Vector3.zero;
        internal bool Usable => !destroyed && enabled && gameObject.activeInHierarchy;

        /// <summary>
        /// Only the centre follows rotation; the half-size is scaled but never rotated, so a turned
        /// box stays axis-aligned, whereas Unity's BoxCollider turns with its transform.
        /// </summary>
        internal void Bounds(out Vector3 low, out Vector3 high)
        {
            if (version != transform.version)
            {
                Vector3 c = transform.TransformPoint(Center);
                Vector3 s = Vector3.Scale(HalfSize, transform.lossyScale);
                Vector3 h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                min = c - h;
                max = c + h;
                version = transform.version;
            }
            low = min;
            high = max;
        }
        internal void Changed() => version = -1;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 boxCenter, boxSize = Vector3.one;
        public Vector3 center { get { return boxCenter; } set { boxCenter = value; Changed(); } }
        public Vector3 size { get { return boxSize; } set { boxSize = value; Changed(); } }
        internal override Vector3 Center => boxCenter;
        internal override Vector3 HalfSize => boxSize / 2;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2;
        public bool isGrounded { get; private set; }
        internal override Vector3 HalfSize => new Vector3(radius, height / 2, radius);

        // Moves by the motion, stopping at solid colliders; isGrounded tells whether it stood on one.
        public void Move(Vector3 motion)
        {
            // Move returns nothing here, while Unity's returns CollisionFlags; and isGrounded
            // keeps its old value when the motion has no vertical part.
            if (!enabled) return;
            transform.position += Physics.Sweep(this, motion, null, out bool below);
            if (motion.y != 0) isGrounded = below;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        /// <summary>
        /// Mass plays no part and the change lands on velocity at once, unlike Unity's default
        /// ForceMode.Force, which divides by mass and applies in the physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    /// <summary>
    /// Carries only the other collider, without the contacts, impulse or relative velocity of
    /// Unity's Collision.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers = true;
        const float Skin = 0.001f, Eps = 0.01f;
        internal static readonly HashSet<Rigidbody> bodies = new HashSet<Rigidbody>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> colliding = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            bodies.Clear();
            touching.Clear();
            colliding.Clear();
        }

        static bool Hits(Collider c, QueryTriggerInteraction q) => !c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

        // The nearest hit along the ray; colliders that the ray starts inside are skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Engine.colliders)
            {
                if (!c.Usable || (layerMask & (1 << c.gameObject.layer)) == 0 || !Hits(c, queryTriggerInteraction)) continue;
                c.Bounds(out Vector3 min, out Vector3 max);
                if (Inside(origin, min, max)) continue;
                float near = 0, far = best;
                int axis = -1;
                for (int a = 0; a < 3 && near <= far; a++)
                {
                    if (Math.Abs(dir[a]) < 1e-9f)
                    {
                        if (origin[a] < min[a] || origin[a] > max[a]) far = -1;
                        continue;
                    }
                    float t1 = (min[a] - origin[a]) / dir[a], t2 = (max[a] - origin[a]) / dir[a];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near) { near = t1; axis = a; }
                    far = Math.Min(far, t2);
                }
                if (axis < 0 || near > far) continue;
                Vector3 normal = Vector3.zero;
                normal[axis] = -Math.Sign(dir[axis]);
                hitInfo = new RaycastHit { point = origin + dir * near, normal = normal, distance = near, collider = c };
                best = near;
                found = true;
            }
            return found;
        }

        /// <summary>
        /// Takes no layer mask or orientation and tests every layer, whereas Unity's CheckBox by
        /// default leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents)
        {
            foreach (Collider c in Engine.colliders)
            {
                if (!c.Usable || !Hits(c, QueryTriggerInteraction.UseGlobal)) continue;
                c.Bounds(out Vector3 min, out Vector3 max);
                if (Overlap(center - halfExtents, center + halfExtents, min, max)) return true;
            }
            return false;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) => p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            for (int a = 0; a < 3; a++)
            {
                if (aMin[a] >= bMax[a] - 1e-4f || aMax[a] <= bMin[a] + 1e-4f) return false;
            }
            return true;
        }

        // Moves a collider's box along y, x and z in turn, stopping each axis at the first solid collider.
        internal static Vector3 Sweep(Collider self, Vector3 motion, List<Collider> hits, out bool below)
        {
            below = false;
            self.Bounds(out Vector3 min, out Vector3 max);
            Vector3 reachMin = min + new Vector3(Math.Min(0, motion.x), Math.Min(0, motion.y), Math.Min(0, motion.z)) - Vector3.one;
            Vector3 reachMax = max + new Vector3(Math.Max(0, motion.x), Math.Max(0, motion.y), Math.Max(0, motion.z)) + Vector3.one;
            List<(Collider, Vector3, Vector3)> near = new List<(Collider, Vector3, Vector3)>();
            foreach (Collider c in Engine.colliders)
            {
                if (c.isTrigger || c.gameObject == self.gameObject || !c.Usable) continue;
                c.Bounds(out Vector3 cMin, out Vector3 cMax);
                if (Overlap(reachMin, reachMax, cMin, cMax)) near.Add((c, cMin, cMax));
            }
            Vector3 moved = Vector3.zero;
            foreach (int a in new[] { 1, 0, 2 })
            {
                float d = motion[a];
                if (d == 0) continue;
                int b = (a + 1) % 3, e = (a + 2) % 3;
                foreach ((Collider c, Vector3 cMin, Vector3 cMax) in near)
                {
                    if (min[b] >= cMax[b] - Eps || max[b] <= cMin[b] + Eps || min[e] >= cMax[e] - Eps || max[e] <= cMin[e] + Eps) continue;
                    if (d > 0 && max[a] <= cMin[a] + Eps && max[a] + d > cMin[a] - Skin)
                    {
                        d = Math.Max(0, cMin[a] - max[a] - Skin);
                        hits?.Add(c);
                    }
                    else if (d < 0 && min[a] >= cMax[a] - Eps && min[a] + d < cMax[a] + Skin)
                    {
                        d = Math.Min(0, cMax[a] - min[a] + Skin);
                        hits?.Add(c);
                        if (a == 1) below = true;
                    }
                }
                min[a] += d;
                max[a] += d;
                moved[a] = d;
            }
            return moved;
        }

        // One physics step: bodies move by their velocity, then collision and trigger messages go to both sides.
        internal static void Step(float dt)
        {
            HashSet<(Collider, Collider)> collidingNow = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody rb in bodies.ToArray())
            {
                if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                // Gravity is fixed at 9.81 downward; Unity uses the settable Physics.gravity.
                if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f, 0) * dt;
                Vector3 motion = rb.velocity * dt;
                Collider solid = rb.gameObject.components.OfType<Collider>().FirstOrDefault(c => !c.isTrigger);
                if (solid == null)
                {
                    rb.transform.position += motion;
                    continue;
                }
                List<Collider> hits = new List<Collider>();
                Vector3 moved = Sweep(solid, motion, hits, out _);
                for (int a = 0; a < 3; a++)
                {
                    if (moved[a] != motion[a]) rb.velocity = new Vector3(a == 0 ? 0 : rb.velocity.x, a == 1 ? 0 : rb.velocity.y, a == 2 ? 0 : rb.velocity.z);
                }
                rb.transform.position += moved;
                foreach (Collider other in hits)
                {
                    // Only OnCollisionEnter is sent; this stub never sends the OnCollisionStay and
                    // OnCollisionExit that Unity does.
                    if (collidingNow.Add(Pair(solid, other)) && !colliding.Contains(Pair(solid, other)))
                    {
                        Engine.SendAll(solid.gameObject, "OnCollisionEnter", new Collision { collider = other });
                        Engine.SendAll(other.gameObject, "OnCollisionEnter", new Collision { collider = solid });
                    }
                }
            }
            colliding = collidingNow;

            HashSet<GameObject> moving = new HashSet<GameObject>(bodies.Select(b => b.gameObject));
            List<(Collider, Vector3, Vector3)> all = new List<(Collider, Vector3, Vector3)>();
            foreach (Collider c in Engine.colliders)
            {
                if (!c.Usable) continue;
                c.Bounds(out Vector3 min, out Vector3 max);
                all.Add((c, min, max));
                if (c is CharacterController) moving.Add(c.gameObject);
            }
            HashSet<(Collider, Collider)> touchingNow = new HashSet<(Collider, Collider)>();
            foreach ((Collider m, Vector3 mMin, Vector3 mMax) in all)
            {
                if (!moving.Contains(m.gameObject)) continue;
                foreach ((Collider o, Vector3 oMin, Vector3 oMax) in all)
                {
                    if (o.gameObject != m.gameObject && (m.isTrigger || o.isTrigger) && Overlap(mMin, mMax, oMin, oMax)) touchingNow.Add(Pair(m, o));
                }
            }
            foreach ((Collider a, Collider b) in touchingNow)
            {
                if (!a.Usable || !b.Usable) continue;
                string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                Engine.SendAll(a.gameObject, message, b);
                Engine.SendAll(b.gameObject, message, a);
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (touchingNow.Contains((a, b)) || !a.Usable || !b.Usable) continue;
                Engine.SendAll(a.gameObject, "OnTriggerExit", b);
                Engine.SendAll(b.gameObject, "OnTriggerExit", a);
            }
            touching = touchingNow;
        }

        static (Collider, Collider) Pair(Collider a, Collider b) => a.id < b.id ? (a, b) : (b, a);
    }
}
