// Stand-in for the engine's renderers (UnityEngine): Renderer, SpriteRenderer, LineRenderer and Bounds; a
// renderer is visible while its bounds meet the main camera's view, and its object hears when that changes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents { get { return new Vector3(size.x / 2, size.y / 2, size.z / 2); } }
        public Vector3 min { get { var e = extents; return new Vector3(center.x - e.x, center.y - e.y, center.z - e.z); } }
        public Vector3 max { get { var e = extents; return new Vector3(center.x + e.x, center.y + e.y, center.z + e.z); } }
    }

    public class Renderer : Component
    {
        private static readonly HashSet<Renderer> visible = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);

        public bool enabled = true;

        public bool isVisible { get { return visible.Contains(this); } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, new Vector3(0, 0, 0)); } }

        internal static void ResetStatics() { visible.Clear(); }

        /// <summary>After LateUpdate: renderers whose bounds came into or left the main camera's view tell
        /// their object (OnBecameVisible / OnBecameInvisible).</summary>
        internal static void UpdateVisibility()
        {
            var cam = Camera.main;
            var now = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
            if (cam != null)
                foreach (var r in Physics2D.Live<Renderer>())
                    if (r.enabled && cam.Sees(r.bounds))
                        now.Add(r);
            foreach (var r in new List<Renderer>(visible))
                if (!now.Contains(r))
                {
                    visible.Remove(r);
                    if (r != null && r.gameObject.activeInHierarchy)
                        EngineHost.SendMessage(r.gameObject, "OnBecameInvisible", null);
                }
            foreach (var r in now)
                if (visible.Add(r) && r != null && r.gameObject.activeInHierarchy)
                    EngineHost.SendMessage(r.gameObject, "OnBecameVisible", null);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>A sprite of one unit square, scaled and turned with the transform.</summary>
        public override Bounds bounds
        {
            get
            {
                float sx = 1, sy = 1;
                for (var p = transform; p != null; p = p.parent)
                {
                    sx *= p.localScale.x;
                    sy *= p.localScale.y;
                }
                float a = transform.eulerAngles.z * MathF.PI / 180f, cos = MathF.Abs(MathF.Cos(a)), sin = MathF.Abs(MathF.Sin(a));
                sx = MathF.Abs(sx);
                sy = MathF.Abs(sy);
                return new Bounds(transform.position, new Vector3(sx * cos + sy * sin, sx * sin + sy * cos, 0));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set
            {
                var p = new Vector3[Math.Max(value, 0)];
                Array.Copy(positions, p, Math.Min(p.Length, positions.Length));
                positions = p;
            }
        }

        // Fresh arrays on every change, so a clone made by Instantiate never shares its points.
        public void SetPosition(int index, Vector3 position)
        {
            var p = (Vector3[])positions.Clone();
            p[index] = position;
            positions = p;
        }

        public Vector3 GetPosition(int index) { return positions[index]; }

        /// <summary>Sets the first positionCount points (at most as many as given).</summary>
        public void SetPositions(Vector3[] points)
        {
            var p = (Vector3[])positions.Clone();
            Array.Copy(points, p, Math.Min(p.Length, points.Length));
            positions = p;
        }

        /// <summary>The box around the points (world space).</summary>
        public override Bounds bounds
        {
            get
            {
                if (positions.Length == 0)
                    return base.bounds;
                Vector3 lo = positions[0], hi = positions[0];
                foreach (var q in positions)
                {
                    lo = new Vector3(MathF.Min(lo.x, q.x), MathF.Min(lo.y, q.y), MathF.Min(lo.z, q.z));
                    hi = new Vector3(MathF.Max(hi.x, q.x), MathF.Max(hi.y, q.y), MathF.Max(hi.z, q.z));
                }
                return new Bounds((lo + hi) / 2, hi - lo);
            }
        }
    }
}
