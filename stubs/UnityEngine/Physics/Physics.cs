// Stand-in for Unity's UnityEngine.Physics, RaycastHit, Collision, ContactPoint and QueryTriggerInteraction
// (plain queries, bodies and trigger/collision messages; see README.md "Stand-ins").
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's third value, Collide, does not exist here. UseGlobal lets queries hit triggers,
    /// which matches Unity's default Physics.queriesHitTriggers of true.
    /// </summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    /// <summary>
    /// This class carries only the other collider and one contact. Unity's Collision also exposes
    /// members such as gameObject, rigidbody and relativeVelocity, which this stub does not have.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }

        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> triggers = new(), touching = new();
        static List<Collider> cache = new();
        static int cacheFrame = -1, cacheCount;

        internal static void ResetStandIn()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            triggers = new();
            touching = new();
            cache = new();
            cacheFrame = -1;
        }

        // Every collider of the live objects, gathered once a frame (again when objects were created since).
        static List<Collider> Colliders()
        {
            if (cacheFrame != Time.frameCount || cacheCount != GameObject.live.Count)
            {
                cache = new List<Collider>();
                foreach (var g in GameObject.All)
                {
                    foreach (var c in g.components)
                    {
                        if (c is Collider col)
                        {
                            cache.Add(col);
                        }
                    }
                }
                cacheFrame = Time.frameCount;
                cacheCount = GameObject.live.Count;
            }
            return cache;
        }

        static IEnumerable<Collider> Candidates(int mask, QueryTriggerInteraction q)
        {
            foreach (var c in Colliders())
            {
                if ((mask & (1 << c.gameObject.layer)) != 0 && (q != QueryTriggerInteraction.Ignore || !c.isTrigger) && c.Live)
                {
                    yield return c;
                }
            }
        }

        static List<RaycastHit> Cast(Vector3 o, Vector3 d, float r, float max, int mask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            if (d.sqrMagnitude < 1e-12f)
            {
                return hits;
            }
            d = d.normalized;
            foreach (var c in Candidates(mask, q))
            {
                if (c.Cast(o, d, r, out float t, out Vector3 n) && t <= max)
                {
                    hits.Add(new RaycastHit { collider = c, distance = t, normal = n, point = o + d * t - n * r });
                }
            }
            return hits;
        }

        static bool Closest(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = default;
            foreach (var h in hits)
            {
                if (hit.collider == null || h.distance < hit.distance)
                {
                    hit = h;
                }
            }
            return hit.collider != null;
        }

        static int Fill<T>(List<T> found, T[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Closest(Cast(origin, direction, 0f, maxDistance, layerMask, q), out hitInfo);

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Fill(Cast(origin, direction, 0f, maxDistance, layerMask, q), results);

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, q);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Closest(Cast(origin, direction, radius, maxDistance, layerMask, q), out hitInfo);

        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Fill(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, q), results);

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = ~0,
            QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var found = new List<Collider>();
            foreach (var c in Candidates(layerMask, q))
            {
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return Fill(found, results);
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = ~0,
            QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var box = new Obb(center, orientation, halfExtents);
            var found = new List<Collider>();
            foreach (var c in Candidates(layerMask, q))
            {
                if (Overlaps(box, c))
                {
                    found.Add(c);
                }
            }
            return Fill(found, results);
        }

        static bool Overlaps(Obb box, Collider c)
        {
            if (c is SphereCollider s)
            {
                var p = s.WorldCenter;
                return (box.Closest(p) - p).sqrMagnitude <= s.WorldRadius * s.WorldRadius;
            }
            return Obb.Overlap(box, c.Box);
        }

        static bool Overlaps(Collider a, Collider b)
        {
            if (a is SphereCollider s)
            {
                var p = s.WorldCenter;
                return (b.ClosestPoint(p) - p).sqrMagnitude <= s.WorldRadius * s.WorldRadius;
            }
            return b is SphereCollider ? Overlaps(b, a) : Obb.Overlap(a.Box, b.Box);
        }

        // Smallest push (along either box's axes, or between sphere centres) that takes d out of s.
        static bool Penetration(Collider d, Collider s, out Vector3 push)
        {
            push = Vector3.zero;
            Obb db = d.Box, sb = s.Box;
            var axes = new[] { sb.a0, sb.a1, sb.a2, db.a0, db.a1, db.a2 };
            if (s is SphereCollider sphere)
            {
                var dir = db.c - sphere.WorldCenter;
                axes = new[] { dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up };
            }
            float best = float.PositiveInfinity;
            foreach (var n in axes)
            {
                float dist = Vector3.Dot(db.c - sb.c, n);
                float pen = db.Radius(n) + (s is SphereCollider sp ? sp.WorldRadius : sb.Radius(n)) - MathF.Abs(dist);
                if (pen <= 0f)
                {
                    return false;
                }
                if (pen < best)
                {
                    best = pen;
                    push = n * (dist < 0f ? -pen : pen);
                }
            }
            return true;
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static void Send(Collider c, string message, object arg)
        {
            if (c == null)
            {
                return;
            }
            c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject)
            {
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        static bool AabbOverlap(Vector3[] min, Vector3[] max, int i, int j) =>
            min[i].x <= max[j].x && min[j].x <= max[i].x && min[i].y <= max[j].y && min[j].y <= max[i].y && min[i].z <= max[j].z && min[j].z <= max[i].z;

        // Steps the bodies, pushes them out of static colliders and sends trigger and collision messages.
        public static void Simulate(float step)
        {
            foreach (var g in GameObject.All)
            {
                if (g.activeInHierarchy)
                {
                    foreach (var c in g.components)
                    {
                        (c as Rigidbody)?.Step(step);
                    }
                }
            }
            // Colliders with a body first: only pairs with at least one body are tested.
            var live = Colliders().Where(c => c.Live).Select(c => (c, rb: c.attachedRigidbody)).OrderBy(p => p.rb == null).ToList();
            var cols = live.Select(p => p.c).ToList();
            var rbs = live.Select(p => p.rb).ToList();
            int count = cols.Count, withBody = rbs.Count(r => r != null);
            var min = new Vector3[count];
            var max = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                cols[i].Aabb(out min[i], out max[i]);
            }
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowTouching = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider, Vector3)>();
            for (int i = 0; i < withBody; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if (ra == rb || !AabbOverlap(min, max, i, j))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Overlaps(a, b))
                        {
                            nowTriggers.Add(Key(a, b));
                        }
                        continue;
                    }
                    bool da = !ra.isKinematic, db = rb != null && !rb.isKinematic;
                    Vector3 normal;
                    if (da && db)
                    {
                        if (!Penetration(a, b, out Vector3 push))
                        {
                            continue;
                        }
                        // Two moving bodies: each moves half the way out of the other.
                        ra.transform.position += push * 0.5f;
                        // Mass plays no part in this split, and neither body's velocity changes.
                        // Unity's solver divides the correction by mass and alters both
                        // velocities.
                        rb.transform.position -= push * 0.5f;
                        for (int k = 0; k < withBody; k++)
                        {
                            if (rbs[k] == ra || rbs[k] == rb)
                            {
                                cols[k].Aabb(out min[k], out max[k]);
                            }
                        }
                        normal = push.normalized;
                    }
                    else if (da || db)
                    {
                        var (d, s, body) = da ? (a, b, ra) : (b, a, rb);
                        if (!Penetration(d, s, out Vector3 push))
                        {
                            continue;
                        }
                        body.transform.position += push;
                        normal = push.normalized;
                        // Only the velocity component into the static surface is removed, with no
                        // bounce and no friction. Unity applies the bounciness and friction of the
                        // colliders' physic materials.
                        float vn = Vector3.Dot(body.velocity, normal);
                        if (vn < 0f)
                        {
                            body.velocity -= normal * vn;
                        }
                        for (int k = 0; k < withBody; k++)
                        {
                            if (rbs[k] == body)
                            {
                                cols[k].Aabb(out min[k], out max[k]);
                            }
                        }
                        if (!da)
                        {
                            normal = -normal;
                        }
                    }
                    else
                    {
                        continue;
                    }
                    // Only the first step of contact is reported. This stub never sends
                    // OnCollisionStay or OnCollisionExit, which Unity sends while bodies keep
                    // touching and after they part.
                    if (nowTouching.Add(Key(a, b)) && !touching.Contains(Key(a, b)))
                    {
                        entered.Add((a, b, normal));
                    }
                }
            }
            var before = triggers;
            triggers = nowTriggers;
            touching = nowTouching;
            // Pairs that stay overlapping get no OnTriggerStay here, unlike in Unity.
            foreach (var (a, b) in nowTriggers)
            {
                if (!before.Contains((a, b)))
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
            }
            foreach (var (a, b) in before)
            {
                if (!nowTriggers.Contains((a, b)) && a.Live && b.Live)
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            }
            // normal points from b towards a.
            foreach (var (a, b, n) in entered)
            {
                // Each collision carries a single contact: the point on b that lies closest to the
                // centre of a's box. Unity reports every contact point of the pair.
                var p = b.ClosestPoint(a.Box.c);
                Send(a, "OnCollisionEnter", new Collision { collider = b, contacts = new[] { new ContactPoint { point = p, normal = n } } });
                Send(b, "OnCollisionEnter", new Collision { collider = a, contacts = new[] { new ContactPoint { point = p, normal = -n } } });
            }
        }
    }
}
