// Stand-in for the engine's 2D physics (UnityEngine): Rigidbody2D, circle and box colliders, collision and
// trigger messages, LayerMask, Physics2D queries. Bodies move by velocity, forces and gravity; there is no
// collision response.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Physics2D.Step advances each non-kinematic body on an active object by gravity, accumulated
    /// force and drag, then tests every pair of enabled colliders for overlap through their world
    /// Shapes. Overlapping pairs are kept in a dictionary whose key ignores order, and each is
    /// stamped with a step counter. A pair seen for the first time gets an Enter message, a trigger
    /// pair seen again gets Stay, and a pair whose stamp falls behind is removed and gets Exit.
    /// Raycast and OverlapCircleAll test the same Shapes against a ray or a circle, filtered by
    /// layer mask.
    /// </summary>
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool useAutoMass;
        private float _mass = 1f;
        private Vector2 force;

        /// <summary>With useAutoMass: the area of the attached colliders (scaled) times their density.</summary>
        public float mass
        {
            get
            {
                if (!useAutoMass)
                    return _mass;
                float m = 0;
                foreach (var c in transform.GetComponentsInChildren<Collider2D>())
                    if (c.attachedRigidbody == this && c.enabled)
                        m += c.WorldShape().Area * c.density;
                return m;
            }
            set { _mass = value; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic)
                return;
            if (mode == ForceMode2D.Impulse)
                velocity += force / MathF.Max(mass, 0.0001f);
            else
                this.force += force;
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / MathF.Max(mass, 0.0001f)) * dt;
                velocity *= 1f / (1f + dt * drag);
                if (velocity.x != 0 || velocity.y != 0)
                    transform.position += new Vector3(velocity.x * dt, velocity.y * dt, 0);
                // Spin is never damped here, while Unity also applies the body's angular drag
                // (0.05 by default).
                if (angularVelocity != 0)
                    transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + angularVelocity * dt);
            }
            force = new Vector2(0, 0);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public float density = 1f;

        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }

        internal virtual Shape WorldShape() { return Shape.Make(this, false, 0, 0, 0); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape WorldShape() { return Shape.Make(this, false, radius, 0, 0); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Shape WorldShape() { return Shape.Make(this, true, 0, size.x / 2, size.y / 2); }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        /// <summary>The incoming collider; otherCollider is the one receiving the message.</summary>
        public Collider2D collider;
        public Collider2D otherCollider;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];

        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        private int m_Mask;
        // Layer names are project settings: the host sets them (EngineHost.SetLayerName); a world reset keeps them.
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
        };

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        internal static void SetName(int layer, string name) { names[layer] = name; }

        public static int NameToLayer(string layerName)
        {
            foreach (var pair in names)
                if (pair.Value == layerName)
                    return pair.Key;
            return -1;
        }
    }

    /// <summary>A collider's world shape: a circle, or a box turned by the transform's z angle.</summary>
    internal struct Shape
    {
        public bool box;
        public Vector2 c, h;
        public float r, cos, sin, reach;

        public float Area { get { return box ? 4 * h.x * h.y : MathF.PI * r * r; } }

        public static Shape Make(Collider2D col, bool box, float radius, float hx, float hy)
        {
            var t = col.transform;
            float sx = 1, sy = 1;
            for (var p = t; p != null; p = p.parent)
            {
                sx *= p.localScale.x;
                sy *= p.localScale.y;
            }
            float a = t.eulerAngles.z * MathF.PI / 180f;
            var s = new Shape { box = box, cos = MathF.Cos(a), sin = MathF.Sin(a) };
            var pos = t.position;
            s.c = s.ToWorld(new Vector2(col.offset.x * sx, col.offset.y * sy)) + new Vector2(pos.x, pos.y);
            s.h = new Vector2(hx * MathF.Abs(sx), hy * MathF.Abs(sy));
            s.r = radius * MathF.Max(MathF.Abs(sx), MathF.Abs(sy));
            s.reach = box ? MathF.Sqrt(s.h.x * s.h.x + s.h.y * s.h.y) : s.r;
            return s;
        }

        // Rotation only (the centre is added by the callers that need it).
        Vector2 ToWorld(Vector2 l) { return new Vector2(l.x * cos - l.y * sin, l.x * sin + l.y * cos); }
        Vector2 ToLocalDir(Vector2 d) { return new Vector2(d.x * cos + d.y * sin, -d.x * sin + d.y * cos); }
        public Vector2 ToLocal(Vector2 p) { return ToLocalDir(p - c); }
        public Vector2 Point(Vector2 local) { return c + ToWorld(local); }
        public bool Inside(Vector2 p)
        {
            var l = ToLocal(p);
            return MathF.Abs(l.x) <= h.x + 1e-5f && MathF.Abs(l.y) <= h.y + 1e-5f;
        }

        public Vector2[] Corners()
        {
            return new[] { Point(new Vector2(-h.x, -h.y)), Point(new Vector2(h.x, -h.y)), Point(new Vector2(h.x, h.y)), Point(new Vector2(-h.x, h.y)) };
        }

        /// <summary>True when the shapes overlap; point is then a point of the overlap.</summary>
        public static bool Overlap(Shape a, Shape b, out Vector2 point)
        {
            point = a.c;
            var d = b.c - a.c;
            float reach = a.reach + b.reach;
            if (d.x * d.x + d.y * d.y > reach * reach)
                return false;
            if (!a.box && !b.box)
            {
                float dist = MathF.Sqrt(d.x * d.x + d.y * d.y);
                if (dist >= a.r + b.r)
                    return false;
                var n = dist > 0 ? d / dist : new Vector2(1, 0);
                point = a.c + n * ((dist - b.r + a.r) / 2);
                return true;
            }
            if (a.box != b.box)
            {
                var box = a.box ? a : b;
                var circle = a.box ? b : a;
                var l = box.ToLocal(circle.c);
                var cl = new Vector2(Math.Clamp(l.x, -box.h.x, box.h.x), Math.Clamp(l.y, -box.h.y, box.h.y));
                var off = l - cl;
                if (off.x * off.x + off.y * off.y >= circle.r * circle.r)
                    return false;
                point = box.Point(cl);
                return true;
            }
            // Two boxes: the vertices of their intersection are the corners of each inside the other and
            // the crossings of their edges; their average lies in the overlap.
            var ca = a.Corners();
            var cb = b.Corners();
            var sum = new Vector2(0, 0);
            int count = 0;
            for (int i = 0; i < 4; i++)
            {
                if (b.Inside(ca[i])) { sum += ca[i]; count++; }
                if (a.Inside(cb[i])) { sum += cb[i]; count++; }
                for (int j = 0; j < 4; j++)
                {
                    Vector2 p = ca[i], r = ca[(i + 1) % 4] - p, q = cb[j], s = cb[(j + 1) % 4] - q;
                    float den = r.x * s.y - r.y * s.x;
                    if (MathF.Abs(den) < 1e-9f)
                        continue;
                    var qp = q - p;
                    float t = (qp.x * s.y - qp.y * s.x) / den, u = (qp.x * r.y - qp.y * r.x) / den;
                    if (t >= 0 && t <= 1 && u >= 0 && u <= 1) { sum += p + r * t; count++; }
                }
            }
            if (count == 0)
                return false;
            point = sum / count;
            return true;
        }

        /// <summary>Distance along the unit direction dir from origin to the shape (0 when origin is inside).</summary>
        public bool Ray(Vector2 origin, Vector2 dir, out float t)
        {
            t = 0;
            if (!box)
            {
                var m = origin - c;
                float b = m.x * dir.x + m.y * dir.y, cc = m.x * m.x + m.y * m.y - r * r;
                if (cc <= 0)
                    return true;
                float disc = b * b - cc;
                t = -b - MathF.Sqrt(MathF.Max(disc, 0));
                return disc >= 0 && t >= 0;
            }
            var o = ToLocal(origin);
            var d = ToLocalDir(dir);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, hs = { h.x, h.y };
            for (int i = 0; i < 2; i++)
            {
                if (MathF.Abs(ds[i]) < 1e-9f)
                {
                    if (MathF.Abs(os[i]) > hs[i])
                        return false;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tmin = MathF.Max(tmin, MathF.Min(t1, t2));
                tmax = MathF.Min(tmax, MathF.Max(t1, t2));
            }
            if (tmin > tmax || tmax < 0)
                return false;
            t = MathF.Max(tmin, 0);
            return true;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        private sealed class PairState
        {
            public Collider2D a, b;
            public Rigidbody2D ra, rb;
            public bool trigger;
            public int stamp;
        }

        private sealed class PairKey : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
                    || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }

            public int GetHashCode((Collider2D, Collider2D) k)
            {
                return RuntimeHelpers.GetHashCode(k.Item1) ^ RuntimeHelpers.GetHashCode(k.Item2);
            }
        }

        private static readonly Dictionary<(Collider2D, Collider2D), PairState> pairs =
            new Dictionary<(Collider2D, Collider2D), PairState>(new PairKey());
        private static int stamp;

        internal static void ResetStatics()
        {
            pairs.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        /// <summary>The components T on active objects of the scene.</summary>
        internal static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in new List<GameObject>(EngineHost.SceneObjects))
                if (go != null && go.transform.parent == null && go.activeInHierarchy)
                    foreach (var c in go.transform.GetComponentsInChildren<T>())
                        if (c != null && c.gameObject.activeInHierarchy)
                            list.Add(c);
            return list;
        }

        private static List<Collider2D> LiveColliders()
        {
            var list = Live<Collider2D>();
            list.RemoveAll(c => !c.enabled);
            return list;
        }

        private static bool Alive(Collider2D c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        internal static void Step(float dt)
        {
            foreach (var body in Live<Rigidbody2D>())
                body.Integrate(dt);

            var cols = LiveColliders();
            int n = cols.Count;
            var shapes = new Shape[n];
            var bodies = new Rigidbody2D[n];
            for (int i = 0; i < n; i++)
            {
                shapes[i] = cols[i].WorldShape();
                bodies[i] = cols[i].attachedRigidbody;
            }

            var found = new List<(int, int, Vector2)>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    // As in the engine: colliders of one body never meet; a trigger needs a body on either
                    // side, a collision a body that is not kinematic.
                    if (ReferenceEquals(ra, rb))
                        continue;
                    bool trigger = cols[i].isTrigger || cols[j].isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
                        continue;
                    if (Shape.Overlap(shapes[i], shapes[j], out var point))
                        found.Add((i, j, point));
                }

            stamp++;
            foreach (var (i, j, point) in found)
            {
                Collider2D a = cols[i], b = cols[j];
                if (!Alive(a) || !Alive(b))
                    continue;
                bool trigger = a.isTrigger || b.isTrigger;
                if (pairs.TryGetValue((a, b), out var state) && state.trigger == trigger)
                {
                    state.stamp = stamp;
                    // A collision pair that stays in contact gets no message here; Unity sends
                    // OnCollisionStay2D every step, and only trigger pairs get Stay in this stub.
                    if (trigger)
                        Send(state, "OnTriggerStay2D", default);
                    continue;
                }
                if (state != null)
                    Send(state, trigger ? "OnCollisionExit2D" : "OnTriggerExit2D", default);
                state = new PairState { a = a, b = b, ra = bodies[i], rb = bodies[j], trigger = trigger, stamp = stamp };
                pairs[(a, b)] = state;
                Send(state, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", point);
            }

            var gone = new List<KeyValuePair<(Collider2D, Collider2D), PairState>>();
            foreach (var pair in pairs)
                if (pair.Value.stamp != stamp)
                    gone.Add(pair);
            foreach (var pair in gone)
            {
                pairs.Remove(pair.Key);
                Send(pair.Value, pair.Value.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", default);
            }
        }

        private static void Send(PairState s, string message, Vector2? point)
        {
            SendTo(s.a, s.ra, message, s.trigger ? (object)s.b : MakeCollision(s.b, s.rb, s.a, point));
            SendTo(s.b, s.rb, message, s.trigger ? (object)s.a : MakeCollision(s.a, s.ra, s.b, point));
        }

        private static Collision2D MakeCollision(Collider2D other, Rigidbody2D otherBody, Collider2D self, Vector2? point)
        {
            var c = new Collision2D { collider = other, otherCollider = self, rigidbody = otherBody };
            // At most one contact, at the single overlap point Shape.Overlap picks; Unity can
            // report two points per contact and gives each a normal, for which this struct has no
            // field.
            if (point.HasValue)
                c.contacts = new[] { new ContactPoint2D { point = point.Value, collider = other, otherCollider = self } };
            return c;
        }

        /// <summary>To the collider's object and, when the body is on a parent, to the body's object too.</summary>
        private static void SendTo(Collider2D self, Rigidbody2D body, string message, object arg)
        {
            var go = self.gameObject;
            if (go != null && go.activeInHierarchy)
                EngineHost.SendMessage(go, message, arg);
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
                EngineHost.SendMessage(body.gameObject, message, arg);
        }

        private static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -5)
        {
            var circle = new Shape { c = point, r = radius, reach = radius };
            var hits = new List<Collider2D>();
            foreach (var c in LiveColliders())
                if (InMask(c, layerMask) && Shape.Overlap(circle, c.WorldShape(), out _))
                    hits.Add(c);
            return hits.ToArray();
        }

        /// <summary>The nearest collider along the ray; one the ray starts in is hit at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var hit = new RaycastHit2D();
            float len = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
            var dir = len > 0 ? direction / len : new Vector2(0, 0);
            foreach (var c in LiveColliders())
            {
                if (!InMask(c, layerMask) || !c.WorldShape().Ray(origin, dir, out float t) || t > distance)
                    continue;
                if (hit.collider == null || t < hit.distance)
                    hit = new RaycastHit2D { collider = c, distance = t, point = origin + dir * t };
            }
            return hit;
        }
    }
}
