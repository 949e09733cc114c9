// Stand-in for UnityEngine.Physics2D, Collider2D, BoxCollider2D, Bounds and RaycastHit2D (Unity engine):
// axis-aligned boxes from BoxCollider2D size and the transform's position and localScale; trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size / 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        public override Bounds bounds
        {
            get
            {
                var p = transform.position; var s = transform.localScale;
                // Only position and localScale are used, with no collider offset, rotation or
                // parent scale, which Unity's bounds include.
                return new Bounds(p, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<BoxCollider2D> Boxes()
        {
            var list = new List<BoxCollider2D>();
            foreach (var b in Engine.Live<BoxCollider2D>()) if (b.enabled) list.Add(b);
            return list;
        }

        /// <summary>
        /// The direction is not normalized here, so distances count in multiples of its length;
        /// Unity normalizes it and measures in world units.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var box in Boxes())
            {
                var b = box.bounds;
                float tMin = 0f, tMax = distance;
                if (Slab(origin.x, direction.x, b.min.x, b.max.x, ref tMin, ref tMax) && Slab(origin.y, direction.y, b.min.y, b.max.y, ref tMin, ref tMax))
                    hits.Add(new RaycastHit2D { collider = box, distance = tMin, point = new Vector2(origin.x + direction.x * tMin, origin.y + direction.y * tMin) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (d == 0f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }

        // Raises OnTriggerEnter2D / OnTriggerExit2D on both objects when boxes, one of them a trigger, start or stop overlapping.
        internal static void Step()
        {
            var boxes = Boxes();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider2D a = boxes[i], b = boxes[j];
                    // Overlaps are reported here without any Rigidbody2D, which Unity requires on
                    // one of the two objects, and no OnTriggerStay2D is sent.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    Bounds p = a.bounds, q = b.bounds;
                    if (p.min.x < q.max.x && q.min.x < p.max.x && p.min.y < q.max.y && q.min.y < p.max.y) now.Add((a, b));
                }
            foreach (var (a, b) in now)
                if (!touching.Contains((a, b))) { Tell(a, b, "OnTriggerEnter2D"); Tell(b, a, "OnTriggerEnter2D"); }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b))) { Tell(a, b, "OnTriggerExit2D"); Tell(b, a, "OnTriggerExit2D"); }
            touching = now;
        }

        static void Tell(Collider2D to, Collider2D other, string message)
        {
            if (!to || !to.gameObject.activeInHierarchy) return;
            foreach (var m in to.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, other);
        }

        internal static void Reset() => touching.Clear();
    }
}
