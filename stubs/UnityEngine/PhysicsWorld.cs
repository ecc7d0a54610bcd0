// Stand-in for the game engine's physics scene (UnityEngine), written for this project's scripts: one Jitter2 world
// does the simulation, the contacts and the ray casts; this file keeps it in step with the scene's colliders and
// rigidbodies and adds what the engine does beyond Jitter (its drag, maximum angular velocity, layers, triggers and messages).
using System;
using System.Collections.Generic;
using System.Linq;
using Jitter2;
using Jitter2.Collision;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using JBody = Jitter2.Dynamics.RigidBody;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        // A Jitter body: for a Rigidbody (with the colliders under it) or for one collider without a Rigidbody.
        class Body
        {
            public JBody body;
            public Rigidbody rigidbody;
            public Collider collider;
            public string shapeKey;
            public Vector3 position;
            public Quaternion rotation;
            public Transform Transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        }

        // Colliders touching in one step: (a, b) with a's id below b's.
        struct Touch
        {
            public Collider a, b;
            public bool trigger;
            public Vector3 point, normal;
        }

        class ContactFilter : INarrowPhaseFilter
        {
            public bool Filter(RigidBodyShape shapeA, RigidBodyShape shapeB, ref JVector pointA, ref JVector pointB, ref JVector normal, ref float penetration)
            {
                if (!s_colliders.TryGetValue(shapeA, out var a) || !s_colliders.TryGetValue(shapeB, out var b)) return true;
                if (s_ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer)) || s_ignoredPairs.Contains(Pair(a, b))) return false;
                bool trigger = a.isTrigger || b.isTrigger;
                // Jitter keeps speculative contacts a little apart; the engine's messages count touching ones.
                if (penetration > (trigger ? 0f : -0.01f) && Messaged(a, b, trigger))
                {
                    var key = Pair(a, b);
                    // Jitter's normal points from shape A to shape B; kept here from key.Item1 to key.Item2.
                    Vector3 n = key.Item1 == a ? ToVector(normal) : -ToVector(normal);
                    if (!s_touching.ContainsKey(key))
                        s_touching[key] = new Touch { a = key.Item1, b = key.Item2, trigger = trigger, point = ToVector((pointA + pointB) * 0.5f), normal = n };
                }
                return !trigger;
            }
        }

        static World s_world;
        static readonly Dictionary<object, Body> s_bodies = new Dictionary<object, Body>();
        static readonly Dictionary<Shape, Collider> s_colliders = new Dictionary<Shape, Collider>();
        static readonly Dictionary<Collider, Shape> s_shapes = new Dictionary<Collider, Shape>();
        static Dictionary<(Collider, Collider), Touch> s_touching = new Dictionary<(Collider, Collider), Touch>();
        static Dictionary<(Collider, Collider), Touch> s_touched = new Dictionary<(Collider, Collider), Touch>();
        internal static readonly HashSet<(Collider, Collider)> s_ignoredPairs = new HashSet<(Collider, Collider)>();
        internal static readonly HashSet<(int, int)> s_ignoredLayers = new HashSet<(int, int)>();

        static World JWorld
        {
            get
            {
                if (s_world == null)
                {
                    s_world = new World();
                    s_world.NarrowPhaseFilter = new ContactFilter();
                    // Bodies come to rest as the engine's do (SettleOrSleep): Jitter's islands stay awake, so that
                    // the contacts of resting bodies are still seen every step.
                    s_world.AllowDeactivation = false;
                }
                return s_world;
            }
        }

        internal static (Collider, Collider) Pair(Collider a, Collider b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }
        internal static (int, int) LayerPair(int a, int b) { return a < b ? (a, b) : (b, a); }

        // The engine sends collision messages when a non-kinematic rigidbody takes part, trigger messages when any rigidbody does.
        static bool Messaged(Collider a, Collider b, bool trigger)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (trigger) return ra != null || rb != null;
            return (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
        }

        internal static JVector ToJ(Vector3 v) { return new JVector(v.x, v.y, v.z); }
        internal static Vector3 ToVector(JVector v) { return new Vector3(v.X, v.Y, v.Z); }
        static JQuaternion ToJ(Quaternion q) { return new JQuaternion(q.x, q.y, q.z, q.w); }
        static Quaternion ToQuaternion(JQuaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        // The live, enabled colliders and rigidbodies of the scene.
        static void Live(List<Collider> colliders, List<Rigidbody> rigidbodies)
        {
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.IsLive) continue;
                foreach (var c in go.m_components)
                {
                    if (c is Collider col && col.enabled && !col.m_destroyed) colliders.Add(col);
                    else if (c is Rigidbody rb && !rb.m_destroyed) rigidbodies.Add(rb);
                }
            }
        }

        // The collider's shape in the body's space, scaled by its transform (a mesh collider as its bounds box).
        static RigidBodyShape MakeShape(Collider c, Transform bodyTransform, out string key)
        {
            Transform t = c.transform;
            Vector3 s = t.lossyScale;
            s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            Vector3 center = Vector3.zero;
            Quaternion axis = Quaternion.identity;
            RigidBodyShape shape;
            if (c is BoxCollider box)
            {
                center = box.center;
                Vector3 size = Vector3.Max(Vector3.Scale(box.size, s), Vector3.one * 1e-3f);
                shape = new BoxShape(size.x, size.y, size.z);
            }
            else if (c is SphereCollider sphere)
            {
                center = sphere.center;
                shape = new SphereShape(Mathf.Max(sphere.radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)), 1e-3f));
            }
            else if (c is CapsuleCollider capsule)
            {
                center = capsule.center;
                float along = capsule.direction == 0 ? s.x : capsule.direction == 2 ? s.z : s.y;
                float across = capsule.direction == 0 ? Mathf.Max(s.y, s.z) : capsule.direction == 2 ? Mathf.Max(s.x, s.y) : Mathf.Max(s.x, s.z);
                float radius = Mathf.Max(capsule.radius * across, 1e-3f);
                shape = new CapsuleShape(radius, Mathf.Max(capsule.height * along - 2f * radius, 0f));
                if (capsule.direction == 0) axis = Quaternion.Euler(0f, 0f, 90f);
                else if (capsule.direction == 2) axis = Quaternion.Euler(90f, 0f, 0f);
            }
            else
            {
                Vector3 size = Vector3.Max(s, Vector3.one * 1e-3f);
                shape = new BoxShape(size.x, size.y, size.z);
            }
            Quaternion inverse = Quaternion.Inverse(bodyTransform.rotation);
            Vector3 offset = inverse * (t.TransformPoint(center) - bodyTransform.position);
            Quaternion rotation = inverse * t.rotation * axis;
            key = c.GetInstanceID() + ":" + c.isTrigger + ":" + shape + ":" + s + ":" + offset + ":" + rotation;
            if (c is BoxCollider b2) key += b2.size;
            else if (c is SphereCollider s2) key += s2.radius;
            else if (c is CapsuleCollider c2) key += c2.radius + "," + c2.height + "," + c2.direction;
            var m = JMatrix.FromColumns(ToJ(rotation * Vector3.right), ToJ(rotation * Vector3.up), ToJ(rotation * Vector3.forward));
            return new TransformedShape(shape, ToJ(offset), m);
        }

        // Brings the world in line with the scene: bodies for new colliders and rigidbodies, none for the destroyed,
        // inactive or disabled ones, shapes rebuilt when a size or scale changed, and transforms moved by the code taken in.
        internal static void Sync()
        {
            var colliders = new List<Collider>();
            var rigidbodies = new List<Rigidbody>();
            Live(colliders, rigidbodies);
            var groups = new Dictionary<object, List<Collider>>();
            foreach (var rb in rigidbodies) groups[rb] = new List<Collider>();
            foreach (var c in colliders)
            {
                Rigidbody rb = c.attachedRigidbody;
                if (rb != null && groups.TryGetValue(rb, out var list)) list.Add(c);
                else groups[c] = new List<Collider> { c };
            }
            foreach (var owner in s_bodies.Keys.Where(k => !groups.ContainsKey(k)).ToList()) Remove(owner);
            foreach (var pair in groups) SyncBody(pair.Key, pair.Value);
        }

        static void Remove(object owner)
        {
            Body b = s_bodies[owner];
            s_bodies.Remove(owner);
            foreach (var shape in b.body.Shapes) { if (s_colliders.TryGetValue(shape, out var c)) s_shapes.Remove(c); s_colliders.Remove(shape); }
            if (b.rigidbody != null && b.rigidbody.m_body == b.body)
            {
                b.rigidbody.KeepState();
                b.rigidbody.m_body = null;
            }
            JWorld.Remove(b.body);
        }

        static void SyncBody(object owner, List<Collider> colliders)
        {
            Rigidbody rigidbody = owner as Rigidbody;
            bool created = false;
            if (!s_bodies.TryGetValue(owner, out var b))
            {
                b = new Body { body = JWorld.CreateRigidBody(), rigidbody = rigidbody, collider = owner as Collider };
                b.body.Tag = b;
                b.body.Damping = (0f, 0f);
                s_bodies[owner] = b;
                created = true;
            }
            Transform t = b.Transform;
            // A transform moved by the code: the body is teleported there, and its shapes' boxes in the tree follow at once
            // (the tree moves only active bodies' boxes, and only when the world steps).
            bool moved = false;
            if (ToVector(b.body.Position) != t.position) { b.body.Position = ToJ(t.position); moved = true; }
            if (ToQuaternion(b.body.Orientation) != t.rotation) { b.body.Orientation = ToJ(t.rotation); moved = true; }
            if (moved && !created) foreach (var shape in b.body.Shapes) JWorld.DynamicTree.Update(shape);
            var shapes = new List<RigidBodyShape>();
            var keys = new List<string>();
            foreach (var c in colliders) { shapes.Add(MakeShape(c, t, out string key)); keys.Add(key); }
            string shapeKey = string.Join("|", keys);
            if (shapeKey != b.shapeKey)
            {
                foreach (var shape in b.body.Shapes) { if (s_colliders.TryGetValue(shape, out var c)) s_shapes.Remove(c); s_colliders.Remove(shape); }
                b.body.ClearShapes();
                if (shapes.Count > 0) b.body.AddShapes(shapes);
                for (int i = 0; i < shapes.Count; i++) { s_colliders[shapes[i]] = colliders[i]; s_shapes[colliders[i]] = shapes[i]; }
                b.shapeKey = shapeKey;
                if (rigidbody != null) b.body.SetMassInertia(rigidbody.mass > 0f ? rigidbody.mass : 1f);
            }
            if (rigidbody == null) { b.body.MotionType = MotionType.Static; return; }
            b.body.MotionType = rigidbody.isKinematic ? MotionType.Kinematic : MotionType.Dynamic;
            b.body.AffectedByGravity = rigidbody.useGravity;
            if (created)
            {
                rigidbody.m_body = b.body;
                rigidbody.TakeState();
            }
            // A kinematic body goes only where the code puts it, as in the engine: the speed it had before (or was given)
            // does not move it on in the steps.
            if (rigidbody.isKinematic) b.body.Velocity = b.body.AngularVelocity = JVector.Zero;
        }

        // Before the step: the transforms as the code left them; after it, the bodies' poses written back.
        static void ReadTransforms()
        {
            foreach (var b in s_bodies.Values)
            {
                b.position = b.Transform.position;
                b.rotation = b.Transform.rotation;
            }
        }

        // One step of dt seconds (Engine.RunFrame calls it once a frame, after FixedUpdate, with the frame's deltaTime),
        // then the engine's drag and maximum angular velocity, the poses written back, and the contact messages.
        internal static void Step(float dt)
        {
            Sync();
            if (dt <= 0f || s_bodies.Count == 0) return;
            ReadTransforms();
            var world = JWorld;
            world.Gravity = ToJ(Physics.gravity);
            s_touching = new Dictionary<(Collider, Collider), Touch>();
            world.Step(dt, false);
            foreach (var b in s_bodies.Values)
            {
                Rigidbody rb = b.rigidbody;
                if (rb == null || rb.isKinematic) continue;
                JBody body = b.body;
                SettleOrSleep(rb, body, dt);
                Transform t = b.Transform;
                t.position = ToVector(body.Position);
                if (!rb.freezeRotation) t.rotation = ToQuaternion(body.Orientation);
            }
            KinematicTriggers();
            SendMessages();
        }

        // Jitter leaves out the pairs without a dynamic body, but the engine sends trigger messages when a kinematic
        // rigidbody meets a trigger (or its trigger meets a collider): those pairs are tested here with Jitter's overlap test.
        static void KinematicTriggers()
        {
            foreach (var k in s_bodies.Values)
            {
                if (k.rigidbody == null || !k.rigidbody.isKinematic) continue;
                foreach (var shapeA in k.body.Shapes)
                {
                    if (!s_colliders.TryGetValue(shapeA, out var a)) continue;
                    foreach (var pair in s_colliders)
                    {
                        var shapeB = (RigidBodyShape)pair.Key;
                        JBody other = shapeB.RigidBody;
                        Collider b = pair.Value;
                        if (other == k.body || other.MotionType == MotionType.Dynamic || (!a.isTrigger && !b.isTrigger)) continue;
                        if (other.MotionType == MotionType.Kinematic && other.RigidBodyId < k.body.RigidBodyId) continue;
                        if (s_ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer)) || s_ignoredPairs.Contains(Pair(a, b))) continue;
                        var key = Pair(a, b);
                        if (s_touching.ContainsKey(key)) continue;
                        JQuaternion qa = k.body.Orientation, qb = other.Orientation;
                        JVector pa = k.body.Position, pb = other.Position;
                        if (NarrowPhase.Overlap(in shapeA, in shapeB, in qa, in qb, in pa, in pb))
                            s_touching[key] = new Touch { a = key.Item1, b = key.Item2, trigger = true, point = ToVector(pa), normal = Vector3.zero };
                    }
                }
            }
        }

        // The engine's drag (v *= 1 - drag dt), its maximum angular velocity, and its sleep: a body whose kinetic
        // energy per mass falls under the sleep threshold stops.
        static void SettleOrSleep(Rigidbody rb, JBody body, float dt)
        {
            JVector v = body.Velocity * Mathf.Clamp01(1f - rb.drag * dt);
            JVector w = rb.freezeRotation ? JVector.Zero : body.AngularVelocity * Mathf.Clamp01(1f - rb.angularDrag * dt);
            float max = rb.maxAngularVelocity;
            if (w.Length() > max) w *= max / w.Length();
            if (0.5f * (v.LengthSquared() + w.LengthSquared()) < rb.sleepThreshold) { v = JVector.Zero; w = JVector.Zero; }
            body.Velocity = v;
            body.AngularVelocity = w;
        }

        static void SendMessages()
        {
            var now = s_touching;
            foreach (var pair in now)
                Send(pair.Value, s_touched.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in s_touched)
                if (!now.ContainsKey(pair.Key)) Send(pair.Value, "Exit");
            s_touched = now;
        }

        static void Send(Touch touch, string phase)
        {
            // The engine's contact normal points from the other collider to the receiver.
            Send(touch.a, touch.b, touch, phase, -1f);
            Send(touch.b, touch.a, touch, phase, 1f);
        }

        // The message to the receiver's object and to its rigidbody's object, if that is another one.
        static void Send(Collider receiver, Collider other, Touch touch, string phase, float sign)
        {
            if (receiver == null || other == null) return;
            object arg;
            string message;
            if (touch.trigger) { message = "OnTrigger" + phase; arg = other; }
            else
            {
                message = "OnCollision" + phase;
                Vector3 va = receiver.attachedRigidbody != null ? receiver.attachedRigidbody.velocity : Vector3.zero;
                Vector3 vb = other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero;
                arg = new Collision(other, new ContactPoint(touch.point, touch.normal * sign)) { relativeVelocity = vb - va };
            }
            var targets = new List<GameObject> { receiver.gameObject };
            Rigidbody rb = receiver.attachedRigidbody;
            if (rb != null && rb.gameObject != receiver.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                if (go != null && go.IsLive)
                    foreach (var mb in go.m_components.OfType<MonoBehaviour>().ToList())
                        if (!mb.m_destroyed) Engine.CallMessage(mb, message, arg, true);
        }

        // Every collider that the ray meets within maxDistance on the layers of the mask, nearest first (triggers too,
        // as the engine's queries hit them by default). Only the given collider when one is given.
        internal static List<RaycastHit> RayCast(Ray ray, float maxDistance, int layerMask, Collider only)
        {
            Sync();
            var hits = new List<RaycastHit>();
            Vector3 dir = ray.direction;
            if (dir == Vector3.zero || s_world == null) return hits;
            dir = dir.normalized;
            float max = float.IsInfinity(maxDistance) || maxDistance > 1e7f ? 1e7f : maxDistance;
            DynamicTree.RayCastFilterPre pre = proxy =>
            {
                if (!(proxy is Shape shape) || !s_colliders.TryGetValue(shape, out var c)) return false;
                return only != null ? c == only : ((1 << c.gameObject.layer) & layerMask) != 0;
            };
            DynamicTree.RayCastFilterPost post = result =>
            {
                // Every hit is kept here and refused to Jitter, so that the cast goes on to the ones behind it. A collider
                // that the ray starts in is not hit, as in the engine.
                if (result.Lambda <= 0f) return false;
                var c = s_colliders[(Shape)result.Entity];
                hits.Add(new RaycastHit { collider = c, distance = result.Lambda, point = ray.origin + dir * result.Lambda, normal = ToVector(result.Normal) });
                return false;
            };
            s_world.DynamicTree.RayCast(ToJ(ray.origin), ToJ(dir), max, pre, post, out _, out _, out _);
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        // The nearest collider that a sphere swept along the ray meets (Jitter's sweep cast).
        internal static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            Sync();
            hitInfo = new RaycastHit();
            Vector3 dir = ray.direction;
            if (dir == Vector3.zero || s_world == null) return false;
            dir = dir.normalized;
            float max = float.IsInfinity(maxDistance) || maxDistance > 1e7f ? 1e7f : maxDistance;
            JVector origin = ToJ(ray.origin), direction = ToJ(dir);
            DynamicTree.SweepCastFilterPre pre = proxy =>
                proxy is Shape shape && s_colliders.TryGetValue(shape, out var c) && ((1 << c.gameObject.layer) & layerMask) != 0;
            // Colliders that the sphere starts in are not hit, as in the engine.
            DynamicTree.SweepCastFilterPost post = result => result.Lambda > 0f;
            if (!s_world.DynamicTree.SweepCastSphere(radius, in origin, in direction, max, pre, post, out var proxy, out _, out var pointB, out var normal, out float lambda))
                return false;
            hitInfo = new RaycastHit { collider = s_colliders[(Shape)proxy], distance = lambda, point = ToVector(pointB), normal = -ToVector(normal).normalized };
            return true;
        }

        // Jitter's body for a Rigidbody that the code reads before the next step: made now.
        internal static JBody BodyOf(Rigidbody rb)
        {
            if (rb.m_body == null && rb.gameObject != null && rb.gameObject.IsLive) Sync();
            return rb.m_body;
        }

        // A fresh scene (Engine.Reset).
        internal static void Reset()
        {
            s_world?.Dispose();
            s_world = null;
            s_bodies.Clear(); s_colliders.Clear(); s_shapes.Clear();
            s_touching.Clear(); s_touched.Clear(); s_ignoredPairs.Clear(); s_ignoredLayers.Clear();
        }
    }
}
