// Stand-in for Unity's Collider, BoxCollider, SphereCollider and CapsuleCollider
// (plain shapes: oriented boxes, spheres, capsules; see README.md "Stand-ins").
using System;

namespace UnityEngine
{
    // An oriented box in world space: centre, three unit axes and half extents along them.
    internal struct Obb
    {
        public Vector3 c, h, a0, a1, a2;

        public Obb(Vector3 center, Quaternion r, Vector3 halfExtents)
        {
            c = center;
            a0 = r * Vector3.right;
            a1 = r * Vector3.up;
            a2 = r * Vector3.forward;
            h = halfExtents;
        }

        public Obb(Transform t, Vector3 center, Vector3 size)
            : this(t.TransformPoint(center), t.rotation, Abs(Vector3.Scale(size, t.lossyScale)) * 0.5f)
        {
        }

        static Vector3 Abs(Vector3 v) => new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z));

        public Vector3 Axis(int i) => i == 0 ? a0 : i == 1 ? a1 : a2;

        public Vector3 Local(Vector3 p)
        {
            var d = p - c;
            return new Vector3(Vector3.Dot(d, a0), Vector3.Dot(d, a1), Vector3.Dot(d, a2));
        }

        // Half width of the box projected on a unit axis.
        public float Radius(Vector3 n) => h.x * MathF.Abs(Vector3.Dot(a0, n)) + h.y * MathF.Abs(Vector3.Dot(a1, n)) + h.z * MathF.Abs(Vector3.Dot(a2, n));

        public Vector3 Closest(Vector3 p)
        {
            var l = Local(p);
            return c + a0 * Math.Clamp(l.x, -h.x, h.x) + a1 * Math.Clamp(l.y, -h.y, h.y) + a2 * Math.Clamp(l.z, -h.z, h.z);
        }

        // Ray (unit direction) against the box grown by r; no hit when the origin starts inside (as Unity).
        public bool Ray(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
        {
            var lo = Local(o);
            float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
            n = Vector3.zero;
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                // The cast radius r is added to each half extent, so a sphere cast meets a box
                // grown by r with sharp edges and corners. Unity sweeps an exact sphere, which
                // gives a rounded outline, so near an edge or corner this stub can report a hit
                // earlier than Unity, or report one where Unity reports none.
                float p = lo[i], dd = Vector3.Dot(d, Axis(i)), e = h[i] + r;
                if (MathF.Abs(dd) < 1e-8f)
                {
                    if (MathF.Abs(p) > e)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-e - p) / dd, t2 = (e - p) / dd;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > tin)
                {
                    tin = t1;
                    n = Axis(i) * (dd > 0 ? -1f : 1f);
                }
                tout = MathF.Min(tout, t2);
            }
            t = tin;
            return tin >= 0f && tin <= tout;
        }

        // Separating axis test of two boxes.
        public static bool Overlap(Obb a, Obb b)
        {
            var d = b.c - a.c;
            for (int i = 0; i < 3; i++)
            {
                if (Apart(a, b, d, a.Axis(i)) || Apart(a, b, d, b.Axis(i)))
                {
                    return false;
                }
                for (int j = 0; j < 3; j++)
                {
                    var x = Vector3.Cross(a.Axis(i), b.Axis(j));
                    if (x.sqrMagnitude > 1e-6f && Apart(a, b, d, x.normalized))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        static bool Apart(Obb a, Obb b, Vector3 d, Vector3 n) => MathF.Abs(Vector3.Dot(d, n)) > a.Radius(n) + b.Radius(n);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;

        // The oriented box of the shape (exact for boxes, enclosing for spheres and capsules).
        internal virtual Obb Box => new Obb(transform, Vector3.zero, Vector3.one);

        internal void Aabb(out Vector3 min, out Vector3 max)
        {
            var b = Box;
            var e = new Vector3(b.Radius(Vector3.right), b.Radius(Vector3.up), b.Radius(Vector3.forward));
            min = b.c - e;
            max = b.c + e;
        }

        internal virtual Vector3 ClosestPoint(Vector3 p) => Box.Closest(p);

        // Cast of a sphere of radius r (0 for a ray) along the unit direction d.
        internal virtual bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n) => Box.Ray(o, d, r, out t, out n);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!Live || !Cast(ray.origin, ray.direction, 0f, out float t, out Vector3 n) || t > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(t), normal = n, distance = t };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Obb Box => new Obb(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        internal float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            }
        }

        internal override Obb Box => new Obb(WorldCenter, transform.rotation, Vector3.one * WorldRadius);

        internal override Vector3 ClosestPoint(Vector3 p) => Shapes.OnSphere(WorldCenter, WorldRadius, p);

        internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n) => Shapes.RaySphere(o, d, WorldCenter, WorldRadius + r, out t, out n);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        // World segment ends and radius.
        internal void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            var s = transform.lossyScale;
            float along = MathF.Abs(s[direction]);
            r = radius * MathF.Max(MathF.Abs(s[(direction + 1) % 3]), MathF.Abs(s[(direction + 2) % 3]));
            var axis = Vector3.zero;
            axis[direction] = 1f;
            var c = transform.TransformPoint(center);
            var half = transform.rotation * axis * MathF.Max(0f, height * along * 0.5f - r);
            a = c - half;
            b = c + half;
        }

        internal override Obb Box
        {
            get
            {
                // Overlap queries, trigger tests and contact tests all use Box, so they treat the
                // capsule as this full box. Near its rounded ends the capsule therefore counts as
                // touching where Unity's exact capsule shape would not.
                var size = Vector3.one * (2f * radius);
                size[direction] = MathF.Max(height, 2f * radius);
                return new Obb(transform, center, size);
            }
        }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Segment(out var a, out var b, out float r);
            return Shapes.OnSphere(Shapes.OnSegment(a, b, p), r, p);
        }

        internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
        {
            Segment(out var a, out var b, out float cr);
            return Shapes.RayCapsule(o, d, a, b, cr + r, out t, out n);
        }
    }

    internal static class Shapes
    {
        public static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            var ab = b - a;
            float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Math.Clamp(Vector3.Dot(p - a, ab) / l, 0f, 1f);
        }

        // Closest point of a solid sphere to p (p itself when inside).
        public static Vector3 OnSphere(Vector3 c, float r, Vector3 p)
        {
            var d = p - c;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }

        public static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out Vector3 n)
        {
            var m = o - c;
            float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = b * b - cc;
            t = -b - MathF.Sqrt(MathF.Max(disc, 0f));
            n = (o + d * t - c).normalized;
            return cc > 0f && disc >= 0f && t >= 0f;
        }

        public static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 n)
        {
            t = float.PositiveInfinity;
            n = Vector3.zero;
            if ((o - OnSegment(a, b, o)).sqrMagnitude <= r * r)
            {
                return false;
            }
            foreach (var c in new[] { a, b })
            {
                if (RaySphere(o, d, c, r, out float ts, out Vector3 ns) && ts < t)
                {
                    t = ts;
                    n = ns;
                }
            }
            var ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                var axis = ab / len;
                var dp = d - axis * Vector3.Dot(d, axis);
                var m = o - a;
                m -= axis * Vector3.Dot(m, axis);
                float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(m, dp), qc = m.sqrMagnitude - r * r, disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float tc = (-qb - MathF.Sqrt(disc)) / (2f * qa);
                    var p = o + d * tc;
                    float s = Vector3.Dot(p - a, axis);
                    if (tc >= 0f && tc < t && s >= 0f && s <= len)
                    {
                        t = tc;
                        n = (p - (a + axis * s)).normalized;
                    }
                }
            }
            return t < float.PositiveInfinity;
        }
    }
}
