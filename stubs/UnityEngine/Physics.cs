// Stand-in for the game engine's physics, plain: a Collider's box is its object's position and scale
// in x and y. Two active colliders that overlap, one of them on a Rigidbody (its own or a parent's)
// and not on the same body, get OnCollisionEnter (OnTriggerEnter with a trigger) on the frame they
// start to overlap and the Exit message on the frame they part. Nothing is moved by forces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal Rigidbody body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }

        internal bool Live => gameObject.activeInHierarchy && Engine.objects.Contains(gameObject);
        internal (float minX, float minY, float maxX, float maxY) Box
        {
            get
            {
                var p = transform.position; var s = transform.localScale;
                float hx = Math.Abs(s.x) / 2, hy = Math.Abs(s.y) / 2;
                return (p.x - hx, p.y - hy, p.x + hx, p.y + hy);
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static bool Overlap(Collider a, Collider b)
        {
            var x = a.Box; var y = b.Box;
            // Compares x and y only, so boxes overlap at any z, where the engine's 3D physics also
            // checks depth.
            return x.minX < y.maxX && x.maxX > y.minX && x.minY < y.maxY && x.maxY > y.minY;
        }

        internal static void Step()
        {
            var all = Engine.objects.ToList().SelectMany(o => o.components.OfType<Collider>()).Where(c => c.Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.body, rb = b.body;
                    if ((ra == null && rb == null) || ra == rb || !Overlap(a, b)) continue;
                    now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Notify(pair, "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1.Live && pair.Item2.Live) Notify(pair, "Exit");
            touching = now;
        }

        static void Notify((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            var x = pair.a.Box; var y = pair.b.Box;
            // One contact point, the middle of the two boxes' overlap at the first collider's z,
            // where the engine reports the points at which the shapes meet.
            var point = new Vector3((Math.Max(x.minX, y.minX) + Math.Min(x.maxX, y.maxX)) / 2,
                (Math.Max(x.minY, y.minY) + Math.Min(x.maxY, y.maxY)) / 2, pair.a.transform.position.z);
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            {
                object arg = trigger ? (object)other : new Collision { collider = other, contacts = new[] { new ContactPoint { point = point } } };
                string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
                Engine.Message(self.gameObject, message, arg);
                var bodyObject = self.body?.gameObject;
                if (bodyObject != null && bodyObject != self.gameObject) Engine.Message(bodyObject, message, arg);
            }
        }

        /// <summary>The collider under a world point: the nearest to the camera, solid before trigger.</summary>
        internal static Collider ColliderAt(Vector3 p) =>
            Engine.objects.ToList().SelectMany(o => o.components.OfType<Collider>())
                .Where(c => c.Live && c.Box.minX <= p.x && p.x <= c.Box.maxX && c.Box.minY <= p.y && p.y <= c.Box.maxY)
                .OrderBy(c => c.transform.position.z).ThenBy(c => c.isTrigger).FirstOrDefault();
    }
}
