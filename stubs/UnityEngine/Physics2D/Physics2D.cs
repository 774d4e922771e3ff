// Stand-in for UnityEngine's Physics2D (2D physics: queries, and trigger/collision messages each fixed step).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
        public Vector2 point { get; }
        public float distance { get; }

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            this.collider = collider; this.point = point; this.distance = distance;
        }
    }

    public class Collision2D { }

    public static class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        // Pairs of colliders in contact at the last step; true for trigger contacts.
        static readonly Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>(new PairComparer());

        static Physics2D()
        {
            Engine.onFixedStep += Step;
            Engine.onClear += contacts.Clear;
        }

        internal static void Hook() { }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            var found = Overlap(new Shape(point, new[] { point }, radius), layerMask);
            return found.Count > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask) =>
            Overlap(Shape.Box((pointA + pointB) * 0.5f, new Vector2(Mathf.Abs(pointB.x - pointA.x), Mathf.Abs(pointB.y - pointA.y)), 0f), layerMask).ToArray();

        public static Collider2D[] OverlapPointAll(Vector2 point) =>
            Overlap(new Shape(point, new[] { point }, 0f), DefaultRaycastLayers).ToArray();

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance) =>
            Cast(origin, size, angle, direction.normalized, distance, DefaultRaycastLayers);

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask) =>
            Cast(start, Vector2.zero, 0f, (end - start).normalized, (end - start).magnitude, layerMask);

        // Enabled colliders on active objects in the mask, leaving out those of a body that is not simulated.
        static List<Collider2D> Live(int layerMask)
        {
            var live = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                var body = c.body;
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && (body == null || body.simulated)) live.Add(c);
            }
            return live;
        }

        static List<Collider2D> Overlap(Shape shape, int layerMask) => Live(layerMask).FindAll(c => c.WorldShape().Overlaps(shape));

        // Moves a box along dir; each collider it meets is hit at the first distance where they touch.
        static RaycastHit2D[] Cast(Vector2 origin, Vector2 size, float angle, Vector2 dir, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var c in Live(layerMask))
            {
                var shape = c.WorldShape();
                if (!Shape.Sweep(origin, size, angle, dir * distance).Overlaps(shape)) continue;
                float lo = 0f, hi = distance;
                for (int i = 0; i < 40; i++)
                {
                    float mid = (lo + hi) * 0.5f;
                    if (Shape.Sweep(origin, size, angle, dir * mid).Overlaps(shape)) hi = mid; else lo = mid;
                }
                hits.Add(new RaycastHit2D(c, shape.Closest(origin + dir * hi), hi));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // One fixed step: bodies move by their velocity, then contacts begin, last or end. A body stopped by
        // a solid collider is in contact with it.
        static void Step()
        {
            var now = new Dictionary<(Collider2D, Collider2D), bool>(new PairComparer());
            var solids = Live(~0).FindAll(c => !c.isTrigger);
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                foreach (var pair in body.Move(Time.fixedDeltaTime, solids)) now[pair] = false;

            var live = Live(~0);
            var shapes = live.ConvertAll(c => c.WorldShape());
            var bodies = live.ConvertAll(c => c.body);
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((object)bodies[i] == bodies[j] || !shapes[i].Overlaps(shapes[j])) continue;
                    now[(live[i], live[j])] = live[i].isTrigger || live[j].isTrigger;
                }

            var before = new Dictionary<(Collider2D, Collider2D), bool>(contacts, new PairComparer());
            contacts.Clear();
            foreach (var pair in now) contacts.Add(pair.Key, pair.Value);
            foreach (var pair in now)
            {
                if (!before.ContainsKey(pair.Key)) Send(pair.Key, pair.Value ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
                else if (pair.Value) Send(pair.Key, "OnTriggerStay2D");
            }
            foreach (var pair in before)
                if (pair.Value && !now.ContainsKey(pair.Key)) Send(pair.Key, "OnTriggerExit2D");
        }

        // Moves a body by step one axis at a time. An axis is not taken where it would carry a solid collider
        // of the body into a solid collider of another that it was not touching; those pairs are returned.
        internal static List<(Collider2D, Collider2D)> Slide(Rigidbody2D body, Vector2 step, List<Collider2D> solids)
        {
            var blocked = new List<(Collider2D, Collider2D)>();
            var own = solids.FindAll(c => (object)c.body == body);
            var others = solids.FindAll(c => (object)c.body != body);
            foreach (var axis in new[] { new Vector2(step.x, 0f), new Vector2(0f, step.y) })
            {
                if (axis.x == 0f && axis.y == 0f) continue;
                var touching = Touching(own, others);
                body.transform.position += (Vector3)axis;
                var hit = Touching(own, others).FindAll(pair => !touching.Contains(pair));
                if (hit.Count == 0) continue;
                body.transform.position -= (Vector3)axis;
                blocked.AddRange(hit);
            }
            return blocked;
        }

        static List<(Collider2D, Collider2D)> Touching(List<Collider2D> own, List<Collider2D> others)
        {
            var pairs = new List<(Collider2D, Collider2D)>();
            foreach (var a in own)
            {
                var shape = a.WorldShape();
                foreach (var b in others) if (shape.Overlaps(b.WorldShape())) pairs.Add((a, b));
            }
            return pairs;
        }

        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }

        // To the collider's object and, when the body sits on a parent, to the body's object too.
        static void Deliver(Collider2D self, Collider2D other, string message)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            object arg = message == "OnCollisionEnter2D" ? new Collision2D() : other;
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var body = self.body;
            if (body != null && body.gameObject != self.gameObject)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // A pair is the same in either order; colliders compare by reference.
        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) =>
                ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2) ||
                ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1);

            public int GetHashCode((Collider2D, Collider2D) p) =>
                System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
