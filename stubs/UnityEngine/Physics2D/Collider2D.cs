// Stand-in for UnityEngine's 2D colliders (2D physics: box and circle shapes in world space, no solver).
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        static Collider2D() { Physics2D.Hook(); }

        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();

        internal abstract Shape WorldShape();

        public Bounds bounds
        {
            get
            {
                var s = WorldShape();
                Vector2 min = s.points[0], max = min;
                foreach (var p in s.points)
                {
                    min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                    max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
                }
                var r = new Vector2(s.radius, s.radius);
                Vector3 center = (min + max) * 0.5f, size = max - min + r * 2f;
                center.z = transform.position.z;
                return new Bounds(center, size);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Shape WorldShape()
        {
            var scale = transform.lossyScale;
            var worldSize = new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y));
            return Shape.Box(transform.TransformPoint(offset), worldSize, transform.rotation.eulerAngles.z);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape WorldShape()
        {
            var scale = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            Vector2 c = transform.TransformPoint(offset);
            return new Shape(c, new[] { c }, r);
        }
    }

    // A convex shape: the hull of its points grown by radius; axes are its own edge normals.
    internal sealed class Shape
    {
        public readonly Vector2 center;
        public readonly Vector2[] points;
        public readonly float radius;
        public readonly Vector2[] axes;

        public Shape(Vector2 center, Vector2[] points, float radius, params Vector2[] axes)
        {
            this.center = center; this.points = points; this.radius = radius; this.axes = axes;
        }

        public static Shape Box(Vector2 center, Vector2 size, float degrees) => Sweep(center, size, degrees, Vector2.zero);

        // The area a box covers while it moves by move (a box when move is zero).
        public static Shape Sweep(Vector2 center, Vector2 size, float degrees, Vector2 move)
        {
            float a = degrees * Mathf.Deg2Rad;
            var u = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
            var v = new Vector2(-u.y, u.x);
            Vector2 hu = u * (size.x * 0.5f), hv = v * (size.y * 0.5f), end = center + move;
            return new Shape(center, new[]
            {
                center + hu + hv, center + hu - hv, center - hu - hv, center - hu + hv,
                end + hu + hv, end + hu - hv, end - hu - hv, end - hu + hv,
            }, 0f, u, v, new Vector2(-move.y, move.x));
        }

        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        void Project(Vector2 n, out float min, out float max)
        {
            min = float.MaxValue; max = float.MinValue;
            foreach (var p in points)
            {
                float d = Dot(p, n);
                min = Mathf.Min(min, d); max = Mathf.Max(max, d);
            }
            float r = radius * n.magnitude;
            min -= r; max += r;
        }

        bool Apart(Shape o, Vector2 n)
        {
            Project(n, out float a0, out float a1);
            o.Project(n, out float b0, out float b1);
            return a1 < b0 || b1 < a0;
        }

        // Separating axis test; a round shape adds the axes from its points to the other's points.
        public bool Overlaps(Shape o)
        {
            foreach (var n in axes) if (Apart(o, n)) return false;
            foreach (var n in o.axes) if (Apart(o, n)) return false;
            if (radius > 0f || o.radius > 0f)
                foreach (var p in points)
                    foreach (var q in o.points)
                        if (Apart(o, q - p)) return false;
            return true;
        }

        // The point of the shape nearest to p (p itself when inside).
        public Vector2 Closest(Vector2 p)
        {
            var d = p - center;
            if (radius > 0f) return d.magnitude > radius ? center + d.normalized * radius : p;
            var q = center;
            foreach (var n in axes)
            {
                if (n.magnitude < 1e-6f) continue;
                Project(n, out float min, out float max);
                q = q + n * ((Mathf.Clamp(Dot(p, n), min, max) - Dot(center, n)) / Dot(n, n));
            }
            return q;
        }
    }
}
