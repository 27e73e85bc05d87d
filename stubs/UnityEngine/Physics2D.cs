// Stand-in for the Unity engine, written from what the game's scripts call: 2D colliders,
// line casts and trigger messages. No forces and no collisions: boxes are centred on their
// objects, unturned and unscaled.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector3 size = new Vector3(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        static HashSet<Tuple<BoxCollider2D, BoxCollider2D>> touching = new HashSet<Tuple<BoxCollider2D, BoxCollider2D>>();

        static BoxCollider2D[] Colliders() { return Engine.Live().SelectMany(g => g.components.OfType<BoxCollider2D>()).ToArray(); }

        // The box's extent along x (axis 0) or y (axis 1).
        static float Low(BoxCollider2D c, int axis) { return (axis == 0 ? c.transform.position.x - c.size.x / 2 : c.transform.position.y - c.size.y / 2); }
        static float High(BoxCollider2D c, int axis) { return (axis == 0 ? c.transform.position.x + c.size.x / 2 : c.transform.position.y + c.size.y / 2); }

        public static RaycastHit2D[] LinecastAll(Vector3 start, Vector3 end)
        {
            return Colliders().Where(c => Crosses(c, start, end)).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        // Clips the segment to the box along each axis in turn.
        static bool Crosses(BoxCollider2D c, Vector3 a, Vector3 b)
        {
            float from = 0, to = 1;
            for (int axis = 0; axis < 2; axis++)
            {
                float p = axis == 0 ? a.x : a.y, d = axis == 0 ? b.x - a.x : b.y - a.y;
                float low = Low(c, axis), high = High(c, axis);
                if (d == 0) { if (p < low || p > high) return false; continue; }
                float t1 = (low - p) / d, t2 = (high - p) / d;
                from = Math.Max(from, Math.Min(t1, t2));
                to = Math.Min(to, Math.Max(t1, t2));
            }
            return from <= to;
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            for (int axis = 0; axis < 2; axis++)
                if (Low(a, axis) >= High(b, axis) || Low(b, axis) >= High(a, axis)) return false;
            return true;
        }

        // One frame: OnTriggerEnter2D and OnTriggerExit2D to both sides of each pair that begins or stops
        // to overlap, where one of them is a trigger and one has a Rigidbody2D.
        internal static void Step()
        {
            var all = Colliders();
            var now = new HashSet<Tuple<BoxCollider2D, BoxCollider2D>>();
            foreach (var a in all.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (var b in all)
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a, b))
                        now.Add(a.GetHashCode() < b.GetHashCode() ? Tuple.Create(a, b) : Tuple.Create(b, a));
            foreach (var p in now.Where(p => !touching.Contains(p)).ToArray()) Send(p, "OnTriggerEnter2D");
            foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToArray()) Send(p, "OnTriggerExit2D");
            touching = now;
        }

        static void Send(Tuple<BoxCollider2D, BoxCollider2D> pair, string message)
        {
            pair.Item1.gameObject.SendMessage(message, pair.Item2, SendMessageOptions.DontRequireReceiver);
            pair.Item2.gameObject.SendMessage(message, pair.Item1, SendMessageOptions.DontRequireReceiver);
        }
    }
}
