// Stand-in for UnityEngine physics: Rigidbody integration and trigger messages between overlapping colliders (Unity is not on this machine).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Moves non-kinematic Rigidbodies each step and turns overlapping collider pairs into trigger
    /// messages. Unlike Unity, colliders have no isTrigger flag, so every overlap triggers. Bodies
    /// never collide or push apart, and no OnTriggerExit or collision messages are sent. Non-box
    /// colliders such as MeshCollider test as a unit box at their object's origin.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>Replaces the world-bounds test when set (TubeGenerator: distance to the spline).</summary>
        internal Func<Bounds, bool> overlapTest;

        internal Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();

        /// <summary>World axis-aligned bounds of the local box.</summary>
        public Bounds bounds => BoundsIn(null);

        /// <summary>Axis-aligned bounds of the local box in frame's local space (world when null).</summary>
        internal Bounds BoundsIn(Transform frame)
        {
            LocalBox(out Vector3 center, out Vector3 size);
            Vector3 h = size * 0.5f;
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 w = transform.TransformPoint(corner);
                if (frame != null)
                {
                    w = frame.InverseTransformPoint(w);
                }
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float drag;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Integrates non-kinematic bodies, then sends OnTriggerEnter / OnTriggerStay for overlapping pairs.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Engine.bodies.ToArray())
            {
                if (body.destroyed || body.isKinematic || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity += gravity * dt;
                }
                body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
                body.transform.position += body.velocity * dt;
            }

            var active = new List<(Collider collider, Rigidbody body, Bounds bounds)>();
            foreach (Collider c in Engine.colliders)
            {
                if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy)
                {
                    active.Add((c, c.attachedRigidbody, c.bounds));
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < active.Count; i++)
            {
                for (int j = i + 1; j < active.Count; j++)
                {
                    var a = active[i];
                    var b = active[j];
                    if ((a.body == null && b.body == null) || a.body == b.body || a.collider.gameObject == b.collider.gameObject)
                    {
                        continue;
                    }
                    if (Overlaps(a.collider, a.bounds, b.collider, b.bounds))
                    {
                        now.Add((a.collider, b.collider));
                    }
                }
            }
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) || touching.Contains((pair.Item2, pair.Item1)) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(pair.Item1, pair.Item2, message);
                Send(pair.Item2, pair.Item1, message);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>
        /// Overlap is judged on axis-aligned boxes, in world space and in each collider's local
        /// frame, rather than on exact shapes as in Unity. An overlapTest on either collider
        /// replaces this and is checked against the other collider's world bounds.
        /// </summary>
        static bool Overlaps(Collider a, Bounds ab, Collider b, Bounds bb)
        {
            if (a.overlapTest != null)
            {
                return a.overlapTest(bb);
            }
            if (b.overlapTest != null)
            {
                return b.overlapTest(ab);
            }
            // Rotated boxes overlap only if they also do along each one's own axes, not just in world bounds.
            return ab.Intersects(bb)
                && a.BoundsIn(a.transform).Intersects(b.BoundsIn(a.transform))
                && b.BoundsIn(b.transform).Intersects(a.BoundsIn(b.transform));
        }

        /// <summary>The message goes to the collider's object and, if different, to its Rigidbody's object.</summary>
        static void Send(Collider self, Collider other, string message)
        {
            if (self.destroyed || other.destroyed || !self.enabled || !other.enabled)
            {
                return;
            }
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject g in targets)
            {
                foreach (Component c in g.components.ToArray())
                {
                    // Like Unity, disabled behaviours get trigger messages too.
                    if (c is MonoBehaviour m)
                    {
                        MethodInfo method = Engine.FindMethod(m.GetType(), message, 1);
                        if (method != null && method.GetParameters()[0].ParameterType == typeof(Collider))
                        {
                            Engine.Invoke(m, method, new object[] { other });
                        }
                    }
                }
            }
        }
    }
}
