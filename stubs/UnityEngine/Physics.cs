/*
 * A plain stand-in for the Unity engine's physics, not the engine: box and upright capsule
 * colliders as axis-aligned shapes, raycasts, sphere overlaps, and rigidbodies that fall, are
 * pushed and stop against the first collider in their way that no rigidbody carries; bodies pass
 * through one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract Vector3 half { get; }
        internal Vector3 min => transform.position - half;
        internal Vector3 max => transform.position + half;
        internal bool Live => enabled && gameObject.activeInHierarchy;

        internal bool Overlaps(Collider other)
        {
            for (int i = 0; i < 3; i++)
                if (min[i] >= other.max[i] || max[i] <= other.min[i])
                    return false;
            return true;
        }

        protected string State => (isTrigger ? " trigger" : "") + (enabled ? "" : " off");
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 half => size / 2;
        public override string View() => $"box {size}{State}";
    }

    /// <summary>An upright capsule, taken as the box around it.</summary>
    public class CapsuleCollider : Collider
    {
        public float height = 2;
        public float radius = 0.5f;
        internal override Vector3 half => new Vector3(radius, height / 2, radius);
        public override string View() => $"capsule h{height:0.00} r{radius:0.00}{State}";
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        Vector3 force;
        Vector3? target;
        List<Collider> contacts = new List<Collider>();

        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>The force acts over the next physics step.</summary>
        public void AddForce(Vector3 f) => force += f;

        public void MovePosition(Vector3 p) => target = p;

        public override string View() => $"body velocity {velocity}";

        internal void Step(float dt, List<Collider> solid)
        {
            if (useGravity)
                velocity += new Vector3(0, -9.81f, 0) * dt;
            velocity += force / mass * dt;
            force = Vector3.zero;
            Vector3 move = velocity * dt + (target.HasValue ? target.Value - position : Vector3.zero);
            target = null;
            Collider own = GetComponent<Collider>();
            if (own == null || !own.enabled || own.isTrigger)
            {
                position += move;
                return;
            }
            foreach (Collider c in solid)
                if (c.Live && c.GetComponent<AI.NavMeshAgent>() == null && own.Overlaps(c))
                    PushOut(own, c);
            var touched = new List<Collider>();
            for (int i = 0; i < 3 && move != Vector3.zero; i++)
            {
                Collider hit = null;
                float first = 1;
                int axis = 0;
                foreach (Collider c in solid)
                {
                    if (!c.Live)
                        continue;
                    if (Physics.Enter(position, move, c.min - own.half, c.max + own.half, out float t, out int a) && t <= first)
                    {
                        hit = c;
                        first = t;
                        axis = a;
                    }
                }
                if (hit == null)
                {
                    position += move;
                    break;
                }
                // Rests exactly on the face it met, and slides along it with what is left.
                Vector3 p = position + move * first;
                p[axis] = move[axis] < 0 ? hit.max[axis] + own.half[axis] : hit.min[axis] - own.half[axis];
                if (velocity[axis] * move[axis] > 0)
                    velocity[axis] = 0;
                move = move * (1 - first);
                move[axis] = 0;
                position = p;
                touched.Add(hit);
            }
            foreach (Collider c in touched.Distinct().Except(contacts).ToList())
            {
                Engine.Send(gameObject, "OnCollisionEnter", new Collision { collider = c });
                Engine.Send(c.gameObject, "OnCollisionEnter", new Collision { collider = own });
            }
            contacts = touched;
        }

        /// <summary>Moves the body out of a fixed collider it has grown or been moved into, the shortest way; walking agents only overlap it.</summary>
        void PushOut(Collider own, Collider c)
        {
            int axis = 0;
            float best = float.MaxValue, side = 1;
            for (int i = 0; i < 3; i++)
            {
                float up = c.max[i] - own.min[i], down = own.max[i] - c.min[i];
                if (Math.Min(up, down) < best)
                {
                    best = Math.Min(up, down);
                    axis = i;
                    side = up < down ? 1 : -1;
                }
            }
            Vector3 p = position;
            p[axis] = side > 0 ? c.max[axis] + own.half[axis] : c.min[axis] - own.half[axis];
            position = p;
            if (velocity[axis] * side < 0)
                velocity[axis] = 0;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> triggered = new HashSet<(Collider, Collider)>();

        internal static List<Collider> Colliders() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        static IEnumerable<Collider> Solid() => Colliders().Where(c => !c.isTrigger);

        /// <summary>
        /// Where a ray from o along d, as a multiple of d, enters the box; false when it misses or
        /// starts inside. axis is the axis of the face it enters through.
        /// </summary>
        internal static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out int axis)
        {
            t = float.NegativeInfinity;
            axis = 0;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] <= min[i] || o[i] >= max[i])
                        return false;
                    continue;
                }
                float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
                if (a > b)
                    (a, b) = (b, a);
                if (a > t)
                {
                    t = a;
                    axis = i;
                }
                exit = Math.Min(exit, b);
            }
            bool enters = t >= -1e-5f && t <= exit && exit > 0;
            t = Math.Max(t, 0);
            return enters;
        }

        /// <summary>The nearest collider the ray meets, passing through triggers and through one that holds its start.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Vector3 d = direction.normalized;
            foreach (Collider c in Solid())
            {
                if (Enter(origin, d, c.min, c.max, out float t, out int axis) && t <= maxDistance && (hit.collider == null || t < hit.distance))
                {
                    var normal = Vector3.zero;
                    normal[axis] = d[axis] > 0 ? -1 : 1;
                    hit = new RaycastHit { point = origin + d * t, normal = normal, distance = t, collider = c };
                }
            }
            return hit.collider != null;
        }

        /// <summary>The colliders, triggers included, on the mask's layers that reach within radius of center.</summary>
        public static Collider[] OverlapSphere(Vector3 center, float radius, int layerMask) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Distance(center, c) <= radius).ToArray();

        static float Distance(Vector3 p, Collider c)
        {
            Vector3 near = p;
            for (int i = 0; i < 3; i++)
                near[i] = Math.Clamp(p[i], c.min[i], c.max[i]);
            return Vector3.Distance(p, near);
        }

        /// <summary>One physics step: bodies, then navigation agents, then trigger entries.</summary>
        internal static void Step()
        {
            List<Collider> solid = Solid().Where(c => c.GetComponent<Rigidbody>() == null).ToList();
            foreach (GameObject g in Engine.objects.ToList())
                if (g.activeInHierarchy)
                    g.GetComponent<Rigidbody>()?.Step(Time.fixedDeltaTime, solid);
            foreach (GameObject g in Engine.objects.ToList())
                if (g.activeInHierarchy && g.GetComponent<AI.NavMeshAgent>() is AI.NavMeshAgent agent && agent.enabled)
                    agent.Step(Time.fixedDeltaTime);
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
                foreach (Collider other in all.Where(c => !c.isTrigger && c.gameObject != trigger.gameObject && c.Overlaps(trigger)))
                {
                    now.Add((trigger, other));
                    if (triggered.Contains((trigger, other)))
                        continue;
                    // Each pair of enabled colliders sends this message, whether or not either
                    // object has a Rigidbody. In Unity, one of the two objects must carry a
                    // Rigidbody for a trigger to fire.
                    Engine.Send(trigger.gameObject, "OnTriggerEnter", other);
                    Engine.Send(other.gameObject, "OnTriggerEnter", trigger);
                }
            triggered = now;
        }

        internal static void Reset() => triggered.Clear();
    }
}
