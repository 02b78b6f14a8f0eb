// A stand-in for the Unity engine: plain physics. Box colliders are world-aligned boxes (scaled, rotation
// ignored) kept in a grid of unit cells; rays walk the grid. CharacterController and Rigidbody are the
// only things that move on their own, and they alone are tested against the rest for contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Hand", "Enemy", "Player", "Block" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// This is always the collider's transform here. Unity returns the transform of the
        /// attached Rigidbody when there is one, and the collider's otherwise.
        /// </summary>
        public Transform transform => collider?.transform;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        bool enabledField = true;
        internal bool registered;
        internal int x0, y0, z0, x1, y1, z1, stamp;
        public bool enabled { get => enabledField; set => enabledField = value; }
        internal bool Alive => enabledField && !destroyed && gameObject.activeInHierarchy;
        internal abstract void Bounds(out Vector3 min, out Vector3 max);
        internal static Vector3 Abs(Vector3 v) => new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            // Rotation is ignored, so the box stays world-aligned. Unity's BoxCollider turns with
            // its transform.
            Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, center), h = Abs(Vector3.Scale(s, size)) / 2;
            min = c - h;
            max = c + h;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded { get; private set; }

        /// <summary>
        /// The capsule is treated as a box, while Unity collides with the rounded capsule shape.
        /// For example, radius 0.5, height 2 and unit scale give half-sizes (0.5, 1, 0.5).
        /// </summary>
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = Abs(transform.lossyScale), c = transform.position + Vector3.Scale(s, center);
            Vector3 h = new Vector3(radius * s.x, Math.Max(height / 2, radius) * s.y, radius * s.z);
            min = c - h;
            max = c + h;
        }

        /// <summary>Moves axis by axis, stopping at non-trigger colliders, once pushed out of those it overlaps; a zero move pushes nothing.</summary>
        public void Move(Vector3 motion)
        {
            // Unity's Move returns CollisionFlags, honours a step offset and slope limit, and
            // sends OnControllerColliderHit. This stub returns nothing and does none of these.
            if (!Alive) return;
            if (motion != Vector3.zero) PushOut();
            foreach (int axis in new[] { 0, 2, 1 })
            {
                float d = motion[axis];
                if (d == 0) continue;
                Bounds(out Vector3 min, out Vector3 max);
                Vector3 step = Vector3.zero;
                step[axis] = d;
                float allowed = d;
                foreach (Collider o in PhysicsWorld.Overlap(min + step, max + step))
                {
                    if (!Solid(o)) continue;
                    o.Bounds(out Vector3 omin, out Vector3 omax);
                    if (PhysicsWorld.Overlaps(min, max, omin, omax)) continue;
                    float limit = d > 0 ? omin[axis] - max[axis] - 0.001f : omax[axis] - min[axis] + 0.001f;
                    allowed = d > 0 ? Math.Max(0, Math.Min(allowed, limit)) : Math.Min(0, Math.Max(allowed, limit));
                }
                Vector3 delta = Vector3.zero;
                delta[axis] = allowed;
                transform.position += delta;
            }
            isGrounded = motion.y <= 0 && Touching(-0.02f);
        }

        /// <summary>Whether a non-trigger collider lies within the given distance below.</summary>
        bool Touching(float down)
        {
            Bounds(out Vector3 min, out Vector3 max);
            foreach (Collider o in PhysicsWorld.Overlap(min + new Vector3(0, down, 0), new Vector3(max.x, min.y, max.z)))
                if (Solid(o)) return true;
            return false;
        }

        /// <summary>A non-trigger collider of another object: one that the controller cannot pass.</summary>
        bool Solid(Collider o) => !o.isTrigger && o.transform.root != transform.root;

        /// <summary>Overlap recovery: out of each solid collider it overlaps, the shortest way along one axis.</summary>
        void PushOut()
        {
            Bounds(out Vector3 min, out Vector3 max);
            foreach (Collider o in PhysicsWorld.Overlap(min, max))
            {
                if (!Solid(o)) continue;
                Bounds(out min, out max);
                o.Bounds(out Vector3 omin, out Vector3 omax);
                if (!PhysicsWorld.Overlaps(min, max, omin, omax)) continue;
                Vector3 push = Vector3.zero;
                float shortest = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                    foreach (float d in new[] { omax[axis] - min[axis] + 0.001f, omin[axis] - max[axis] - 0.001f })
                        if (Math.Abs(d) < shortest) { shortest = Math.Abs(d); push = Vector3.zero; push[axis] = d; }
                transform.position += push;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1;
        /// <summary>Where the physics last put a rigidbody that has a parent: it moves in world space, not with the parent.</summary>
        internal Vector3? simulated;
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Teleports at once. Unity's MovePosition moves the body during the next physics step and,
        /// for a kinematic body, interpolates there.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; simulated = null; }
        public void MoveRotation(Quaternion q) => transform.rotation = q;
        /// <summary>
        /// Applied immediately using Time.deltaTime. Unity's default ForceMode.Force adds force
        /// times the fixed timestep over mass at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * (Time.deltaTime / mass);
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => PhysicsWorld.Ray(origin, direction, maxDistance, layerMask, q, out _);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => PhysicsWorld.Ray(origin, direction, maxDistance, layerMask, q, out hit);

        public static bool CheckBox(Vector3 center, Vector3 halfExtents)
        {
            foreach (Collider c in PhysicsWorld.Overlap(center - halfExtents, center + halfExtents))
                if ((1 << c.gameObject.layer & DefaultRaycastLayers) != 0) return true;
            return false;
        }
    }

    internal static class PhysicsWorld
    {
        static readonly Dictionary<long, List<Collider>> grid = new Dictionary<long, List<Collider>>();
        static readonly List<Component> bodies = new List<Component>();
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();
        static int stamp;
        static int gx0 = int.MaxValue, gy0 = int.MaxValue, gz0 = int.MaxValue, gx1 = int.MinValue, gy1 = int.MinValue, gz1 = int.MinValue;

        static long Key(int x, int y, int z) => ((long)(x & 0x1FFFFF) << 42) | ((long)(y & 0x1FFFFF) << 21) | (long)(z & 0x1FFFFF);
        static int Lo(float v) => (int)MathF.Floor(v + 0.5f);
        static int Hi(float v) => (int)MathF.Ceiling(v + 0.5f) - 1;

        public static void Clear()
        {
            grid.Clear();
            bodies.Clear();
            contacts.Clear();
            gx0 = gy0 = gz0 = int.MaxValue;
            gx1 = gy1 = gz1 = int.MinValue;
        }

        /// <summary>The grid cells a collider's box covers now.</summary>
        static (int, int, int, int, int, int) Cells(Collider c)
        {
            c.Bounds(out Vector3 min, out Vector3 max);
            int x0 = Lo(min.x), y0 = Lo(min.y), z0 = Lo(min.z);
            return (x0, y0, z0, Math.Max(x0, Hi(max.x)), Math.Max(y0, Hi(max.y)), Math.Max(z0, Hi(max.z)));
        }

        public static void Add(Collider c)
        {
            (c.x0, c.y0, c.z0, c.x1, c.y1, c.z1) = Cells(c);
            gx0 = Math.Min(gx0, c.x0); gy0 = Math.Min(gy0, c.y0); gz0 = Math.Min(gz0, c.z0);
            gx1 = Math.Max(gx1, c.x1); gy1 = Math.Max(gy1, c.y1); gz1 = Math.Max(gz1, c.z1);
            for (int x = c.x0; x <= c.x1; x++)
                for (int y = c.y0; y <= c.y1; y++)
                    for (int z = c.z0; z <= c.z1; z++)
                    {
                        long k = Key(x, y, z);
                        if (!grid.TryGetValue(k, out var list)) grid[k] = list = new List<Collider>(2);
                        list.Add(c);
                    }
            c.registered = true;
        }

        public static void Remove(Collider c)
        {
            if (!c.registered) return;
            for (int x = c.x0; x <= c.x1; x++)
                for (int y = c.y0; y <= c.y1; y++)
                    for (int z = c.z0; z <= c.z1; z++)
                        if (grid.TryGetValue(Key(x, y, z), out var list)) list.Remove(c);
            c.registered = false;
        }

        public static void AddBody(Component body) => bodies.Add(body);
        public static void RemoveBody(Component body) => bodies.Remove(body);

        /// <summary>Keeps the grid right when an object with colliders moves.</summary>
        public static void Moved(GameObject go)
        {
            var list = new List<Collider>();
            go.Collect(list, true);
            foreach (Collider c in list)
            {
                if (!c.registered || Cells(c) == (c.x0, c.y0, c.z0, c.x1, c.y1, c.z1)) continue;
                Remove(c);
                Add(c);
            }
        }

        public static bool Overlaps(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
            => amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;

        /// <summary>Live colliders whose boxes overlap the given box.</summary>
        public static List<Collider> Overlap(Vector3 min, Vector3 max)
        {
            var result = new List<Collider>();
            stamp++;
            int x0 = Math.Max(Lo(min.x), gx0), y0 = Math.Max(Lo(min.y), gy0), z0 = Math.Max(Lo(min.z), gz0);
            int x1 = Math.Min(Hi(max.x), gx1), y1 = Math.Min(Hi(max.y), gy1), z1 = Math.Min(Hi(max.z), gz1);
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    for (int z = z0; z <= z1; z++)
                    {
                        if (!grid.TryGetValue(Key(x, y, z), out var list)) continue;
                        foreach (Collider c in list)
                        {
                            if (c.stamp == stamp) continue;
                            c.stamp = stamp;
                            if (!c.Alive) continue;
                            c.Bounds(out Vector3 cmin, out Vector3 cmax);
                            if (Overlaps(min, max, cmin, cmax)) result.Add(c);
                        }
                    }
            return result;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter, out int axis)
        {
            tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            axis = 0;
            for (int a = 0; a < 3; a++)
            {
                if (MathF.Abs(d[a]) < 1e-9f)
                {
                    if (o[a] <= min[a] || o[a] >= max[a]) return false;
                    continue;
                }
                float t1 = (min[a] - o[a]) / d[a], t2 = (max[a] - o[a]) / d[a];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tEnter) { tEnter = t1; axis = a; }
                tExit = Math.Min(tExit, t2);
            }
            return tEnter <= tExit && tEnter >= 0;
        }

        public static bool Ray(Vector3 origin, Vector3 direction, float maxDistance, int mask, QueryTriggerInteraction q, out RaycastHit hit)
        {
            hit = default;
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0 || gx0 > gx1) return false;
            // the part of the ray inside the occupied grid
            if (!Clip(origin, d, out float tStart, out float tEnd)) return false;
            tEnd = Math.Min(tEnd, maxDistance);
            if (tStart > tEnd) return false;
            Vector3 p = origin + d * tStart;
            int[] cell = { Math.Clamp(Lo(p.x), gx0, gx1), Math.Clamp(Lo(p.y), gy0, gy1), Math.Clamp(Lo(p.z), gz0, gz1) };
            int[] stepDir = new int[3];
            float[] tMax = new float[3], tDelta = new float[3];
            for (int a = 0; a < 3; a++)
            {
                if (d[a] > 0) { stepDir[a] = 1; tMax[a] = (cell[a] + 0.5f - origin[a]) / d[a]; tDelta[a] = 1 / d[a]; }
                else if (d[a] < 0) { stepDir[a] = -1; tMax[a] = (cell[a] - 0.5f - origin[a]) / d[a]; tDelta[a] = -1 / d[a]; }
                else { tMax[a] = float.PositiveInfinity; tDelta[a] = float.PositiveInfinity; }
            }
            stamp++;
            float best = float.PositiveInfinity;
            int bestAxis = 0;
            Collider bestCollider = null;
            while (true)
            {
                if (grid.TryGetValue(Key(cell[0], cell[1], cell[2]), out var list))
                    foreach (Collider c in list)
                    {
                        if (c.stamp == stamp) continue;
                        c.stamp = stamp;
                        if (!c.Alive || (1 << c.gameObject.layer & mask) == 0) continue;
                        if (c.isTrigger && q == QueryTriggerInteraction.Ignore) continue;
                        c.Bounds(out Vector3 min, out Vector3 max);
                        if (Slab(origin, d, min, max, out float t, out int axis) && t <= maxDistance && t < best)
                        {
                            best = t; bestAxis = axis; bestCollider = c;
                        }
                    }
                float cellExit = Math.Min(tMax[0], Math.Min(tMax[1], tMax[2]));
                if (bestCollider != null && best <= cellExit) break;
                if (cellExit > tEnd) break;
                int m = tMax[0] < tMax[1] ? (tMax[0] < tMax[2] ? 0 : 2) : (tMax[1] < tMax[2] ? 1 : 2);
                cell[m] += stepDir[m];
                tMax[m] += tDelta[m];
                if (cell[0] < gx0 || cell[0] > gx1 || cell[1] < gy0 || cell[1] > gy1 || cell[2] < gz0 || cell[2] > gz1) break;
            }
            if (bestCollider == null) return false;
            Vector3 n = Vector3.zero;
            n[bestAxis] = d[bestAxis] > 0 ? -1 : 1;
            hit = new RaycastHit { point = origin + d * best, normal = n, distance = best, collider = bestCollider };
            return true;
        }

        static bool Clip(Vector3 o, Vector3 d, out float t0, out float t1)
        {
            Vector3 min = new Vector3(gx0 - 0.5f, gy0 - 0.5f, gz0 - 0.5f), max = new Vector3(gx1 + 0.5f, gy1 + 0.5f, gz1 + 0.5f);
            t0 = 0; t1 = float.PositiveInfinity;
            for (int a = 0; a < 3; a++)
            {
                if (MathF.Abs(d[a]) < 1e-9f)
                {
                    if (o[a] < min[a] || o[a] > max[a]) return false;
                    continue;
                }
                float a1 = (min[a] - o[a]) / d[a], a2 = (max[a] - o[a]) / d[a];
                if (a1 > a2) (a1, a2) = (a2, a1);
                t0 = Math.Max(t0, a1);
                t1 = Math.Min(t1, a2);
            }
            return t0 <= t1;
        }

        /// <summary>Moves rigidbodies, then sends trigger and collision messages for what the movers touch.</summary>
        public static void Step(float dt)
        {
            foreach (Component b in bodies.ToArray())
            {
                if (b is Rigidbody rb && !rb.destroyed && !rb.isKinematic && rb.gameObject.activeInHierarchy)
                {
                    if (rb.useGravity) rb.velocity += Physics.gravity * dt;
                    // Bodies pass straight through colliders, because nothing here stops or
                    // bounces them. Unity resolves such contacts.
                    if (rb.transform.parent == null) rb.transform.position += rb.velocity * dt;
                    else rb.transform.position = (Vector3)(rb.simulated = (rb.simulated ?? rb.transform.position) + rb.velocity * dt);
                }
            }
            var now = new Dictionary<(Collider, Collider), bool>();
            var events = new List<(Collider, Collider, bool, bool)>();
            foreach (Component b in bodies.ToArray())
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                Transform root = b.transform;
                foreach (Collider mine in b.gameObject.GetComponentsInChildren<Collider>())
                {
                    if (!mine.Alive) continue;
                    mine.Bounds(out Vector3 min, out Vector3 max);
                    foreach (Collider other in Overlap(min, max))
                    {
                        if (other == mine || IsUnder(other.transform, root)) continue;
                        bool trigger = mine.isTrigger || other.isTrigger;
                        if (!trigger && !(b is Rigidbody)) continue;
                        var key = mine.GetHashCode() < other.GetHashCode() ? (mine, other) : (other, mine);
                        if (now.ContainsKey(key)) continue;
                        now[key] = trigger;
                        events.Add((key.Item1, key.Item2, trigger, contacts.ContainsKey(key)));
                    }
                }
            }
            foreach (var (a, c, trigger, stay) in events)
            {
                if (!a.Alive || !c.Alive) continue;
                if (trigger)
                {
                    Func<Engine.Messages, System.Reflection.MethodInfo> pick = stay ? m => m.OnTriggerStay : m => m.OnTriggerEnter;
                    Engine.Send(a.gameObject, pick, c);
                    if (c.Alive) Engine.Send(c.gameObject, pick, a);
                }
                else if (!stay)
                {
                    // Only OnCollisionEnter is sent, on the first step of a contact. Unity also
                    // sends OnCollisionStay on each step the contact lasts.
                    Engine.Send(a.gameObject, m => m.OnCollisionEnter, new Collision { collider = c });
                    if (c.Alive) Engine.Send(c.gameObject, m => m.OnCollisionEnter, new Collision { collider = a });
                }
            }
            foreach (var pair in contacts)
            {
                // Only trigger pairs get an exit message here, so ended collisions send no
                // OnCollisionExit, which Unity would send.
                if (!pair.Value || now.ContainsKey(pair.Key)) continue;
                var (a, c) = pair.Key;
                if (!a.Alive || !c.Alive) continue;
                Engine.Send(a.gameObject, m => m.OnTriggerExit, c);
                Engine.Send(c.gameObject, m => m.OnTriggerExit, a);
            }
            contacts = now;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }
    }
}
