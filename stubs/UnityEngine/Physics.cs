// Stand-in for the game engine's physics (colliders, rigidbodies, raycasts, layers) (UnityEngine), written for this project's scripts.
// The simulation, contacts and ray casts are Jitter2's (PhysicsWorld.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Mimics colliders, rigidbodies and ray queries on top of a Jitter2 world in PhysicsWorld.
    /// Colliders report box bounds. A Rigidbody passes velocity, pose, forces and torques to its
    /// body once it has one, and keeps them locally before that. The static Physics and LayerMask
    /// calls send ray casts and ignore lists to PhysicsWorld and read layer names from a fixed
    /// table.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public virtual Bounds bounds { get { return transform == null ? new Bounds() : new Bounds(transform.position, Vector3.zero); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            List<RaycastHit> hits = PhysicsWorld.RayCast(ray, maxDistance, Physics.AllLayers, this);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        protected Bounds LocalBox(Vector3 center, Vector3 size)
        {
            if (transform == null) return new Bounds(center, size);
            Vector3 worldCenter = transform.TransformPoint(center);
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion r = transform.rotation;
            Vector3 ax = r * new Vector3(half.x, 0f, 0f), ay = r * new Vector3(0f, half.y, 0f), az = r * new Vector3(0f, 0f, half.z);
            Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                                      Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                                      Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(worldCenter, ext * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return LocalBox(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds { get { return LocalBox(center, Vector3.one * (radius * 2f)); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        public override Bounds bounds
        {
            get
            {
                float d = radius * 2f, h = Mathf.Max(height, d);
                Vector3 size = direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d);
                return LocalBox(center, size);
            }
        }
    }

    // Collides as its bounds box: the unit mesh scaled by its transform, as Renderer.bounds has it.
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public override Bounds bounds { get { return LocalBox(Vector3.zero, Vector3.one); } }
    }

    // A Jitter2 body (PhysicsWorld) once its object is in the scene: velocity, angularVelocity, position and rotation
    // read and write that body; before it has one they keep what is set.
    public class Rigidbody : Component
    {
        [NonSerialized] internal Jitter2.Dynamics.RigidBody m_body;
        Vector3 m_velocity, m_angularVelocity;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public float sleepThreshold { get; set; } = 0.005f;
        public bool useGravity { get; set; } = true;
        // A kinematic body that MovePosition moved in this frame or the last turns dynamic at the speed of that move.
        bool m_isKinematic;
        Vector3 m_moved;
        int m_movedFrame = -1;
        public bool isKinematic
        {
            get { return m_isKinematic; }
            set { if (m_isKinematic && !value && Time.frameCount - m_movedFrame <= 1) velocity = m_moved; m_isKinematic = value; }
        }
        public bool freezeRotation { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public Vector3 centerOfMass { get; set; }

        Jitter2.Dynamics.RigidBody Body { get { return PhysicsWorld.BodyOf(this); } }

        public Vector3 velocity
        {
            get { var b = Body; return b != null ? PhysicsWorld.ToVector(b.Velocity) : m_velocity; }
            set { m_velocity = value; var b = Body; if (b != null) b.Velocity = PhysicsWorld.ToJ(value); }
        }
        public Vector3 angularVelocity
        {
            get { var b = Body; return b != null ? PhysicsWorld.ToVector(b.AngularVelocity) : m_angularVelocity; }
            set { m_angularVelocity = value; var b = Body; if (b != null) b.AngularVelocity = PhysicsWorld.ToJ(value); }
        }

        // The body's velocities kept when it leaves the world, and given to it when it (re)enters.
        internal void KeepState() { m_velocity = PhysicsWorld.ToVector(m_body.Velocity); m_angularVelocity = PhysicsWorld.ToVector(m_body.AngularVelocity); }
        internal void TakeState() { m_body.Velocity = PhysicsWorld.ToJ(m_velocity); m_body.AngularVelocity = PhysicsWorld.ToJ(m_angularVelocity); }

        // The transform and the body stay together: writing one teleports the other at once.
        public Vector3 position
        {
            get { var b = Body; return b != null ? PhysicsWorld.ToVector(b.Position) : transform.position; }
            set { transform.position = value; var b = Body; if (b != null) b.Position = PhysicsWorld.ToJ(value); }
        }
        public Quaternion rotation
        {
            get { var b = Body; return b != null ? new Quaternion(b.Orientation.X, b.Orientation.Y, b.Orientation.Z, b.Orientation.W) : transform.rotation; }
            set { transform.rotation = value; var b = Body; if (b != null) b.Orientation = new Jitter2.LinearMath.JQuaternion(value.x, value.y, value.z, value.w); }
        }

        /// <summary>
        /// Sets the pose at once, whereas Unity applies it during the next physics step; for a
        /// kinematic body it also records the speed of the move.
        /// </summary>
        public void MovePosition(Vector3 position)
        {
            if (isKinematic && Time.deltaTime > 0f) { m_moved = (position - this.position) / Time.deltaTime; m_movedFrame = Time.frameCount; }
            this.position = position;
        }
        public void MoveRotation(Quaternion rot) { rotation = rot; }

        // Force and Acceleration act over the next step (Jitter's force and torque accumulators); Impulse and
        // VelocityChange change the velocity at once.
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            var b = Body;
            if (b == null) { m_velocity += force * (mode == ForceMode.Force ? Time.fixedDeltaTime / m : mode == ForceMode.Acceleration ? Time.fixedDeltaTime : mode == ForceMode.Impulse ? 1f / m : 1f); return; }
            switch (mode)
            {
                case ForceMode.Force: b.Force += PhysicsWorld.ToJ(force * (b.Mass / m)); break;
                case ForceMode.Acceleration: b.Force += PhysicsWorld.ToJ(force * b.Mass); break;
                case ForceMode.Impulse: b.Velocity += PhysicsWorld.ToJ(force / m); break;
                default: b.Velocity += PhysicsWorld.ToJ(force); break;
            }
        }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
        public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
        public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddRelativeForce(new Vector3(x, y, z), mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(rotation * force, mode); }
        // Torque turns the body through Jitter's inverse inertia (Force, Impulse) or directly (Acceleration, VelocityChange).
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            var b = Body;
            if (b == null) { m_angularVelocity += torque * (mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f); return; }
            var t = PhysicsWorld.ToJ(torque);
            switch (mode)
            {
                case ForceMode.Force: b.Torque += t; break;
                case ForceMode.Acceleration: b.AngularVelocity += t * Time.deltaTime; break;
                case ForceMode.Impulse: b.AngularVelocity += Jitter2.LinearMath.JVector.Transform(t, b.Data.InverseInertiaWorld); break;
                default: b.AngularVelocity += t; break;
            }
        }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
        public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }
        public void AddRelativeTorque(Vector3 torque) { AddRelativeTorque(torque, ForceMode.Force); }
        public void AddRelativeTorque(float x, float y, float z) { AddRelativeTorque(new Vector3(x, y, z), ForceMode.Force); }
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode) { AddRelativeTorque(new Vector3(x, y, z), mode); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(rotation * torque, mode); }
        /// <summary>
        /// The position is ignored in this stub: the force acts as plain AddForce, so none of the
        /// torque that Unity would add from an off-centre point arises.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = transform.position - from;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = dist > 0f ? d / dist : Vector3.up;
            AddForce(dir * (explosionForce * falloff), mode);
        }

        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which wakes a sleeping body.
        /// </summary>
        public void WakeUp() { }
        /// <summary>
        /// Judged only by both velocities being exactly zero, and sleepThreshold is never read,
        /// unlike Unity, which puts a body to sleep once its energy falls below that threshold.
        /// </summary>
        public bool IsSleeping() { return velocity == Vector3.zero && angularVelocity == Vector3.zero; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float damper { get; set; } = 0.2f;
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public ContactPoint(Vector3 point, Vector3 normal) : this() { this.point = point; this.normal = normal; }
    }

    // What OnCollisionEnter/Stay/Exit receive (PhysicsWorld), or what a test builds.
    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Vector3 relativeVelocity { get; set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public Collision() { }
        public Collision(Collider collider, params ContactPoint[] contacts) { this.collider = collider; if (contacts != null) this.contacts = contacts; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray, out _, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = PhysicsWorld.RayCast(ray, maxDistance, layerMask, null);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return PhysicsWorld.RayCast(ray, maxDistance, layerMask, null).ToArray(); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask); }
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return SphereCast(ray, radius, out _, maxDistance, layerMask); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return PhysicsWorld.SphereCast(ray, radius, out hitInfo, maxDistance, layerMask); }
        /// <summary>
        /// Always an empty array in this stub, whereas Unity returns the colliders that touch or
        /// lie inside the sphere.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) { return new Collider[0]; }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) PhysicsWorld.s_ignoredPairs.Add(PhysicsWorld.Pair(collider1, collider2)); else PhysicsWorld.s_ignoredPairs.Remove(PhysicsWorld.Pair(collider1, collider2));
        }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) PhysicsWorld.s_ignoredLayers.Add(PhysicsWorld.LayerPair(layer1, layer2)); else PhysicsWorld.s_ignoredLayers.Remove(PhysicsWorld.LayerPair(layer1, layer2));
        }
    }

    public struct LayerMask
    {
        static readonly string[] s_names = new string[32];

        static LayerMask()
        {
            string[] fixedNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
            for (int i = 0; i < fixedNames.Length; i++) s_names[i] = fixedNames[i];
            string[] projectNames = { "Frog", "Toy", "Clothes", "Coin", "Bundle", "Cellphone", "FoodUpgradeCustomization", "GUI",
                                      "MiniGameObject", "NoCharCollision", "Rope", "Stage", "StageCustomization" };
            for (int i = 0; i < projectNames.Length; i++) s_names[8 + i] = projectNames[i];
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : ""; }
        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(s_names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames != null)
                foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}
